/*
 * Tracks progress through an ordered ring of checkpoints, once for the local player and once for a
 * special bot. Awake registers with GameManager and indexes the child checkpoints. Only a hit on
 * the next expected checkpoint advances the count. Completing the ring adds a lap, and reaching
 * the lap total sends the finish event.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CheckPointHandler : MonoBehaviour
{
	#region Inspector Variables

	[SerializeField]
	private int	currentLap;
	[SerializeField]
	private int	currentCheckPoint;
	[SerializeField]
	private int spectialBotCheckPoint;
	private int spectialBotLap;

	[SerializeField]
	private	int laps = 1;
	public List<CheckPointController> checkPoints = new List<CheckPointController>();

	#endregion
	
	public Action OnNewLapStarted;

	#region Unity Methods

	private void Awake()
	{
		Singleton<GameManager>.Instance.checkpointHandler = this;

		// Child order sets the ids 0..n-1, which match the list indices. Every direct child needs
		// a CheckPointController, or the id assignment below fails.
		foreach (Transform child in transform)
		{
			CheckPointController controller = child.GetComponent<CheckPointController>();

			controller.id = checkPoints.Count;
			controller.manager = this;

			checkPoints.Add(controller);
		}
	}

	#endregion

	#region Public Methods

	public int GetCurrentCheckPoint()
	{
		return currentCheckPoint;
	}

	public int GetCurrentSpecialBotCheckPoint()
	{
		return spectialBotCheckPoint;
	}

	public int GetPrevCheckPoint()
	{
		// The result is not wrapped, so it is -1 while the current checkpoint is 0.
		return currentCheckPoint - 1;
	}

	public float GetCurrentLap()
	{
		return currentLap;
	}

	public float GetTotalLaps()
	{
		return laps;
	}

	public void HandleCheckPointHit(CheckPointController controller)
	{
		// Hits on any other checkpoint are ignored, so a skipped checkpoint stalls progress. With
		// 3 checkpoints and 2 laps, hits 0, 1, 2 raise the lap to 1, and a second 0, 1, 2
		// finishes.
		if (controller.id == currentCheckPoint)
		{
			currentCheckPoint++;

			if (currentCheckPoint >= checkPoints.Count)
			{
				currentCheckPoint = 0;
				currentLap++;

				if (currentLap >= laps)
				{
					Singleton<NetworkingBase>.Instance.SendFinishEvent();
					Singleton<GameManager>.Instance.HandleUserFinished();
				}
				else
				{
					// This is invoked without a null check, so a listener must be attached before
					// a lap completes.
					OnNewLapStarted();
					GameLogger.WriteLog("EndOfLap");
				}
			}
		}
	}

	/// <summary>
	/// Same progression for the special bot with its own counters; finishing notifies the special
	/// event handler.
	/// </summary>
	public void HandleSpecialBotCheckPointHit(CheckPointController controller)
	{
		if (controller.id == spectialBotCheckPoint)
		{
			spectialBotCheckPoint++;

			if (spectialBotCheckPoint >= checkPoints.Count)
			{
				spectialBotCheckPoint = 0;
				spectialBotLap++;

				if (spectialBotLap >= laps)
				{
					Singleton<NetworkingBase>.Instance.SendFinishEvent();
					Singleton<GameManager>.Instance.specialEventHandler.OnBotFinished();
				}
				else
				{
					OnNewLapStarted();
					GameLogger.WriteLog("EndOfLap");
				}
			}
		}
	}


	public void RecalculateCurrentCheckPoint()
	{
		if ((Singleton<NetworkingBase>.Instance == null) || (Singleton<NetworkingBase>.Instance.me == null))
		{
			return;
		}
		
		// Finds the checkpoint nearest the local player, then uses the sign of a dot product to
		// tell whether that checkpoint still lies ahead.
		float minDistance = (Singleton<NetworkingBase>.Instance.me.transform.position - checkPoints [0].transform.position).magnitude;
		int minDistanceIndex = 0;
		
		for (int i = 1; i < checkPoints.Count; i++)
		{
			float newDistance = (Singleton<NetworkingBase>.Instance.me.transform.position - checkPoints [i].transform.position).magnitude;
			if (newDistance < minDistance)
			{
				minDistance = newDistance;
				minDistanceIndex = i;
			}
		}
		Vector3 nearestPosition = checkPoints[minDistanceIndex].transform.position;
		Vector3 nexPosition = Vector3.zero;
		
		if(minDistanceIndex + 1 < checkPoints.Count)
		{
			nexPosition = checkPoints[minDistanceIndex + 1].transform.position;
		}
		else
		{
			// For the last checkpoint, a point one unit beyond it, along the previous-to-last
			// direction, stands in for the next one. This needs at least two checkpoints.
			nexPosition = nearestPosition - (checkPoints[minDistanceIndex - 1].transform.position - nearestPosition).normalized;
		}
		
		// Example: nearest at x=5 and next at x=10. A player at x=3 gives a positive dot, so index
		// 5's checkpoint stays current; a player at x=6 gives a negative dot, so the next index is
		// used, capped at the last.
		float dot = Vector3.Dot(nearestPosition - Singleton<NetworkingBase>.Instance.me.transform.position, nexPosition - nearestPosition);
		if(dot > 0)
		{
			currentCheckPoint = minDistanceIndex;
		}
		else
		{
			currentCheckPoint = Math.Min(minDistanceIndex + 1, checkPoints.Count - 1);
		}
	}
	
	/// <summary>
	/// Same test as RecalculateCurrentCheckPoint, but for any position; it returns the index
	/// without changing state.
	/// </summary>
	public int FindNearestCheckPointToPosition(Vector3 position)
	{
		int resultIndex = 0;
		float minDistance = (position - checkPoints [0].transform.position).magnitude;
		int minDistanceIndex = 0;
		
		for (int i = 1; i < checkPoints.Count; i++)
		{
			float newDistance = (position - checkPoints [i].transform.position).magnitude;
			if (newDistance < minDistance)
			{
				minDistance = newDistance;
				minDistanceIndex = i;
			}
		}
		Vector3 nearestPosition = checkPoints[minDistanceIndex].transform.position;
		Vector3 nexPosition = Vector3.zero;
		
		if(minDistanceIndex + 1 < checkPoints.Count)
		{
			nexPosition = checkPoints[minDistanceIndex + 1].transform.position;
		}
		else
		{
			nexPosition = nearestPosition - (checkPoints[minDistanceIndex - 1].transform.position - nearestPosition).normalized;
		}
		
		float dot = Vector3.Dot(nearestPosition - position, nexPosition - nearestPosition);
		if(dot > 0)
		{
			resultIndex = minDistanceIndex;
		}
		else
		{
			resultIndex = Math.Min(minDistanceIndex + 1, checkPoints.Count - 1);
		}
		return resultIndex;
	}

	#endregion
}
