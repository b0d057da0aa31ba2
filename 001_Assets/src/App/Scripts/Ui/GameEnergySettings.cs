/*
 * Inspector-set energy numbers: run cost, restore interval, cap, points per ad and ad-watching
 * limits.
 */
using UnityEngine;

public class GameEnergySettings : MonoBehaviour
{
	[SerializeField] public int runCost;
	[SerializeField] public int restoreEnergyTime;
	[SerializeField] public int maxEnergy;
	[SerializeField] public int restoryEnergyPerAdShow;
	[SerializeField] public int refreshWatchAdsTimeInMin;
	[SerializeField] public int adsAmountPerPeriod;
}
