/*
 * Tornado charge that takes timer, force and speed from settings and, on the owner's side, turns
 * trigger contacts into network actions and analytics events. A player contact sends an action
 * naming the hit user and may boost the local character; a shield that does not ignore the local
 * user destroys the tornado and sends a stop. A peer named in an action runs the base hit
 * handling, and a stop from the owner destroys the local copy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetworkBase;

public class AbilityTornado : Missile
{
    public ParticleSystem particleEffectStart;
    public ParticleSystem particleEffectMove;
    public ParticleSystem particleEffectEnd;

    /// <summary>
    /// Set in ApplySettings from the AbilityHandler on the launcher's parent, when there is one.
    /// </summary>
    public bool isPropertyOfSpecialBot;
    private void Start()
    {
        GetComponent<CapsuleCollider>().enabled = true;
        ApplySettings();
    }

    protected override void ApplySettings()
    {
        base.ApplySettings();

        if (Singleton<SettingsManager>.Instance.abilitySettings == null)
            return;

        TornadoConfig settings = Singleton<SettingsManager>.Instance.abilitySettings.tornado;
        timer = settings.timer;
        // Absolute expiry time; e.g. timer 4 at Time.time 10 gives 14.
        destinationTime = Time.time + timer;
        explosionForce = settings.force;
        speed = settings.speed;

        if (behaviour.GetCurrent().transform.parent.GetComponent<AbilityHandler>() != null)
        {
            isPropertyOfSpecialBot = behaviour.GetCurrent().transform.parent.GetComponent<AbilityHandler>().isSpecialBot;
        }
    }

    public override void Use(int? useWithId)
    {
        GetComponent<CapsuleCollider>().enabled = true;
        // Without an incoming ID, the ability type's numeric value becomes the listener ID.
        ListenerID = useWithId == null ? (int)this.abilityType : (int)useWithId;

        if (isMine)
            NetworkingBase.Instance.SendAbilityStart(abilityType, (byte)ListenerID);

        particleEffectStart.Play();
        particleEffectMove.Play();
    }

    public override void Destroy()
    {
        behaviour.RemoveListener(this);
        // Unity destroys the object at the end of the frame, so the particle calls below still
        // run.
        Destroy(gameObject);
        particleEffectMove.Stop(true);

        particleEffectEnd.gameObject.SetActive(true);
        // The end effect moves to the tornado's parent so it survives, and it removes itself after
        // its duration.
        particleEffectEnd.transform.parent = transform.parent;
        particleEffectEnd.Play();
        Destroy(particleEffectEnd.gameObject, particleEffectEnd.main.duration);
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

        AbilityView.AbilityCollisionType resultCollision = AbilityView.AbilityCollisionType.Empty;

        if (other.tag == "Player")
        {
            GameLogger.WriteLog("hit player: " + other.gameObject);
            // The tornado passes through its own caster unless it belongs to a special bot.
            if (other.transform == NetworkingBase.Instance.me.transform && !isPropertyOfSpecialBot)
                return;

            if (!isPropertyOfSpecialBot)
            {
                // Only a non-bot owner gets the boost for hitting a player.
                NetworkingBase.Instance.me.GetComponent<Character>().BoostCharacter();
            }

            Transform soundGroup = transform.Find("Sound");
            SoundController hitSound;
            Transform sound = soundGroup.Find("Hit");
            hitSound = sound.GetComponent<SoundController>();
            hitSound.Play(false);

            int targetUserId = -1;
            targetUserId = other.GetComponent<NetworkView>().id;

            // A special bot's tornado hitting the local player calls ReceiveExplosion with zero
            // force right here.
            if (targetUserId == NetworkingBase.Instance.me.id && isPropertyOfSpecialBot)
            {
                Character hitCharacter = other.GetComponent<Character>();
                if (hitCharacter != null)
                    hitCharacter.ReceiveExplosion(Vector3.zero, 0);
            }

            Dictionary<byte, object> eventData = new Dictionary<byte, object>() { { (byte)ParameterCode.UserID, targetUserId } };
            NetworkingBase.Instance.SendAbilityAction(abilityType, (byte)ListenerID, eventData);
            resultCollision = AbilityView.AbilityCollisionType.Character;
        }

        // AbilityShield sets the ignored id to the local user for the local player's own shield,
        // so that shield lets the tornado through.
        if(other.tag == "Shield" && other.GetComponent<AbilityShield>() != null && !other.GetComponent<AbilityShield>().CheckIgnoreByID(NetworkingBase.Instance.me.id))
        {
            resultCollision = AbilityView.AbilityCollisionType.Shield;
            // Destroy is deferred, so SendStop still runs after it.
            Destroy();
            SendStop();
        }

        // Checked last, so an obstacle replaces a Character or Shield result.
        if(other.GetComponent<Obstacle>() != null)
        {
            resultCollision = AbilityView.AbilityCollisionType.Obstacle;
        }

        // Sent for every trigger contact, as Empty when nothing matched.
        SendAbilityAnaliticsEvent(abilityType, resultCollision);
    }
}
