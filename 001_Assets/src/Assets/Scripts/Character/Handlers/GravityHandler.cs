/*
 * Holds the character's gravity value. On the G key, Proceed flips its sign and drops it to 0,
 * then moves it back by at most 1 per call toward config.gravity with the new sign.
 */
using UnityEngine;

public class GravityHandler : CharacterComponentHandler
{

    public float gravity;
    public bool isInversed { get; private set; }

    protected override void Awake()
    {
        base.Awake();

        gravity = config.gravity;
    }

    public void Proceed()
    {
        if (Input.GetKeyDown(KeyCode.G))
        {
            isInversed = !isInversed;
            gravity = 0;
	        GameLogger.WriteLog("changeGravity");
        }

            gravity = Mathf.MoveTowards(gravity, config.gravity * (isInversed ? -1 : 1), 1);
        }
}
