/*
 * Handles wall contact on each fixed step. On a Wall, the character is held still for a grab
 * budget, then slides with growing speed; jump input wall-jumps and refills the budget, and tackle
 * input drains it faster. On GroundAndWall, a grounded character is launched with jumpForce. In
 * the air, a short ray behind the character allows a wall jump. Any other type clears the wall
 * animation and refills the budget. prevMeshType catches the first Wall step for the landing
 * sound.
 */
using UnityEngine;

public class WallHandler : CharacterComponentHandler
{
    float currentSlidingDownForce;

    JumpHandler jumpHandler;

    CollisionDetectionHandler.MeshType prevMeshType;

    void Start()
    {
        jumpHandler = GetComponent<JumpHandler>();
    }

    public void Proceed(CollisionDetectionHandler.MeshType collisionMeshType)
    {
        // The fixedDeltaTime factors cancel, leaving config.slidingDownAccelerationPerFrame per
        // step.
        float velocity = this.config.slidingDownAccelerationPerFrame * Time.fixedDeltaTime * 1.0f / Time.fixedDeltaTime;
        
        switch (collisionMeshType)
        {   
            case CollisionDetectionHandler.MeshType.Wall:
                if (character.isKnockedOut)
                {
                    character.animator.SetBool("Wall", false);
                    currentSlidingDownForce = velocity * this.config.grabbingTheWallTime * (1.0f / Time.fixedDeltaTime);
                    break;
                }

                if (prevMeshType != collisionMeshType)
                {
                    character.soundView.PlayWallLanding();
                }

                if ((character.gravityDirection == 1 && character.movementVector.y <= 0) 
                    || 
                    (character.gravityDirection == -1 && character.movementVector.y >= 0)
                    )
                {
                    character.movementVector.y = 0;
                    // Example: rate 0.5, grabbingTheWallTime 0.5 and fixedDeltaTime 0.02 give a
                    // budget of 12.5. The character is held at y 0 for 25 steps, then
                    // movementVector.y follows the negative budget, growing by 0.5 per step along
                    // gravity.
                    currentSlidingDownForce -= velocity;
                    if (currentSlidingDownForce <= 0)
                    {
                        character.movementVector.y = currentSlidingDownForce * character.gravityDirection;
                    }
                }
                else
                {
                    // While rising against gravity, gravity is applied here instead of holding the
                    // character.
                    character.movementVector.y -= this.config.gravity * character.gravityDirection * Time.fixedDeltaTime;
                }
                if(InputController.current.isJump && character.isSpecialBot == false)                
                {
                    jumpHandler.DoWallJump(true);
                    currentSlidingDownForce = velocity * this.config.grabbingTheWallTime * (1.0f / Time.fixedDeltaTime);
                }



                if (InputController.current.isTackle && character.isSpecialBot == false)
                {
                    // This is not scaled by time, so each tackle step subtracts the full
                    // configured amount.
                    currentSlidingDownForce -= config.tackleSlidingDownAccelerationPerFrame;
                }

                
                character.animator.SetBool("Wall", true);
                break;

            case CollisionDetectionHandler.MeshType.GroundAndWall:

                if (character.isKnockedOut)
                {
                    character.animator.SetBool("Wall", false);
                    currentSlidingDownForce = velocity * this.config.grabbingTheWallTime * (1.0f / Time.fixedDeltaTime);
                    break;
                }

                if(character.isGrounded)
                {
                    character.movementVector.y = this.config.jumpForce * character.gravityDirection;
                    currentSlidingDownForce = velocity * this.config.grabbingTheWallTime * (1.0f / Time.fixedDeltaTime);
                    character.animator.SetBool("Wall", true);
                    character.animator.SetTrigger("Jump");
                } else
                {
                    character.animator.SetBool("Wall", true);
                }
                
                break;

            // This case leaves the budget untouched, so a character passing through the air
            // between walls keeps whatever remains of it.
            case CollisionDetectionHandler.MeshType.None:
                LayerMask mask = (1 <<  LayerMask.NameToLayer("Default") 
                                 | 1 << LayerMask.NameToLayer("Raycast:IgnoreGround"));

                RaycastHit hit;
                // The ray points opposite the facing direction, is one unit long, and tests the
                // Default and Raycast:IgnoreGround layers.
                if (
                    Physics.Raycast(character.transform.position, Vector3.left * character.direction, out hit, 1, mask)
                    && InputController.current.isJump
                    && character.isSpecialBot == false
                    )
                {
                    jumpHandler.DoWallJump(false);
                }
                break;

            default:
                character.animator.SetBool("Wall", false);
                currentSlidingDownForce = velocity * this.config.grabbingTheWallTime * (1.0f / Time.fixedDeltaTime);
                break;
        }

        prevMeshType = collisionMeshType;
    }

    public void Reset()
    {
        // With a zero budget, the next Wall step goes straight to sliding, unless a step of
        // another type refills the budget first.
        currentSlidingDownForce = 0;
    }

}
