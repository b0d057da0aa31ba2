/*
 * Positions are list index plus one. UpdatePositions rewrites them after every removal or move,
 * and AddPlayer gives a newcomer the last position. Lookups by UserId are linear, and unknown ids
 * are ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//Players of the room, kept in race order: usersLeaderBoard[0] is the leader.
public class UsersHandler
{
    public List<PlayerInfo> usersLeaderBoard = new List<PlayerInfo>();

    /// <summary>
    /// Raised after the positions are updated, with the removed player.
    /// </summary>
    public Action<PlayerInfo> OnPlayerRemoved = delegate { };

    public void AddPlayer(PlayerInfo info)
    {
        usersLeaderBoard.Add(info);
        info.position = usersLeaderBoard.Count;
    }

    public PlayerInfo FindPlayer(int userId)
    {
        return usersLeaderBoard.Find(user => user.UserId == userId);
    }

    public void RemovePlayer(int userId)
    {
        PlayerInfo info = FindPlayer(userId);
        if (info == null)
        {
            return;
        }
        usersLeaderBoard.Remove(info);
        UpdatePositions();
        OnPlayerRemoved(info);
    }

    public void UpdateLeaderboard(int userId, int leaderboardIndex)
    {
        PlayerInfo info = FindPlayer(userId);
        if (info == null)
        {
            return;
        }
        usersLeaderBoard.Remove(info);
        // The index is clamped to 0..Count after removal. With 4 players, 9 becomes 3 and puts the
        // player last, while -1 puts him first.
        usersLeaderBoard.Insert(Mathf.Clamp(leaderboardIndex, 0, usersLeaderBoard.Count), info);
        UpdatePositions();
    }

    public Transform FindCharTransformWithId(int userId)
    {
        PlayerInfo info = FindPlayer(userId);
        return info != null ? info.transform : null;
    }

    public void UpdatePositions()
    {
        for (int i = 0; i < usersLeaderBoard.Count; i++)
        {
            usersLeaderBoard[i].position = i + 1;
        }
    }
}
