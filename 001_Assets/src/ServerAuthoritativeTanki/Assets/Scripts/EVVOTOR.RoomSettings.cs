/*
 * Holds the room parameters a client sends when it creates or joins a room, plus timing, map pool
 * and reward settings. Awake fills default reward tables and takes the map name from the active
 * scene. The two Serialize methods pack fields into byte-keyed dictionaries using
 * SerializationKeys. WriteRoomCache and RestoreRoomCache save maxPlayers before a bout and put it
 * back afterwards, so they are meant to be called in that order.
 */
using System.Collections.Generic;
using EVVOTOR;
using EVVOTOR.Physics;
using EVVOTOR.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
public class RoomSettings : MonoBehaviour {
	[SerializeField]
	public bool playDebugMode = true;

	[SerializeField]
	public RoomInitializationType initType = RoomInitializationType.JoinRandomRoom;

	[SerializeField]
	public int maxPlayers = 0;

	[SerializeField]
	public string mapName;

	[SerializeField]
	public int rushTimeSeconds = 0;

	[SerializeField]
	public bool isAllwaysActive;

	[SerializeField]
	public int preGameTimeoutSeconds = 0;

	[SerializeField]
	public int preSegmentStartTimeoutSeconds = 0;

	[SerializeField]
	public int finalCountdownSeconds = 0;

	[SerializeField]
	public bool isStartGameTimeoutEnabled;



	[SerializeField]
	public List<string> mapsPool = null;

	[SerializeField]
	public List<int> scoreRewards = new List<int>();
	[SerializeField]
	public List<int> coinsRewards = new List<int>();
	//Save current info about Server
	int maxPlayersCache = 0;

	[SerializeField]
	public int roomId;

	[SerializeField]
	public string roomPassword;

	[SerializeField]
	public string roomName;

	void Awake()
	{
		// Defaults are added only when both lists are empty; if either already has entries,
		// neither is touched. The loop gives scores 0 to 9 and coins 0, 10, up to 90.
		if(scoreRewards.Count == 0 && coinsRewards.Count == 0)
		{
			for(int i = 0; i < 10; i++)
			{
				scoreRewards.Add(i);
				coinsRewards.Add(i * 10);
			}
		}
		// Any map name set in the inspector is replaced by the name of the scene that is active
		// when this component wakes.
		mapName = SceneManager.GetActiveScene().name;
		// Debug mode is switched off at runtime whatever the inspector says.
		playDebugMode = false;
	}

	public Dictionary<byte, object> SerializeCreateRoom()
	{
		Dictionary<byte, object> roomPropsToSerialize = new Dictionary<byte, object>();

		roomPropsToSerialize.Add((byte)SerializationKeys.maxPlayers, maxPlayers);
		roomPropsToSerialize.Add((byte)SerializationKeys.mapName, mapName);

		roomPropsToSerialize.Add((byte)SerializationKeys.roomPassword, roomPassword);

		roomPropsToSerialize.Add((byte)SerializationKeys.roomName, roomName);

		return roomPropsToSerialize;
	}

	public Dictionary<byte, object> SerializeJoinRoom()
	{
		Dictionary<byte, object> roomPropsToSerialize = new Dictionary<byte, object>();

		// Joining sends the same fields as creating, plus roomId.
		roomPropsToSerialize.Add((byte)SerializationKeys.roomPassword, roomPassword);
		roomPropsToSerialize.Add((byte)SerializationKeys.roomId, roomId);

		roomPropsToSerialize.Add((byte)SerializationKeys.maxPlayers, maxPlayers);
		roomPropsToSerialize.Add((byte)SerializationKeys.mapName, mapName);
		roomPropsToSerialize.Add((byte)SerializationKeys.roomName, roomName);

		return roomPropsToSerialize;
	}

	//Writes server info before the bout
	public void WriteRoomCache()
	{
		// A value of 1 is never cached: with a cache of 4, setting maxPlayers to 1 and calling
		// this leaves the cache at 4.
		maxPlayersCache = maxPlayers == 1 ? maxPlayersCache : maxPlayers;
	}

	//Recovers server info after the bout
	public void RestoreRoomCache()
	{
		// Nothing is restored in BotEvent mode, or while the cache still holds its initial 0.
		if(Singleton<SettingsManager>.Instance.gameModeSettings.gameMod != GameMode.BotEvent && maxPlayersCache >= 1)
			maxPlayers = maxPlayersCache;
	}

	public enum RoomInitializationType
	{
		CreateRoom,
		JoinRoom,
		JoinRandomRoom
	}
}
