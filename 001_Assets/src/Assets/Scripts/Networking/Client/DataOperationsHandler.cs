/*
 * Client-side store for account data pushed by NetworkingBase: scores and coins, two leaderboards
 * and owned non-consumable SKUs. Start subscribes the handlers. The refresh and leaderboard
 * handlers parse their dictionary, replace the cached value and raise the matching Action when it
 * has listeners. A purchase runs in steps. Refill requests a transaction pause and remembers the
 * SKU. The pause-started event then buys that SKU through IAPManager. The init and begin events
 * supply the data and key that EndPurchase receives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DataOperationsHandler : MonoBehaviour
{
	public int userScores;
	public float coins;

	public Action<List<LeaderboardItem>> OnCommonLeaderboardUpdated;
	public Action<List<LeaderboardItem>> OnFriendsLeaderboardUpdated;
	public Action<List<string>> OnPurchasedNonConsumableSKUsUpdated;
	public Action OnUserDataUpdated;

	public List<LeaderboardItem> commonLeaderboard = new List<LeaderboardItem>();
	public List<LeaderboardItem> friendsLeaderboard = new List<LeaderboardItem>();
	public List<string> purchasedNonConsumableSKUList = new List<string>();


	/// <summary>
	/// Saved by OnInitPurchse and sent by OnBeginPurchse, so the init event has to arrive first.
	/// </summary>
	private Dictionary<byte, object> purchaseData;

	private string currentProductSKU;
	
	public void Start()
	{
		Singleton<NetworkingBase>.Instance.OnRefreshUserData += OnRefreshUserData;
		Singleton<NetworkingBase>.Instance.OnRefreshNonConsumablePurchases += OnRefreshNonConsumablePurchases;
		Singleton<NetworkingBase>.Instance.OnInitPurchse += OnInitPurchse;
		Singleton<NetworkingBase>.Instance.OnBeginPurchse += OnBeginPurchse;

		Singleton<NetworkingBase>.Instance.OnCommonLeaderboard += OnCommonLeaderboard;
		Singleton<NetworkingBase>.Instance.OnFriendsLeaderboard += OnFriendsLeaderboard;

		Singleton<NetworkingBase>.Instance.OnTransactionPauseStarted += OnTransactionPauseStarted;
	}

	public void Refill(string SKU)
	{
		Singleton<NetworkingBase>.Instance.SendStartTransactionPause();
		currentProductSKU = SKU;
	}

	void OnTransactionPauseStarted()
	{
		// Uses the SKU stored by the most recent Refill call.
		Singleton<IAPManager>.Instance.BuyProduct(currentProductSKU);
	}

	#region Refresh User Data

	private void OnRefreshUserData(Dictionary<byte, object> inputData)
	{
		userScores = Convert.ToInt32(inputData[(byte)NetworkBase.ParameterCode.UserScores]);
		// Coins may arrive as any convertible numeric type and are narrowed to float.
		coins = (float)Convert.ToDouble(inputData[(byte)NetworkBase.ParameterCode.Coins]);

		if (OnUserDataUpdated != null)
		{
			OnUserDataUpdated();
		}
	}

	#endregion

	#region Refresh Non Consumable Purchases

	private void OnRefreshNonConsumablePurchases(Dictionary<byte, object> inputData)
	{
		// The new list replaces the old one, and listeners receive the same instance that is
		// cached.
		List<string> purchasedSKUS = (inputData[(byte)37] as List<object>).ConvertAll(x => x.ToString());
		purchasedNonConsumableSKUList = purchasedSKUS;

		if (OnPurchasedNonConsumableSKUsUpdated != null)
		{
			OnPurchasedNonConsumableSKUsUpdated(purchasedSKUS);
		}
	}

	#endregion

	#region Purchase

	private void OnInitPurchse(Dictionary<byte, object> purchaseData)
	{
		this.purchaseData = purchaseData;
	}

	private void OnBeginPurchse(Dictionary<byte, object> inputData)
	{
		// Each element goes through Convert.ToByte, which throws for values outside 0 to 255.
		byte[] endPurchaseBytes = (inputData[(byte)22] as List<object>).ConvertAll(Convert.ToByte).ToArray();

		NetworkBase.KeyController keyController = new NetworkBase.KeyController();
		byte[] key = keyController.GeneratePurchaseKey(endPurchaseBytes);

		Singleton<NetworkingBase>.Instance.EndPurchase(purchaseData, key);
	}

	#endregion

	#region Common Leaderboard

	private void OnCommonLeaderboard(Dictionary<byte, object> inputData)
	{
		Dictionary<byte, object> data = inputData[(byte)NetworkBase.ParameterCode.CommonLeaderboard] as Dictionary<byte, object>;

		// Names, model ids and scores arrive as parallel lists. The nickname count drives the
		// loop, so the other two lists need at least as many entries.
		List<string> nicknames = (data[(byte)NetworkBase.ParameterCode.UserName] as List<object>).ConvertAll(x => x.ToString());
		List<int> modelIDs = (data[(byte)NetworkBase.ParameterCode.ModelID] as List<object>).ConvertAll(Convert.ToInt32);
		List<int> scores = (data[(byte)NetworkBase.ParameterCode.UserScores] as List<object>).ConvertAll(Convert.ToInt32);
	    
		// A fresh list is built each time, so a list handed to earlier listeners stays unmodified.
		commonLeaderboard = new List<LeaderboardItem>();
		for (int j = 0; j < nicknames.Count; j++)
		{
			commonLeaderboard.Add(new LeaderboardItem() { userName = nicknames[j], modelID = modelIDs[j], scores = scores[j] });
		}

		if (OnCommonLeaderboardUpdated != null)
		{
			OnCommonLeaderboardUpdated(commonLeaderboard);
		}
	}

	#endregion

	#region Friends Leaderboard

	private void OnFriendsLeaderboard(Dictionary<byte, object> inputData)
	{
		Dictionary<byte, object> data = inputData[(byte)NetworkBase.ParameterCode.FriendsLeaderboard] as Dictionary<byte, object>;

		// Same parallel-list parsing as the common leaderboard.
		List<string> nicknames = (data[(byte)NetworkBase.ParameterCode.UserName] as List<object>).ConvertAll(x => x.ToString());
		List<int> modelIDs = (data[(byte)NetworkBase.ParameterCode.ModelID] as List<object>).ConvertAll(Convert.ToInt32);
		List<int> scores = (data[(byte)NetworkBase.ParameterCode.UserScores] as List<object>).ConvertAll(Convert.ToInt32);
	    
		friendsLeaderboard = new List<LeaderboardItem>();
		for (int j = 0; j < nicknames.Count; j++)
		{
			friendsLeaderboard.Add(new LeaderboardItem() { userName = nicknames[j], modelID = modelIDs[j], scores = scores[j] });
		}

		if (OnFriendsLeaderboardUpdated != null)
		{
			OnFriendsLeaderboardUpdated(friendsLeaderboard);
		}
	}

	#endregion
}
