/*
 * Applies knockback and knockout to a character. Receive starts both with an impulse, and Proceed,
 * called each physics step with the movement accumulator, feeds the fading impulse into movement
 * and runs the knockout timer. The two methods share currentknockOutTime, and the timer advances
 * only once the character is no longer on the Air mesh.
 */
using UnityEngine;

public class ExplosionReceiver : CharacterComponentHandler
{
    private Vector3 explosionForceVector;
    public bool isKnokedOut;

    /// <summary>
    /// While the character is airborne, the timer is held at zero. After landing it counts up and
    /// horizontal movement is zeroed; the animation ends after knockedOutTimeInSeconds, but
    /// movement stays blocked until delayBeforeRun more has passed. Example: with 1 s and 0.5 s,
    /// the character can run again 1.5 s after landing.
    /// </summary>
    public void Proceed(ref Vector3 additionalMovementForce)
    {
        if (isKnokedOut)
        {
            if (character.collisionMeshType != CollisionDetectionHandler.MeshType.Air)
            {
                if (config.knockedOutTimeInSeconds + config.delayBeforeRun >= currentknockOutTime)
                {
                    currentknockOutTime += Time.fixedDeltaTime;
                    character.movementVector.x = 0f;
                    character.animator.SetBool("isKnokedOut", true);
                    if (config.knockedOutTimeInSeconds < currentknockOutTime)
                    {
                        character.animator.SetBool("isKnokedOut", false);
                    }
                }
                else
                {
                    isKnokedOut = false;
                    character.animator.SetBool("isKnokedOut", false);
                }
            }
            else
            {
                character.animator.SetBool("isKnokedOut", true);
                currentknockOutTime = 0;
            }
        }
        else
        {
            character.animator.SetBool("isKnokedOut", false);
        }

        // The fixedDeltaTime factors cancel, so the impulse shrinks by explosionFadeSpeed on every
        // call.
        explosionForceVector = Vector3.MoveTowards(explosionForceVector, Vector3.zero,
            config.explosionFadeSpeed * Time.fixedDeltaTime*1/Time.fixedDeltaTime);

        // The impulse lasts only while the character is airborne, and any ground or wall contact
        // drops it.
        if (character.collisionMeshType != CollisionDetectionHandler.MeshType.Air)
        {
            explosionForceVector = Vector3.zero;
        }

        additionalMovementForce = additionalMovementForce + explosionForceVector;
    }

    public void Receive(Vector3 direction, float explosionForce = 10f)
    {
        explosionForceVector = Vector3.zero;

        characterController.Move(Vector3.up*Time.fixedDeltaTime);

        character.movementVector = Vector3.zero;

        // The impulse is the direction with 2 added to y, scaled by the force, so direction
        // (1,0,0) with force 10 gives (10,20,0).
        explosionForceVector = direction;
        explosionForceVector.y += 2;
        explosionForceVector *= explosionForce;

        currentknockOutTime = 0;
        isKnokedOut = true;

        character.soundView.PlayDamage();
        character.animator.SetBool("isKnokedOut", true);
        character.animator.ResetTrigger("Jump");

        // Lets the AI recalculate its path after being knocked away.
        GetComponent<CharacterAI>().pathRecalculationAllowed = true;
    }
}
