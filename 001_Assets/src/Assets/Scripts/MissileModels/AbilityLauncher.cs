/*
 * Spawns charge prefabs for one ability type and keeps each live instance in a dictionary under
 * the byte listener ID that network messages use to reach it. Local use is limited by ammo and
 * fire rate and is announced with a start message. Remote use arrives with the owner's ID and
 * skips those limits. Incoming action, stop and transform data are routed by listener ID, and the
 * launcher destroys itself once its ammo is spent and its last instance has removed itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetworkBase;

public class AbilityLauncher : AbilityBehaviour, IAbilityListContainer
{
    /// <summary>
    /// Next local listener ID; cast to byte for the key, so it wraps after 255 (ID 256 becomes key
    /// 0).
    /// </summary>
    protected int missileIdCounter = 0;
    [SerializeField]
    protected AbilityType chargeType;
    /// <summary>
    /// Set as a side effect of InitAmmo; stays 0 for types the switch does not configure.
    /// </summary>
    protected float fireRate;
    protected float nextFire;
    [SerializeField]
    protected int ammoCount;
    [SerializeField]
    protected List<ChargeObject> chargesList;
    private Vector3 previousPosition;
    /// <summary>
    /// Displacement over one physics step, not divided by time.
    /// </summary>
    public Vector3 velocity { get; private set; }

    protected Dictionary<byte, AbilityBehaviour> listeners = new Dictionary<byte, AbilityBehaviour>();

    public override void Use(int? useWithId)
    {
        // An ID that is already live, whether remote or local, is ignored, so the same instance is
        // never spawned twice.
        if (listeners.ContainsKey((byte)(useWithId == null ? missileIdCounter : (int)useWithId)))
            return;

        // Only the owner checks ammo and fire rate; remote uses follow the owner's decisions.
        if (isMine)
        {
            if (ammoCount <= 0)
                return;

            if (Time.time < nextFire)
                return;

            // e.g. at Time.time 10 with fireRate 0.5, the next shot is allowed from 10.5.
            nextFire = Time.time + fireRate;
        }

        GameObject newMissile = Instantiate(GetCharge(chargeType), transform.position, transform.rotation);
        AbilityBehaviour abilityBehaviour = newMissile.GetComponent<AbilityBehaviour>();
        abilityBehaviour.behaviour = this;
        abilityBehaviour.SetIdentity(isMine);
        // Remote uses reuse the sender's ID so that later messages find this instance.
        abilityBehaviour.ListenerID = useWithId == null ? missileIdCounter : (int)useWithId;
        abilityBehaviour.abilityType = abilityType;
        listeners.Add((byte)abilityBehaviour.ListenerID, abilityBehaviour);
        missileIdCounter++;
        // Also decremented for remote uses, so RemoveListener can destroy the launcher on every
        // peer.
        ammoCount--;

        // A special bot's charges are marked as owned so that they run their own logic on this
        // machine.
        if(behaviour.GetCurrent().GetComponent<AbilityHandler>() && behaviour.GetCurrent().GetComponent<AbilityHandler>().isSpecialBot)
        {
            abilityBehaviour.SetIdentity(true);
        }

        if (isMine)
        {
            // The last shot removes the ability from the local handler while its live charges keep
            // running.
            if (ammoCount == 0)
                RemoveLauncherFromUsersList();

            NetworkingBase.Instance.SendAbilityStart(abilityType, (byte)abilityBehaviour.ListenerID);
        }
    }

    public void InitChargeType(AbilityType chargeType)
    {
        this.chargeType = chargeType;
        // Replaces the count; IncreaseAmmo adds another batch on top of it.
        ammoCount = InitAmmo();
    }

    public void IncreaseAmmo()
    {
        ammoCount += InitAmmo();
    }

    protected int InitAmmo()
    {
        int ammo = 0;

        // Switches on abilityType, not chargeType; types without an ammo setting get one use.
        switch (this.abilityType)
        {
            case AbilityType.Rocket:
                ammo = Singleton<SettingsManager>.Instance.abilitySettings.rocket.ammo;
                fireRate = Singleton<SettingsManager>.Instance.abilitySettings.rocket.fireRate;
                break;
            case AbilityType.Bomb:
                ammo = Singleton<SettingsManager>.Instance.abilitySettings.bomb.ammo;
                fireRate = Singleton<SettingsManager>.Instance.abilitySettings.bomb.fireRate;
                break;
            case AbilityType.BlinkOrb:
                ammo = Singleton<SettingsManager>.Instance.abilitySettings.blinkOrb.ammo;
                fireRate = Singleton<SettingsManager>.Instance.abilitySettings.blinkOrb.fireRate;
                break;

            case AbilityType.Tornado:
                fireRate = Singleton<SettingsManager>.Instance.abilitySettings.tornado.fireRate;
                ammo = 1;
                break;
            case AbilityType.Hook:
                fireRate = Singleton<SettingsManager>.Instance.abilitySettings.hook.fireRate;
                ammo = 1;
                break;
            case AbilityType.Shield:
                fireRate = Singleton<SettingsManager>.Instance.abilitySettings.shield.fireRate;
                ammo = 1;
                break;
            default:
                ammo = 1;
                break;
        }
        return ammo;
    }

    public void RemoveListener(AbilityBehaviour ability)
    {
        listeners.Remove((byte)ability.ListenerID);

        // The launcher outlives its charges until ammo is gone, and outlives its ammo until the
        // last charge ends.
        if (listeners.Count == 0 && ammoCount == 0)
            Destroy();
    }

    protected virtual void RemoveLauncherFromUsersList()
    {
        NetworkingBase.Instance.me.transform.Find("AbilityHandler").GetComponent<AbilityHandler>().RemoveAbility(abilityType);
    }

    public override void Destroy()
    {
        // Keys are copied because each listener's Destroy calls RemoveListener, which changes the
        // dictionary.
        List<byte> listenerKeys = new List<byte>(listeners.Keys);

        foreach (byte key in listenerKeys)
        {
            listeners[key].Destroy();
        }
        base.Destroy();
    }

    void FixedUpdate()
    {
        // On the first step previousPosition is zero, so velocity equals the position.
        velocity = (transform.position - previousPosition);
        previousPosition = transform.position;
    }

    public override void ReceiveStop(Dictionary<byte, object> parameters)
    {
        byte listenerID = Convert.ToByte(parameters[(byte)ParameterCode.ListenerID]);
        // Applies any final data and hit before the instance is destroyed.
        ReceiveAction(parameters);

        if (listeners.ContainsKey(listenerID))
            listeners[listenerID].Destroy();
    }

    public override void ReceiveAction(Dictionary<byte, object> parameters)
    {
        byte listenerID = Convert.ToByte(parameters[(byte)ParameterCode.ListenerID]);
        int targetID = Convert.ToInt32(parameters[(byte)ParameterCode.UserID]);

        if (!listeners.ContainsKey(listenerID))
            return;

        // Transform data reaches the listener on every peer; the action itself goes only to the
        // targeted user.
        if (parameters.ContainsKey((byte)ParameterCode.TransformData))
        {
            object data = parameters[(byte)ParameterCode.TransformData];
            listeners[listenerID].ReceiveData(data);
        }

        if (targetID == NetworkingBase.Instance.me.id)
        {
            listeners[listenerID].ReceiveAction(parameters);
        }
    }

    public override object GetData()
    {
        Dictionary<byte, object> data = new Dictionary<byte, object>();

        foreach (KeyValuePair<byte, AbilityBehaviour> listener in listeners)
        {
            // Maps each listener ID to that instance's own data, the shape ReceiveData reads.
            data.Add(listener.Key, listeners[listener.Key].GetData());
        }

        return data;
    }

    public override void ReceiveData(object data)
    {
        Dictionary<byte, object> convertedData = data as Dictionary<byte, object>;
        List<byte> listenerKeys = new List<byte>(listeners.Keys);

        // IDs present only in the incoming data are ignored; only instances already spawned here
        // are updated.
        foreach (byte key in listenerKeys)
        {
            if (convertedData.ContainsKey(key))
                listeners[key].ReceiveData(convertedData[key]);
        }
    }

    public GameObject GetCurrent()
    {
        return gameObject;
    }

    public int GetCurrentAmmo
    {
        get { return ammoCount; }
    }

    private GameObject GetCharge(AbilityType type)
    {
        for (int i = 0; i < chargesList.Count; i++)
        {
            if (chargesList[i].type == type)
            {
                return chargesList[i].ability;
            }
        }

        // With no matching entry a new empty object is returned instead of null.
        return new GameObject();
    }
}
