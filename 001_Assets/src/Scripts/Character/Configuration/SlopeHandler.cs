/*
 * Adjusts a grounded character's horizontal motion on slopes and pins it to slopes it is walking
 * down. Proceed builds up currentSlopeSpeedMultiplier over successive calls while the mesh type
 * stays a slope, and adds it to movementVector.x. Any other mesh type, leaving the ground or a
 * zero direction clears it. ProceedPostprocess probes the surface ahead and snaps the character
 * onto a descending slope. It also triggers JumpHandler.HandleJump and the slide sound there, and
 * sets the animator's slope flags and PositionY from TacklingHandler.modelOffset.
 */
using UnityEngine;

public class SlopeHandler : CharacterComponentHandler
{
    /// <summary>
    /// Signed push kept between calls: it goes negative on SlopeLeft and positive on SlopeRight,
    /// and stays within plus or minus config.slopeSpeedAccelerationLimit.
    /// </summary>
    public float currentSlopeSpeedMultiplier;

    private float speed;

    private JumpHandler jumpHandler;

    private TacklingHandler tacklingHandler;

    void Start()
    {
        // Both are looked up once; tacklingHandler may be absent, and every use of it checks for
        // null.
        jumpHandler = GetComponent<JumpHandler>();
        tacklingHandler = GetComponent<TacklingHandler>();
    }

    public void Proceed(CollisionDetectionHandler.MeshType collisionMeshType)
    {
        if (character.isKnockedOut)
        {
            return;
        }

        // This runs before the switch, so on a slope a zero direction still ends the call with one
        // step of push, not zero.
        if (Mathf.Abs(character.direction) < 1)
        {
            currentSlopeSpeedMultiplier = 0;
        }

        float speed = this.config.speed;
        switch (collisionMeshType)
        {
            case CollisionDetectionHandler.MeshType.SlopeLeft:
                // The fixedDeltaTime factors cancel, so each call moves the multiplier by exactly
                // slopeSpeedAccelerationPerFrame. With 0.1 per step and a limit of 2, it reaches
                // -2 after 20 calls and stays there.
                currentSlopeSpeedMultiplier -= this.config.slopeSpeedAccelerationPerFrame * Time.fixedDeltaTime * 1.0f / Time.fixedDeltaTime;
                currentSlopeSpeedMultiplier = Mathf.Clamp(currentSlopeSpeedMultiplier, -this.config.slopeSpeedAccelerationLimit, this.config.slopeSpeedAccelerationLimit);
                // Here speed is the target x velocity at which the push stops. Facing right on a
                // left slope gives config.speed minus the limit; facing left gives config.speed
                // plus the limit.
                if (character.direction == 1)
                {
                    speed = this.config.speed - this.config.slopeSpeedAccelerationLimit;
                }
                else
                {
                    speed = this.config.speed + this.config.slopeSpeedAccelerationLimit;
                }
                
                break;

            case CollisionDetectionHandler.MeshType.SlopeRight:
                currentSlopeSpeedMultiplier += this.config.slopeSpeedAccelerationPerFrame * Time.fixedDeltaTime * 1.0f / Time.fixedDeltaTime;
                currentSlopeSpeedMultiplier = Mathf.Clamp(currentSlopeSpeedMultiplier, -this.config.slopeSpeedAccelerationLimit, this.config.slopeSpeedAccelerationLimit);
                if (character.direction == 1)
                {
                    speed = this.config.speed + this.config.slopeSpeedAccelerationLimit;
                }
                else
                {
                    speed = this.config.speed - this.config.slopeSpeedAccelerationLimit;
                }

                break;

            default:
                currentSlopeSpeedMultiplier = 0.0f;
                break;
        }

        if (!character.isGrounded)
        {
            currentSlopeSpeedMultiplier = 0;
        }
        // The push is skipped only when movementVector.x exactly equals the target speed; any
        // other value, above or below it, still gets the multiplier added.
        if (Mathf.Abs(currentSlopeSpeedMultiplier) > 0 && character.movementVector.x != speed)
        {
            character.movementVector.x += currentSlopeSpeedMultiplier;
        }
    }

    

    public void ProceedPostprocess(CollisionDetectionHandler environmentCollisionDetector)
    {
        CollisionDetectionHandler.MeshType collisionMeshType = environmentCollisionDetector.GetMeshType(character.direction);
        bool angle45Down;
        bool angle45;

        // Facing right on SlopeRight, or left on SlopeLeft, counts as downhill (angle45Down); the
        // opposite pairing counts as uphill (angle45).
        if (character.direction == 1)
        {
            angle45Down = collisionMeshType == CollisionDetectionHandler.MeshType.SlopeRight;
            angle45 = collisionMeshType == CollisionDetectionHandler.MeshType.SlopeLeft;
        }
        else
        {
            angle45Down = collisionMeshType == CollisionDetectionHandler.MeshType.SlopeLeft;
            angle45 = collisionMeshType == CollisionDetectionHandler.MeshType.SlopeRight;
        }

        float constOffset = 0.85f;
        if (angle45Down)
        {
            // The snap applies only while the character is not moving against gravity, so a
            // character rising off the slope is left alone.
            if (
                (character.gravityDirection == 1 && character.movementVector.y <= 0)
                ||
                (character.gravityDirection == -1 && character.movementVector.y >= 0)
                
                )
            {
                if (collisionMeshType == CollisionDetectionHandler.MeshType.SlopeRight
                    || collisionMeshType == CollisionDetectionHandler.MeshType.SlopeLeft)
                {
                    // Example: gravityDirection 1, position.y 3.0 and hit.point.y 2.0 give delta
                    // 0.15, which puts the character at 2.85, 0.85 above the hit. With
                    // gravityDirection -1 the target is 0.85 below the hit.
                    float delta = (transform.position.y - (environmentCollisionDetector.hit.point.y + constOffset *  character.gravityDirection));
                    transform.position -= new Vector3(0, delta, 0);
                    if (tacklingHandler != null)
                    {
                        character.animator.SetFloat("PositionY", tacklingHandler.modelOffset + 0.2f);
                    }
                }
            }

            // This runs on every downhill call, whether or not the snap applied.
            jumpHandler.HandleJump();
            character.soundView.PlaySliding();
        }
        else
        {
            if (tacklingHandler != null)
            {
                character.animator.SetFloat("PositionY", tacklingHandler.modelOffset);
            }
        }

        if (angle45)
        {
            character.soundView.PlayRun();
        }
        character.animator.SetBool("Angle45", angle45);
        character.animator.SetBool("Angle45Down", angle45Down);
    }
}
