/*
 * Teleport charge that, on the owner's side, picks a spot beside the player one place ahead on the
 * leaderboard, sends a stop carrying that position and moves the local character there. It never
 * travels, since Move is empty and speed is zero. Its start and end particle effects are detached
 * so they outlive the charge.
 */
using Game;
using System.Collections.Generic;
using UnityEngine;
using NetworkBase;

public class AbilityTeleport : Missile
{
    private Vector3 targetPosition;
    private TeleportConfig config;

    protected void Awake()
    {
        ApplySettings();
        config = Singleton<SettingsManager>.Instance.abilitySettings.teleport;
        speed = 0;
        Transform BirthObj = transform.Find("Start");
        BirthObj.parent = null;
        BirthObj.gameObject.SetActive(true);
        // Detached first so the start effect plays at the spawn point and removes itself after its
        // duration.
        Destroy(BirthObj.gameObject, BirthObj.GetComponent<ParticleSystem>().main.duration);
    }

    protected override void Start()
    {
        if (isMine)
        {
            int myId = NetworkingBase.Instance.me.id;
            int charId = myId;

            // The target is the player just above the local user; at index 0, or when not listed,
            // the user targets itself.
            for (int i = 0; i < Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard.Count; i++)
            {
                PlayerInfo player = Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard[i];
                if (player.UserId == myId && i > 0)
                {
                    charId = Singleton<GameManager>.Instance.usersHandler.usersLeaderBoard[i - 1].UserId;
                }
            }

            Transform anotherChar = Singleton<GameManager>.Instance.usersHandler.FindCharTransformWithId(charId);

            float charDirection = anotherChar.Find("ModelView").GetComponent<ModelView>().currentAvatar.localScale.x;
            // The offset follows the target's facing, taken from the sign of its avatar's x scale;
            // e.g. target at (10,2,0), scale x -1, XOffset 3 and YOffset 1 give (7,3,0).
            targetPosition = anotherChar.position + new Vector3(charDirection > 0 ? config.XOffset : config.XOffset * -1, config.YOffset, 0);
            GameLogger.WriteLog(charDirection);
            Teleport();
        }
    }

    protected override void Move()
    {
        return;
    }

    private void Teleport()
    {
        Dictionary<byte, object> eventData = new Dictionary<byte, object>();
        eventData.Add((byte)ParameterCode.UserID, -1);
        // The position travels in the stop, so peers' launchers apply it before they destroy their
        // copy.
        eventData.Add((byte)ParameterCode.TransformData, GetData(targetPosition, Quaternion.identity));
        NetworkingBase.Instance.SendAbilityStop(abilityType, (byte)ListenerID, eventData);
        Destroy();
    }

    public override void Destroy()
    {
        if (isMine)
        {
            NetworkingBase.Instance.me.transform.position = targetPosition;
            transform.position = targetPosition;
            // Checkpoint progress is recalculated after the jump.
            Singleton<GameManager>.Instance.checkpointHandler.RecalculateCurrentCheckPoint();
        }

        // The end effect, when present, is detached and placed at the charge's current position.
        Transform EndObj = transform.Find("End");

        if (EndObj != null)
        {
            EndObj.parent = null;
            EndObj.gameObject.SetActive(true);
            EndObj.position = transform.position;
            Destroy(EndObj.gameObject, EndObj.GetComponent<ParticleSystem>().main.duration);
        }

        behaviour.RemoveListener(this);
        Destroy(gameObject);
    }
}
