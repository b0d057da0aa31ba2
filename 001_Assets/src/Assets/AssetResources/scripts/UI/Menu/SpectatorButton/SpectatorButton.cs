/*
 * Cycles the spectator camera through the racers in leaderboard order. Start waits for the local
 * player and begins from its id. ShowNextPlayer and ShowPrevPlayer step one place up or down the
 * list with wrap-around, store the new id and point SingleCamera at that racer's transform.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpectatorButton : MonoBehaviour {
    SingleCamera mainCamera;
    private int currentSpectatorId;

    private System.Collections.IEnumerator Start()
    {
        while (Singleton<NetworkingBase>.Instance == null) yield return null;
        while (Singleton<NetworkingBase>.Instance.me == null) yield return null;

        mainCamera = Camera.main.GetComponent<SingleCamera>();
        currentSpectatorId = Singleton<NetworkingBase>.Instance.me.id;
    }

    /// <summary>
    /// Returns the racer one place before userId, wrapping from first to last: for [A, B, C], B
    /// gives A and A gives C. The i == 0 step makes the last entry the default, so an id not in the
    /// list also yields the last, and an empty list returns userId itself.
    /// </summary>
    public Transform GetNextCharacterTransformToId(int userId, out int nextId)
    {
        int prevId = userId;
        

        for (int i = 0; i < Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard.Count; i++)
        {
            var user = Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard[i];
            if (user.UserId == userId && i > 0)
            {
                prevId = Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard[i-1].UserId;
            }

            if (i==0)
            {
                prevId = Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard[Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard.Count - 1].UserId;
            }
        }
        nextId = prevId;
        var charTransform = Singleton<GameManager>.Instance.usersHandler.FindCharTransformWithId(prevId);
        return charTransform;
    }

    /// <summary>
    /// Returns the racer one place after userId, wrapping from last to first: for [A, B, C], A
    /// gives B and C gives A. An id not in the list is returned unchanged.
    /// </summary>
    public Transform GetPrevCharacterTransformToId(int userId, out int nextId)
    {
        int prevId = userId;
        for (int i = 0; i < Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard.Count; i++)
        {
            var user = Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard[i];
            if (user.UserId == userId)
            {
                if (i + 1 < Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard.Count)
                {
                    prevId = Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard[i + 1].UserId;
                }
                else
                {
                    prevId = Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard[0].UserId;
                }
            }
        }
        nextId = prevId;
        var charTransform = Singleton<GameManager>.Instance.usersHandler.FindCharTransformWithId(prevId);
        return charTransform;
    }

    public void ShowNextPlayer(){
        // With a single racer there is no one else to switch to.
        if (Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard.Count == 1)
        {
            return;
        }
        // userId is copied on entry, so the method's reads aren't affected by the out argument,
        // which writes the same field only at the end.
        Transform charTransform = GetNextCharacterTransformToId(currentSpectatorId, out currentSpectatorId);
        mainCamera.SpectatorModeOn(charTransform);
    }

    public void ShowPrevPlayer(){
        if (Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard.Count == 1)
        {
            return;
        }
        Transform charTransform = GetPrevCharacterTransformToId(currentSpectatorId, out currentSpectatorId);
        mainCamera.SpectatorModeOn(charTransform);
    }
}
