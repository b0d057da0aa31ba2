/*
 * Destructible obstacle that breaks when a player's CrateCollisionHandler accepts the contact. It
 * also breaks on a Shield or Immortality collider, or on an Ability collider if its config allows.
 * Each local break is broadcast through the handler. RecieveInteractionEvent breaks the crate on a
 * remote notice without sending it again, and CrateDangerArea drives its warning animations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class Crate : Obstacle
{
    [SerializeField] private CrateConfig config;
    [SerializeField] private Animation animation;
    [SerializeField] private BoxCollider dangerArea;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            CrateCollisionHandler crateCollisionHandler = other.gameObject.GetComponent<CrateCollisionHandler>();
            if (crateCollisionHandler == null) return;
            // onCharacterHit fires on any contact with a player that has a handler, whether or not
            // the collision is then accepted.
            Singleton<GameManager>.Instance.obstacleHandler.onCharacterHit.Invoke(ObstacleTypeEnum.Crate);
            bool isValidCollisionData = crateCollisionHandler.CanRecieveObstacleInteraction(config, transform.position);
            if (isValidCollisionData)
            {
                handler.SendInteractionEvent(SerializeSendData());
                Destroy();
            }
        }

        // && binds tighter than ||, so the config check applies only to Ability; Shield and
        // Immortality break the crate unconditionally.
        if (other.CompareTag("Ability") && IsDestroyedOnAbility() || other.CompareTag("Shield") || other.CompareTag("Immortality"))
        {
            handler.SendInteractionEvent(SerializeSendData());
            Destroy();
        }
    }


    private bool IsGameObjectAbility(GameObject other)
    {
        bool result = false;
        Missile missle = other.GetComponent<Missile>();
        if (missle != null)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Returns true when any entry of conditionsToDestroy is Ability; an empty list gives false.
    /// </summary>
    private bool IsDestroyedOnAbility()
    {
        bool result = false;
        foreach (var type in config.conditionsToDestroy)
        {
            if (type == DestroyConditionType.Ability)
            {
                result = true;
            }
        }

        return result;
    }

    protected override void Destroy()
    {
        base.Destroy();

        // The Sound/Death child is detached and played so it survives the crate for 2 s. Any
        // exception, such as from a missing child, is swallowed so that destruction continues.
        try
        {
            Transform playingSound = transform.Find("Sound").Find("Death");
            SoundController sound = playingSound.GetComponent<SoundController>();
            sound.transform.parent = null;

            sound.Play(false);
            Destroy(playingSound.gameObject, 2);
        }
        catch (Exception)
        {
        }
        
        handler.RemoveObstacle(ListenerId);

        // Colliders are disabled first so no further triggers arrive while the damage clip plays;
        // the object is removed when the clip ends.
        if (animation != null)
        {
            Collider[] colliders = GetComponents<Collider>();
            foreach (Collider c in colliders)
            {
                c.enabled = false;
            }

            animation.CrossFade("Loc_Mush_Damage");
            Destroy(gameObject, animation.GetClip("Loc_Mush_Damage").length);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public override void RecieveInteractionEvent(Dictionary<byte, object> data)
    {
        // Breaks the crate without sending, so a remote break is not echoed back.
        Destroy();
    }

    public void OnPlayerEnter()
    {
        if (animation != null)
        {
            animation.CrossFade("Loc_Mush_Danger", 0.5f);
        }
    }

    public void OnPlayerExit()
    {
        if (animation != null)
        {
            animation.CrossFade("Loc_Mush_Stay", 0.5f);
        }
    }
}
