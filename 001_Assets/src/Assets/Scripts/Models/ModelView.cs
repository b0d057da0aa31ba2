/*
 * Shows one skin of a character and keeps its avatar id in step over the network. The owning copy
 * sets the player's saved avatar, remote copies apply the id they receive, and Start gives a
 * character still unset a default.
 */
using System;
using UnityEngine;

// The character model: child 0 carries the Animator (Character, FinishPlacer), its children are the skins (index = avatar id).
public class ModelView : NetworkViewBehaviour
{
    public Transform currentAvatar
    {
        get { return transform.GetChild(0); }
    }

    /// <summary>
    /// -1 means no avatar chosen yet; Start picks a default only while it stays -1.
    /// </summary>
    public int currentId = -1;

    private void Start()
    {
        if (currentId == -1)
        {
            Character character = transform.parent.GetComponent<Character>();
            SetAvatar(character.isSpecialBot ? Singleton<SettingsManager>.Instance.gameModeSettings.CurrentSpecialBotAvatar : 0);
        }
    }

    public override void SetIdentity(bool identity)
    {
        base.SetIdentity(identity);

        if (identity)
            SetAvatar(PlayerInfoKeeper.avatarId);
    }

    public void SetAvatar(int avatarId)
    {
        for (int i = 0; i < currentAvatar.childCount; i++)
        {
            // Only the child whose index equals avatarId stays active, so an id outside the skin
            // range hides every skin.
            currentAvatar.GetChild(i).gameObject.SetActive(i == avatarId);
        }

        currentId = avatarId;
    }

    public override object GetData()
    {
        return currentId;
    }

    public override void ReceiveData(object data)
    {
        // Convert.ToInt32 accepts any numeric type the decoded data may hold.
        int avatarId = Convert.ToInt32(data);

        if (avatarId != currentId)
            SetAvatar(avatarId);
    }
}
