/*
 * Decides what a crate does to a character that touches it, based on how the character is moving.
 * CanRecieveObstacleInteraction checks four movement modes (tackle, sprint, airborne and plain
 * running) against the crate config's stun and destroy condition lists. When a stun condition
 * matches, it pushes the character away from the crate, and it tells the caller whether the crate
 * should be destroyed. The tackle handler is looked up in Start, so collisions must not reach this
 * component before then.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrateCollisionHandler : CharacterComponentHandler
{
    private TacklingHandler tacklingHandler;

    private void Start()
    {
        tacklingHandler = GetComponent<TacklingHandler>();
    }

    /// <summary>
    /// The modes are not exclusive: a sprinting tackle while airborne checks the Tackle, Sprint and
    /// Jump entries, and a match in any of them sets the flag. Run applies only when none of the
    /// others does, meaning Normal state, no tackle and the Ground mesh (GroundAndWall does not
    /// count). The return value reports only the destroy decision, while the push is applied here.
    /// </summary>
    public bool CanRecieveObstacleInteraction(CrateConfig config, Vector3 crateVector3)
    {
        bool willExplode = false;
        bool willDestroy = false;

        if (tacklingHandler.isTackle)
        {
            bool canBeStunedDueTackle = IsListContainsElement(config.conditionToStun, StunConditionType.Tackle);
            bool canBeDestroyedDueTackle =
                IsListContainsElement(config.conditionsToDestroy, DestroyConditionType.Tackle);

            if (canBeStunedDueTackle)
            {
                willExplode = true;
            }
            if (canBeDestroyedDueTackle)
            {
                willDestroy = true;
            }
        }

        if (character.state == Character.State.Fast)
        {
            bool canBeStunedDueSprint = IsListContainsElement(config.conditionToStun, StunConditionType.Sprint);
            bool canBeDestroyedDueSprint =
                IsListContainsElement(config.conditionsToDestroy, DestroyConditionType.Sprint);
            if (canBeStunedDueSprint)
            {
                willExplode = true;
            }
            if (canBeDestroyedDueSprint)
            {
                willDestroy = true;
            }
        }

        if (character.collisionMeshType == CollisionDetectionHandler.MeshType.Air)
        {
            bool canBeStunedDueJump = IsListContainsElement(config.conditionToStun, StunConditionType.Jump);
            bool canBeDestroyedDueJump =
                IsListContainsElement(config.conditionsToDestroy, DestroyConditionType.Jump);

            if (canBeStunedDueJump)
            {
                willExplode = true;
            }

            if (canBeDestroyedDueJump)
            {
                willDestroy = true;
            }
        }

        if (character.state == Character.State.Normal && !tacklingHandler.isTackle &&
            character.collisionMeshType == CollisionDetectionHandler.MeshType.Ground)
        {
            bool canBeStunedDueRun = IsListContainsElement(config.conditionToStun, StunConditionType.Run);
            bool canBeDestroyedDueRun = IsListContainsElement(config.conditionsToDestroy, DestroyConditionType.Run);
            if (canBeStunedDueRun)
            {
                willExplode = true;
            }
            if (canBeDestroyedDueRun)
            {
                willDestroy = true;
            }
        }

        if (willExplode)
        {
            // The push points from the crate to the character and is normalised, so a crate to the
            // left sends the character right, and any vertical offset is kept in the direction.
            character.ReceiveExplosion((character.transform.position - crateVector3).normalized, config.explosionForce);
        }
        return willDestroy;
    }

    /// <summary>
    /// A linear scan using Equals, so an empty list gives false.
    /// </summary>
    private bool IsListContainsElement<T>(List<T> conditionsToStunList, T stunCondition)
    {
        bool isListContainsElement = false;
        foreach (T stunConditionType in conditionsToStunList)
        {
            if (stunConditionType.Equals(stunCondition))
            {
                isListContainsElement = true;
                break;
            }
        }
        return isListContainsElement;
    }
}
