/*
 * Shield charge that sits at its launcher's parent for a configured time. The owner turns trigger
 * contacts with other players into ability actions, and a peer named in such an action runs the
 * base hit handling. ignoreCollisionWithID records whose shield this is, and AbilityTornado reads
 * it through CheckIgnoreByID to decide whether the shield stops it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetworkBase;

public class AbilityShield : Missile
{
    /// <summary>
    /// Stays 0 on non-owning instances, since only the owner sets it in Start.
    /// </summary>
    private int ignoreCollisionWithID;
    private void Start()
    {
        ApplySettings();
        // Sits at the origin of the launcher's parent and follows it.
        transform.parent = behaviour.GetCurrent().transform.parent;
        transform.localPosition = Vector3.zero;

        if (isMine)
        {
            ignoreCollisionWithID = NetworkingBase.Instance.me.id;

            AbilityBehaviour launcher = behaviour.GetCurrent().GetComponent<AbilityBehaviour>();
            AbilityHandler handler = launcher.behaviour.GetCurrent().GetComponent<AbilityHandler>();

            // For a special bot, the bot's own network id replaces the local user id.
            if (handler.transform.parent.GetComponent<Character>().isSpecialBot)
            {
                ignoreCollisionWithID = handler.transform.parent.GetComponent<NetworkView>().id;
            }
        }
    }

    protected override void ApplySettings()
    {
        base.ApplySettings();

        if (Singleton<SettingsManager>.Instance.abilitySettings == null)
            return;

        ShieldConfig settings = Singleton<SettingsManager>.Instance.abilitySettings.shield;
        timer = settings.timer;
        // e.g. timer 3 at Time.time 20 expires at 23, which FixedUpdate checks.
        destinationTime = Time.time + timer;
    }

    public override void Use(int? useWithId)
    {
        GetComponent<CapsuleCollider>().enabled = true;
        // Without an incoming ID, the ability type's numeric value becomes the listener ID.
        ListenerID = useWithId == null ? (int)this.abilityType : (int)useWithId;

        if (isMine)
            NetworkingBase.Instance.SendAbilityStart(abilityType, (byte)ListenerID);
    }

    private void FixedUpdate()
    {
        if (!isMine)
            return;

        if (Time.time >= destinationTime)
        {
            // The owner tells peers first, then removes the shield locally.
            SendStop();
            Destroy();
        }
    }

    public override void Destroy()
    {
        behaviour.RemoveListener(this);
        Destroy(this.gameObject);
    }

    public override void ReceiveAction(Dictionary<byte, object> parameters)
    {
        int targetID = Convert.ToInt32(parameters[(byte)ParameterCode.UserID]);

        if (targetID == NetworkingBase.Instance.me.id)
        {
            ReceiveAbitityHit(this);
        }
    }

    public override void ReceiveStop(Dictionary<byte, object> parameters)
    {
        Destroy();
    }

    public override void ReceiveAbitityHit(AbilityBehaviour ability)
    {
        base.ReceiveAbitityHit(ability);
    }

    void OnTriggerEnter(Collider other)
    {
        if (!isMine)
            return;

        if (other.tag == "Player")
        {
            // Contact with the local character is skipped.
            if (other.transform == NetworkingBase.Instance.me.transform)
                return;

            GameLogger.WriteLog("hit player", other.gameObject);
            int targetUserId = -1;
            Dictionary<byte, object> eventData = new Dictionary<byte, object>();
            targetUserId = other.GetComponent<NetworkView>().id;
            eventData.Add((byte)ParameterCode.UserID, targetUserId);
            NetworkingBase.Instance.SendAbilityAction(abilityType, (byte)ListenerID, eventData);
        }
    }

    public override object GetData()
    {
        // The shield sends no transform data, and ReceiveData ignores any it gets.
        return new object[0];
    }

    public override void ReceiveData(object data)
    {
    }

    public bool CheckIgnoreByID(int id)
    {
        return id == ignoreCollisionWithID;
    }
}
