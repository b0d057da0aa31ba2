/*
 * Holds the game mode and the special event list. The event's on flag lives in PlayerInfoKeeper,
 * and the current event and its bot avatar come from the list at PlayerInfoKeeper's current event
 * count.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameModeSettings : MonoBehaviour
{
    public GameMode gameMod = GameMode.Normal;
    // One entry per day of the special event.
    public List<SpecialEventData> specialEventsList = new List<SpecialEventData>();

    public bool IsSpeshialEventActived
    {
        get { return PlayerInfoKeeper.isSpeshialEventActived; }
        set { PlayerInfoKeeper.isSpeshialEventActived = value; }
    }

    public SpecialEventData CurrentSpecialEventInfo
    {
        // A count outside the list's range throws ArgumentOutOfRangeException.
        get { return specialEventsList[PlayerInfoKeeper.currentSpecialEventCount]; }
    }

    public int CurrentSpecialBotAvatar
    {
        get { return CurrentSpecialEventInfo.opponentAvatarId; }
    }
}
