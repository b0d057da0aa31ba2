/*
 * Handles single, double and wall jumps by writing vertical speed into character.movementVector.
 * HandleJump runs the ground, first and second jump state machine on player input or on a command
 * queued by Jump, with a 0.25 s cooldown. DoWallJump launches off a wall using the base speed and
 * the jump force. Vertical force is signed by the gravity direction, so jumps follow inverted
 * gravity. The handler depends on GravityHandler and TacklingHandler, which are found in Start.
 */
using UnityEngine;

public class JumpHandler : CharacterComponentHandler {

    public enum JumpStateEnum
    {
        OnTheGround=0,
        FirstJump=1,
        SecondJump=2   
    }

    private GravityHandler gravityHandler;
    private TacklingHandler tacklingHandler;

    public JumpStateEnum currentJumpState;
    [SerializeField]
    private bool isJumpCommandReceived;

    private float nexJumpTime;
    private float delayBetweenJumps = 0.25f;

    private void Start()
    {
        gravityHandler = GetComponent<GravityHandler>();
        tacklingHandler = GetComponent<TacklingHandler>();
        // Jumps are blocked for the first 0.25 s after Start.
        nexJumpTime = Time.time + delayBetweenJumps;
    }

    public void HandleJump()
    {
        if (character.isKnockedOut)
        {
            return;
        }
        // && binds first, so live input counts only for non-bots, while a queued command works for
        // any character. The command stays set until a first or second jump uses it.
        if (InputController.current.isJump && !character.isSpecialBot || isJumpCommandReceived)
        {
            if (nexJumpTime < Time.time)
            {
                var gravityValue = gravityHandler.isInversed ? -1 : 1;
                // The animator's isInAir flag, not the stored state, decides whether the character
                // is back on the ground.
                if (!character.animator.GetBool("isInAir"))
                {
                    currentJumpState = JumpStateEnum.OnTheGround;
                }
                switch (currentJumpState)
                {
                    case JumpStateEnum.OnTheGround:
                    {
                        character.movementVector.y = config.jumpForce * gravityValue;
                        currentJumpState = JumpStateEnum.FirstJump;
                        character.soundView.PlayJump();
                        isJumpCommandReceived = false;
                        break;
                    }

                    case JumpStateEnum.FirstJump:
                    {
                        character.movementVector.y = config.secondJumpForce * gravityValue;
                        currentJumpState = JumpStateEnum.SecondJump;
                        character.soundView.PlayDoubleJump();
                        isJumpCommandReceived = false;
                        break;
                    }

                    // A third press in the air is ignored. If the character is grounded here, the
                    // switch sets no speed, but the tackle override and the Jump trigger below
                    // still run.
                    case JumpStateEnum.SecondJump:
                    {
                        if (!character.isGrounded)
                        {
                            return;
                        }
                        break;
                    }
                }
                // A tackle replaces whichever jump speed was just set with tackleJumpForce.
                if (tacklingHandler.isTackle)
                {
                    character.movementVector.y = config.tackleJumpForce * gravityValue;
                }

                character.animator.SetTrigger("Jump");
                nexJumpTime = Time.time + delayBetweenJumps;
            }
        }
    }

    public void DoWallJump(bool inverseDirection)
    {
        // The old direction is saved because direction is then set to its negation at once, so the
        // horizontal speed below already uses the new side.
        var currentDirection = character.direction;
        if (inverseDirection)
        {
            character.SwitchDirection();
            character.direction = currentDirection*-1;
        }

        character.soundView.PlayWallRichochet();

        character.movementVector.x = config.speed * character.direction;
        character.movementVector.y = config.jumpForce * character.gravityDirection;

        character.animator.SetTrigger("Jump");

    }

    public void Jump()
    {
        isJumpCommandReceived = true;
    }
}
