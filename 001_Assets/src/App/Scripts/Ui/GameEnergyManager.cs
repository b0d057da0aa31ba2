/*
 * Derives energy from two stored values instead of a counter: the time when energy will be full
 * again, and a count of bonus points above the cap. The properties recompute the current energy
 * and the wait for the next point from the clock. Spending, ads and grants only move the
 * full-restore time or change the bonus. Init has to run before finished ads add energy.
 */
using UnityEngine;
using System;

public static class GameEnergyManager
{
	public static int currentEnergy
	{
		get
		{
			if (PlayerInfoKeeper.additionalEnergyPoints > 0)
			{
				return Singleton<SettingsManager>.Instance.energySettings.maxEnergy +  PlayerInfoKeeper.additionalEnergyPoints;
			}
			else
			{
				// These are the seconds still missing until full, and each started interval costs
				// one point. With cap 5, interval 60 and 150 s left, the loop goes 4, 3, 2 and
				// returns 2.
				int resultEnergy = (int)(PlayerInfoKeeper.fullEnergyRestoreTime - DateTime.Now).TotalSeconds;
				if (resultEnergy > 0)
				{
					int amountOfPointsToRestore = Singleton<SettingsManager>.Instance.energySettings.maxEnergy - 1;
					while (resultEnergy > 0)
					{
						resultEnergy -= Singleton<SettingsManager>.Instance.energySettings.restoreEnergyTime;
						if (resultEnergy > 0)
						{
							amountOfPointsToRestore--;
						}
						else
						{
							resultEnergy = 0;
						}
					}
					return amountOfPointsToRestore;
				}
				else
				{
					return Singleton<SettingsManager>.Instance.energySettings.maxEnergy;
				}
			}
		}
	}

	public static TimeSpan energyRestoreTime
	{
		get
		{
			if (PlayerInfoKeeper.additionalEnergyPoints > 0)
			{
				return new TimeSpan ();
			}
			else
			{
				TimeSpan energyTimeToRestore = PlayerInfoKeeper.fullEnergyRestoreTime - DateTime.Now;
				if (energyTimeToRestore.TotalSeconds > 0)
				{
					TimeSpan pointTimeToRestore = new TimeSpan(0, 0, 0, Singleton<SettingsManager>.Instance.energySettings.restoreEnergyTime);

					// Strips whole intervals while time remains, which leaves the wait for the
					// next point. 150 s with a 60 s interval leaves 30 s; exactly 120 s leaves 60
					// s.
					while ((energyTimeToRestore - pointTimeToRestore).TotalSeconds > 0)
					{
						energyTimeToRestore = energyTimeToRestore - pointTimeToRestore;
					}

					return energyTimeToRestore;
				}
				else
				{
					return new TimeSpan ();
				}
			}
		}
	}

	public static bool TryStartBattle()
	{
		bool result = false;
	    
		// This only checks the energy; the deduction is done by DecreaseEnergy.
		if(currentEnergy >= Singleton<SettingsManager>.Instance.energySettings.runCost) 
		{
			result = true;
		}
	    
		return result;
	}

	public static void Init()
	{
		Singleton<AdsManager>.Instance.OnAdFinished += IncreaseEnergy;
	}

	private static void ShowAd()
	{
		Singleton<NetworkingBase>.Instance.OnTransactionPauseStarted -= ShowAd;
		Singleton<AdsManager>.Instance.ShowAd();
	}

	private static void IncreaseEnergy()
	{
		// Below the cap, an ad pulls the full-restore time earlier by the per-ad number of
		// intervals; at or above the cap, the points become bonus.
		if(currentEnergy < Singleton<SettingsManager>.Instance.energySettings.maxEnergy)
		{
			PlayerInfoKeeper.fullEnergyRestoreTime -= new TimeSpan(0, 0, 0, Singleton<SettingsManager>.Instance.energySettings.restoreEnergyTime * Singleton<SettingsManager>.Instance.energySettings.restoryEnergyPerAdShow);
		}
		else
		{
			PlayerInfoKeeper.additionalEnergyPoints += Singleton<SettingsManager>.Instance.energySettings.restoryEnergyPerAdShow;
		}
	}

	public static void DecreaseEnergy()
	{
		int amountOfPoints = currentEnergy;

		// Spending from a full bar starts the refill clock now, so the delay added below counts
		// from the present and not from a past time.
		if (amountOfPoints >= Singleton<SettingsManager>.Instance.energySettings.maxEnergy)
		{
			PlayerInfoKeeper.fullEnergyRestoreTime = DateTime.Now;
		}

		amountOfPoints -= Singleton<SettingsManager>.Instance.energySettings.runCost;

		if (amountOfPoints >= Singleton<SettingsManager>.Instance.energySettings.maxEnergy)
		{
			PlayerInfoKeeper.additionalEnergyPoints = amountOfPoints - Singleton<SettingsManager>.Instance.energySettings.maxEnergy;
			PlayerInfoKeeper.fullEnergyRestoreTime = DateTime.Now;
		}
		else
		{
			PlayerInfoKeeper.additionalEnergyPoints = 0;
			// The delay grows by one interval per point dropped below the cap, and bonus points
			// are not counted. With cap 5, cost 3 and 6 energy, 3 points remain and only 2
			// intervals are added.
			PlayerInfoKeeper.fullEnergyRestoreTime += new TimeSpan(0, 0, 0, Singleton<SettingsManager>.Instance.energySettings.restoreEnergyTime * Math.Min(Singleton<SettingsManager>.Instance.energySettings.runCost, Singleton<SettingsManager>.Instance.energySettings.maxEnergy - amountOfPoints));
		}
	}

	public static void AddEnergy(int Amount)
	{
		int amountOfPoints = currentEnergy + Amount;

		if (amountOfPoints >= Singleton<SettingsManager>.Instance.energySettings.maxEnergy)
		{
			PlayerInfoKeeper.additionalEnergyPoints = amountOfPoints - Singleton<SettingsManager>.Instance.energySettings.maxEnergy;
			PlayerInfoKeeper.fullEnergyRestoreTime = DateTime.Now;
		}
		else
		{
			PlayerInfoKeeper.additionalEnergyPoints = 0;
			// Each granted point removes one interval from the wait.
			PlayerInfoKeeper.fullEnergyRestoreTime -= new TimeSpan(0, 0, 0, Singleton<SettingsManager>.Instance.energySettings.restoreEnergyTime * Amount);
		}
	}

	public static bool isInited = false;
}
