/*
 * Turns the character left or right. Input (ignored for special bots), SwitchDirection or
 * SetDirection picks the target side. Proceed then eases character.direction toward -1 or 1 at
 * flipSpeed per second, mirrors the animator by scaling its x by direction, and rotates the
 * ability handler to 180° or 0° around y.
 */
using UnityEngine;

public class FlipHandler : CharacterComponentHandler
{
    private bool isInversedDirection;
    private float gravityDirection;
    private float scale;

    protected override void Awake()
    {
        base.Awake();
        // The base scale is captured once, and y and z are rebuilt from this x value as well, so
        // the animator ends up uniformly scaled.
        scale = character.animator.transform.localScale.x;
    }

    public void Proceed()
    {
        // While knocked out, input and easing are skipped, but the visuals are reapplied using the
        // current values.
        if (character.isKnockedOut)
        {
            character.animator.transform.localScale = new Vector3(scale * character.direction,
                scale,
                scale);
            character.abilityHandler.transform.rotation =
                Quaternion.Euler(0, 90 + 90 * (isInversedDirection ? 1 : -1), 0);
            return;
        }

        if (InputController.current.isDirectionRight && !character.isSpecialBot)
        {
            isInversedDirection = false;
        }
        else if (InputController.current.isDirectionLeft && !character.isSpecialBot)
        {
            isInversedDirection = true;
        }

        // During a flip the direction passes through 0, so the model briefly shrinks to zero
        // width.
        character.direction = Mathf.MoveTowards(character.direction, isInversedDirection ? -1 : 1,
            config.flipSpeed * Time.fixedDeltaTime);
        gravityDirection = Mathf.MoveTowards(gravityDirection, character.gravityDirection,
            config.flipSpeed * Time.fixedDeltaTime);

        character.animator.transform.localScale = new Vector3(scale * character.direction,
            scale,
            scale);

        character.abilityHandler.transform.rotation = Quaternion.Euler(0,
            90 + 90 * (isInversedDirection ? 1 : -1), 0);
    }

    public void SwitchDirection()
    {
        isInversedDirection = !isInversedDirection;
    }

    public void SetDirection(bool isInversedDirection)
    {
        this.isInversedDirection = isInversedDirection;
    }
}
