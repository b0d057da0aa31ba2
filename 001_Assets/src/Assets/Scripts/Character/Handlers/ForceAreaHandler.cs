/*
 * Adds an external push from force areas to a character's movement. SetForce starts a push,
 * SetGravityState can suspend gravity, and Stop makes Proceed fade the push out. Proceed, called
 * each physics step, adds the current force to the movement accumulator. A knockout cancels the
 * push and restores gravity.
 */
using UnityEngine;

public class ForceAreaHandler : CharacterComponentHandler
{
    [SerializeField]
    private Vector2 currentForce = Vector2.zero;

    [SerializeField]
    private bool turnOffGravity;

    [SerializeField]
    private float fadeSpeed = 1f;

    [SerializeField]
    private bool isStoped;

    private WallHandler wallHandler;

    private void Start()
    {
        wallHandler = GetComponent<WallHandler>();
    }

    public void SetForce(Vector2 force)
    {
        currentForce = force;
        isStoped = false;

        if (character.isKnockedOut)
        {
            currentForce = Vector2.zero;
            turnOffGravity = false;
        }
    }

    public void Stop(float fadeSpeed)
    {
        isStoped = true;
        this.fadeSpeed = fadeSpeed;
    }

    public void SetGravityState(bool turnOff)
    {
        turnOffGravity = turnOff;
    }

    public void Proceed(ref Vector3 additionalMovementForce)
    {
        if (character.isKnockedOut)
        {
            SetGravityState(false);
            return;
        }

        // Gravity is suspended by zeroing vertical movement every step and resetting the wall
        // handler.
        if (turnOffGravity)
        {
            character.movementVector.y = 0;
            wallHandler.Reset();
        }

        // The time factors cancel, so the force drops by fadeSpeed per call, and touching the
        // ground ends it at once. The fade counts as finished when y reaches zero, which also
        // restores gravity.
        if (isStoped)
        {
            currentForce = Vector2.MoveTowards(currentForce, Vector2.zero,
                fadeSpeed * Time.fixedDeltaTime * 1/Time.fixedDeltaTime);
            if (character.isGrounded)
            {
                currentForce = Vector2.zero;
            }
            if (Mathf.Abs(currentForce.y) <= 0)
            {
                SetGravityState(false);
                isStoped = false;
            }
        }
        additionalMovementForce.x += currentForce.x;
        additionalMovementForce.y += currentForce.y;
    }
}
