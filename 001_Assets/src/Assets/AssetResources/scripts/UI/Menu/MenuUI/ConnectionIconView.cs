/*
 * Swaps this Image's sprite between the connected and not-connected icons to match the networking
 * singleton, treating a missing singleton as disconnected.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConnectionIconView : MonoBehaviour {
	[SerializeField]
	private Sprite connected;
	[SerializeField]
	private Sprite notConnected;
	private bool _isConnected;
	/// <summary>
	/// The setter changes the sprite; LateUpdate calls it only when the state differs, except while
	/// the singleton is missing.
	/// </summary>
	private bool isConnected{
		get{ return _isConnected;}
		set{ 
			_isConnected = value;
			if (value)
				GetComponent<Image>().sprite = connected;
			else
				GetComponent<Image>().sprite = notConnected;
		}
	}

	private void LateUpdate(){
		if (Singleton<NetworkingBase>.Instance == null) {
			isConnected = false;
			return;
		}
		if (Singleton<NetworkingBase>.Instance.isConnected != isConnected)
			isConnected = Singleton<NetworkingBase>.Instance.isConnected;
	}
}
