/*
 * Builds the room list for one track. Start asks the networking singleton for the rooms on
 * trackName and subscribes to the reply. Each reply adds one JoinRoomButton per room under this
 * transform, and all of them share passwordInput. OnDestroy unsubscribes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RoomsListContent : MonoBehaviour
{
    [SerializeField]
    private JoinRoomButton enterGameButton;
    [SerializeField]
    private InputField passwordInput;

    public string trackName;

    // Use this for initialization
    void Start()
    {
        Singleton<NetworkingBase>.Instance.GetRoomsList(trackName);
        Singleton<NetworkingBase>.Instance.OnRoomsList += OnRoomsListRecieved;
    }

    void OnDestroy()
    {
        if (Singleton<NetworkingBase>.Instance != null)
            Singleton<NetworkingBase>.Instance.OnRoomsList -= OnRoomsListRecieved;
    }

    /// <summary>
    /// roomsData maps each room id, a byte and so 0 to 255, to that room's property dictionary; the
    /// MessageID key carries no room and is skipped.
    /// </summary>
    private void OnRoomsListRecieved(Dictionary<byte, object> roomsData)
    {
        foreach (var room in roomsData)
        {
            if (room.Key == (byte)NetworkBase.ParameterCode.MessageID)
                continue;
            int roomId = room.Key;
            Dictionary<byte, object> roomProperties = room.Value as Dictionary<byte, object>;

            int currentPlayers = System.Convert.ToInt32(roomProperties[(byte)NetworkBase.ParameterCode.CurrentPlayers]);
            int maxPlayers = System.Convert.ToInt32(roomProperties[(byte)NetworkBase.ParameterCode.MaxPlayers]);
            string pass = System.Convert.ToString(roomProperties[(byte)NetworkBase.ParameterCode.RoomPassword]);
            string name = System.Convert.ToString(roomProperties[(byte)NetworkBase.ParameterCode.RoomName]);

            // Example: room 3 named Lobby with 2 of 4 players gives "name: Lobby roomId: 3  2/4 ".
            var completetion = string.Format("name: {3} roomId: {0}  {1}/{2} ", roomId, currentPlayers, maxPlayers, name);
            GameLogger.WriteLog(string.Format("name: {3} roomId: {0}  {1}/{2} ", roomId, currentPlayers, maxPlayers, name));
            JoinRoomButton joinRoom = Instantiate(enterGameButton, transform);
            joinRoom.buttonText.text = completetion;
            // The room's password goes to the button, which compares it with the shared input when
            // pressed.
            joinRoom.Initialize(roomId, trackName, passwordInput, pass, maxPlayers);
        }
    }
}
