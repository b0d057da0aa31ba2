/*
 * Serializable leaderboard entry storing a user name, a score and a model ID.
 */
using UnityEngine;

[System.Serializable()]
public class LeaderboardItem 
{
	[SerializeField]
	public int scores;
	[SerializeField]
	public int modelID;
	[SerializeField]
	public string userName;	
}
