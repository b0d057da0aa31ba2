/*
 * Leaderboard screen that switches between a common list and a friends list. Enabling it
 * subscribes OnDataReciaved to both leaderboard events and requests the list for the current
 * category. The handler resizes the pool of row objects under content to match the result, then
 * fills each row and the player's own row. Choosing friends starts a one-time coroutine that waits
 * for Facebook login and friend data, collects the IDs and requests again.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;

public class HighScoreViev : MonoBehaviour
{
	[SerializeField]
	private Text userName;

	[SerializeField]
	private Transform UserStatElement;

	[SerializeField]
	private GameObject loadingElement;

	[SerializeField]
	private GameObject facebookConnect;

	[SerializeField]
	private GameObject commonList;

	[SerializeField]
	private Button friendsListButton;
	[SerializeField]
	private GameObject friendsList;

	[SerializeField]
	private Transform content;

	[SerializeField]
	private GameObject listElementPrefab;

	private bool facebookLoadingInProcess = false;

	/// <summary>
	/// Friend IDs followed by the player's own ID. waitFacebook fills the list once, and each
	/// friends request sends it.
	/// </summary>
	private List<string> friendsFacebookIDs = new List<string>();

	private enum currentScoreCategory
	{
		common,
		friends
	}

	private currentScoreCategory currentCategory;
	private bool isInitialized;

	void Start()
	{
		friendsListButton.interactable = true;
		friendsList.GetComponent<Image>().color = Color.white;

		currentCategory = currentScoreCategory.common;

	}

	void OnEnable()
	{
		NetworkingBase.Instance.GetComponent<DataOperationsHandler>().OnCommonLeaderboardUpdated += OnDataReciaved;
		NetworkingBase.Instance.GetComponent<DataOperationsHandler>().OnFriendsLeaderboardUpdated += OnDataReciaved;

		requestRefresh();
	}

	void OnDisable()
	{
		NetworkingBase.Instance.GetComponent<DataOperationsHandler>().OnCommonLeaderboardUpdated -= OnDataReciaved;
		NetworkingBase.Instance.GetComponent<DataOperationsHandler>().OnFriendsLeaderboardUpdated -= OnDataReciaved;
	}

	void Update()
	{

	}
	
	
	public void requestRefresh()
	{
		// The spinner child is rotated once per call by Time.deltaTime degrees. The loading
		// element stays on until OnDataReciaved hides it.
		loadingElement.SetActive(true);
		loadingElement.transform.GetChild(0).Rotate(Vector3.forward, Time.deltaTime);
		
		switch (currentCategory)
		{
			case currentScoreCategory.common:
    			NetworkingBase.Instance.SendRefreshCommonLeaderboard();
				break;
			case currentScoreCategory.friends:
    			// Until waitFacebook has run this list is empty, and the request goes out with no
    			// IDs.
    			NetworkingBase.Instance.SendRefreshFriendsLeaderboard(friendsFacebookIDs);
				break;
		}	
	}

	public void OnDataReciaved(List<LeaderboardItem> leaderboardList)
	{
		// The first result creates one row per entry. Later results add rows for the shortfall or
		// remove the surplus. Example: 5 rows and 8 entries add 3 rows, and 8 rows and 5 entries
		// call DeleteElements(5). Equal counts also call DeleteElements, which then removes
		// nothing.
		if(!isInitialized)
		{
			Initialize(leaderboardList.Count);
		}
		else
		{
			if(content.childCount < leaderboardList.Count)
			{
				Initialize(leaderboardList.Count - content.childCount);
			}
			else
			{
				DeleteElements(leaderboardList.Count);
			}
		}


		for (int i = 0; i < leaderboardList.Count; i++)
		{
			LeaderboardItem user = leaderboardList[i];
		
			// Rows are matched to entries by child index, so row i shows rank i + 1.
			Transform currentElement = content.GetChild(i);
			currentElement.Find("Position").GetComponent<Text>().text = (i + 1).ToString();
			currentElement.Find("Name").GetComponent<Text>().text = user.userName;
			currentElement.Find("Score").GetComponent<Text>().text = "" + user.scores;
			currentElement.Find("Icon").GetComponent<Image>().sprite = 
				SettingsManager.Instance.characterSettings.avatarsList[user.modelID];

			RectTransform currentItemObjectTransform = currentElement.GetComponent<RectTransform>();
			currentItemObjectTransform.localPosition = new Vector3(currentItemObjectTransform.localPosition.x, currentItemObjectTransform.localPosition.y, 0);
			currentItemObjectTransform.localScale = Vector3.one;
		}


		// The player's own row uses the displayed userName text, the handler's userScores and the
		// local avatarId.
		UserStatElement.Find("Name").GetComponent<Text>().text = userName.text;
		UserStatElement.Find("Score").GetComponent<Text>().text =  "" + NetworkingBase.Instance.GetComponent<DataOperationsHandler>().userScores;
		UserStatElement.Find("Icon").GetComponent<Image>().sprite = 
				SettingsManager.Instance.characterSettings.avatarsList[PlayerInfoKeeper.avatarId];

		loadingElement.SetActive(false);
	}

	public void Initialize(int elementCount)
	{
		for (int i = 0; i < elementCount; i++)
		{
			Instantiate(listElementPrefab, content);
		}	

		isInitialized = true;
	}

	public void DeleteElements(int elementCount)
	{
		int childIndex = 0;
		// Children at index elementCount and above are destroyed, so with 8 rows and elementCount
		// 5, rows 5 to 7 go. Destroy takes effect at the end of the frame, so childCount still
		// includes those rows until then.
		foreach (Transform child in content)
		{
			if(elementCount <= childIndex)
				Destroy(child.gameObject);
			childIndex++;
		}
	}

	public void showFriendsScore()
	{
		if(!FacebookHandler.Instance.isLogined)
		{
			facebookConnect.SetActive(true);
		}
		
		// Moving the other list's object first puts it at the back of the sibling draw order.
		commonList.transform.SetAsFirstSibling();
		
		currentCategory = currentScoreCategory.friends;

		// facebookLoadingInProcess is never cleared, so the Facebook coroutine starts at most once
		// per component.
		if(!facebookLoadingInProcess)
		{
			facebookLoadingInProcess = true;
			StartCoroutine(waitFacebook());
		}

		requestRefresh();
	}

	IEnumerator waitFacebook()
	{
		while(!(FB.IsInitialized))
		{
			yield return null;
		}

		while(!FacebookHandler.Instance.isLogined)
		{
			yield return null;
		}

		facebookConnect.SetActive(false);
		
		while (FacebookHandler.Instance.isReady == false) 
		{
			yield return null;
		}
		
		for(int i = 0; i < FacebookHandler.Instance.friends.Count; i++)
		{
			friendsFacebookIDs.Add(FacebookHandler.Instance.friends[i].id);
		}
		
		friendsFacebookIDs.Add(FacebookHandler.Instance.userProfile.id);

		requestRefresh();
	}

	public void showCommonScore()
	{
		facebookConnect.SetActive(false);
		friendsList.transform.SetAsFirstSibling();
		
		currentCategory = currentScoreCategory.common;
		requestRefresh();
	}

	public string ConvertToThreeDigitalString(int number)
	{
		string returnValue = string.Empty;
		if(number < 100)
		{
			if(number < 10)
			{
				returnValue = "00" + number;
			}
			else
			{
				returnValue = "0" + number;
			}
		}
		else
		{
			returnValue += number;
		}

		return returnValue;
	}
}
