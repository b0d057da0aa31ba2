/*
 * Builds up horizontal inertia from the controller's actual x velocity and adds it to the movement
 * accumulator each physics step. It is reset in Normal state, against walls and while knocked out,
 * so it carries over only in other states and situations.
 */
using UnityEngine;

public class InertiaHandler : CharacterComponentHandler
{
    public float currentInertia;
    
    public void Proceed(ref Vector3 additionalMovementForce, CollisionDetectionHandler.MeshType collisionMeshType)
    {
        if (character.state == Character.State.Normal)
        {
            currentInertia = 0;
        }

        if (collisionMeshType == CollisionDetectionHandler.MeshType.GroundAndWall)
        {
            currentInertia = 0;
        }

        if (collisionMeshType == CollisionDetectionHandler.MeshType.Wall)
        {
            currentInertia = 0;
        }

        if (character.isKnockedOut)
        {
            currentInertia = 0;
        }

        var velocity = characterController.velocity.x;

        // Velocity that opposes the stored inertia uses inertiaDecreaseSpeed, and otherwise
        // inertiaIncreaseSpeed applies. Example: velocity 5, a step of 0.02 and a rate of 2 add
        // 0.2, and the sum is clamped to ±inertiaLimit.
        var inertiaSpeedUp = false;
        if (velocity > 0 && currentInertia < 0)
        {
            inertiaSpeedUp = true;
        }
        if (velocity < 0 && currentInertia > 0)
        {
            inertiaSpeedUp = true;
        }
        currentInertia += velocity *Time.fixedDeltaTime*
            (inertiaSpeedUp ? config.inertiaDecreaseSpeed : config.inertiaIncreaseSpeed);
        currentInertia = Mathf.Clamp(currentInertia, -config.inertiaLimit, config.inertiaLimit);

        additionalMovementForce.x += currentInertia;

    }
}
