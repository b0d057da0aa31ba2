/*
 * Settings chosen by type give the projectile its lifetime, speed and explosion force. FixedUpdate
 * moves it, and on the owning client ends it when its lifetime runs out. Only the owner checks
 * triggers. A hit on a player, a non-ignoring shield or an obstacle sends analytics and a network
 * stop, then destroys the missile. A hit on the local player explodes at once; a hit on someone
 * else goes out as an action event, and that client's ReceiveAction blows up its own character.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NetworkBase;
using UnityEngine;

public class Missile : AbilityBehaviour
{
    protected float timer;
    /// <summary>
    /// Stays at MaxValue until settings apply, so a missile of any other type never times out.
    /// </summary>
    protected float destinationTime = float.MaxValue;
    protected float speed;
    protected float explosionForce;

    protected virtual void Start()
    {
        ApplySettings();
    }

    protected override void ApplySettings()
    {
        AbilitySettings settings = Singleton<SettingsManager>.Instance.abilitySettings;

        switch (abilityType)
        {
            case AbilityType.Rocket:
                ApplyConfig(settings.rocket);
                break;
            case AbilityType.Bomb:
                ApplyConfig(settings.bomb);
                break;
            case AbilityType.BlinkOrb:
                ApplyConfig(settings.blinkOrb);
                break;
            case AbilityType.Lighting:
                // Lightning sets no explosion force, so its hits push with the field's default of
                // 0.
                timer = settings.lightning.timer;
                speed = settings.lightning.speed;
                // Lifetime counts from when the settings apply: applied at time 30 with a timer of
                // 2, the missile ends at 32.
                destinationTime = Time.time + timer;
                break;
        }
    }

    private void ApplyConfig(RocketConfig config)
    {
        timer = config.timer;
        speed = config.speed;
        explosionForce = config.explosionForce;
        destinationTime = Time.time + timer;
    }

    protected virtual void FixedUpdate()
    {
        Move();

        // Only the owner ends the missile; other copies wait for the stop event.
        if (isMine && Time.time >= destinationTime)
        {
            SendStop();
            Destroy();
        }
    }

    protected virtual void Move()
    {
        transform.position += transform.right * speed * Time.fixedDeltaTime;
    }

    protected void SendStop()
    {
        // A stop carries UserID -1, whereas an action carries the id of the user who was hit.
        NetworkingBase.Instance.SendAbilityStop(abilityType, (byte)ListenerID, new Dictionary<byte, object>() { { (byte)ParameterCode.UserID, -1 } });
    }

    public override void ReceiveAction(Dictionary<byte, object> parameters)
    {
        // An action reaching this client means its own character was hit, so the explosion goes to
        // the local character.
        ReceiveAbitityHit(this);
    }

    public virtual void ReceiveAbitityHit(AbilityBehaviour ability)
    {
        Character myChar = NetworkingBase.Instance.me.GetComponent<Character>();
        // Points from the missile to the character: a missile at (0,0,0) and a character at
        // (3,4,0) give (0.6,0.8,0).
        Vector3 direction = (myChar.transform.position - ability.transform.position).normalized;
        myChar.ReceiveExplosion(direction, explosionForce);
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        if (!isMine)
            return;

        AbilityView.AbilityCollisionType resultCollision;

        if (other.tag == "Player")
        {
            if (other.transform == behaviour.GetCurrent().transform.parent.parent)
                return;

            int targetUserId = other.GetComponent<NetworkView>().id;

            if (targetUserId == NetworkingBase.Instance.me.id)
                ReceiveAbitityHit(this);
            else
                NetworkingBase.Instance.SendAbilityAction(abilityType, (byte)ListenerID, new Dictionary<byte, object>() { { (byte)ParameterCode.UserID, targetUserId } });

            resultCollision = AbilityView.AbilityCollisionType.Character;
        }
        else if (other.tag == "Shield" && other.GetComponent<AbilityShield>() != null && !other.GetComponent<AbilityShield>().CheckIgnoreByID(NetworkingBase.Instance.me.id))
        {
            resultCollision = AbilityView.AbilityCollisionType.Shield;
        }
        else if (other.GetComponent<Obstacle>() != null)
        {
            resultCollision = AbilityView.AbilityCollisionType.Obstacle;
        }
        else
        {
            // Any other trigger leaves the missile flying.
            return;
        }

        SendAbilityAnaliticsEvent(abilityType, resultCollision);
        SendStop();
        Destroy();
    }

    public override object GetData()
    {
        return GetData(transform.position, transform.rotation);
    }

    public override void ReceiveData(object data)
    {
        IList convertedData = data as IList;

        // A missing entry leaves that part of the transform as it is; entry 0 is x, y, z and entry
        // 1 is the rotation's x, y, z, w.
        if (convertedData.Count > 0)
        {
            IList position = convertedData[0] as IList;
            transform.position = new Vector3(Convert.ToSingle(position[0]), Convert.ToSingle(position[1]), Convert.ToSingle(position[2]));
        }

        if (convertedData.Count > 1)
        {
            IList rotation = convertedData[1] as IList;
            transform.rotation = new Quaternion(Convert.ToSingle(rotation[0]), Convert.ToSingle(rotation[1]), Convert.ToSingle(rotation[2]), Convert.ToSingle(rotation[3]));
        }
    }
}
