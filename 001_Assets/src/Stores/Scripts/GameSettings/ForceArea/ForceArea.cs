/*
 * Pushes one player at a time while they stay inside this trigger. It builds up a clamped 2D force
 * and hands it to their ForceAreaHandler on each stay callback. The first Player-tagged collider
 * that has a handler becomes the target and starts the area's sound; other colliders are ignored
 * until that target leaves. FixedUpdate tracks the area's own movement, which scales the force
 * when isBasedOnVelocity is set. On exit, the handler is told to fade out and the built-up speed
 * is reset.
 */
using UnityEngine;

public class ForceArea : MonoBehaviour
{

    [SerializeField]
    private bool turnOffGravity;

    [SerializeField]
    private Vector2 force = Vector2.one;

    [SerializeField]
    private Vector2 limit = new Vector2(5, 5);

    [SerializeField]
    private float fadeSpeed = 1;

    private Vector2 currentSpeed;

    private ForceAreaHandler target;

    [Header("Based On Velocity Settings:")]
    public bool isBasedOnVelocity;

    public enum IgnoreVelocityType
    {
        None = 0,
        GreatherThanZero = 1,
        LessThanZero = 2,
    }
    public IgnoreVelocityType ignoreVelocity;

    Vector2 velocity;
    Vector3 previousPosition;

    void OnTriggerStay(Collider other)
    {
        if (target == null && other.tag == "Player" &&
            other.GetComponent<ForceAreaHandler>())
        {

            target = other.GetComponent<ForceAreaHandler>();
            transform.Find("Sound").GetComponent<SoundController>().Play(false);
        }

        if (target == null || other.GetComponent<ForceAreaHandler>() != target)
            return;

        // The fixedDeltaTime factors cancel, so each call adds force once: a force of (1,1)
        // reaches the (5,5) limit after five calls.
        currentSpeed += force * Time.fixedDeltaTime * 1f / Time.fixedDeltaTime;

        currentSpeed.x = Mathf.Clamp(currentSpeed.x, -limit.x, limit.x);
        currentSpeed.y = Mathf.Clamp(currentSpeed.y, -limit.y, limit.y);

        if(isBasedOnVelocity)
        {
            // Velocity is the area's own displacement, so if the area did not move, the normalized
            // vector is zero and so is the speed.
            Vector2 vNormalized = velocity.normalized;

            currentSpeed.x *= vNormalized.x;
            currentSpeed.y *= vNormalized.y;

            // GreatherThanZero keeps only negative components, and LessThanZero keeps only
            // positive ones.
            if (ignoreVelocity == IgnoreVelocityType.GreatherThanZero)
            {
                currentSpeed.x = Mathf.Min(currentSpeed.x, 0);
                currentSpeed.y = Mathf.Min(currentSpeed.y, 0);
            }
            if (ignoreVelocity == IgnoreVelocityType.LessThanZero)
            {
                currentSpeed.x = Mathf.Max(currentSpeed.x, 0);
                currentSpeed.y = Mathf.Max(currentSpeed.y, 0);
            }
        }



        target.SetForce(currentSpeed);
        target.SetGravityState(turnOffGravity);
    }

    void FixedUpdate()
    {
        velocity = transform.position - previousPosition;
        previousPosition = transform.position;
    }

    void OnTriggerExit(Collider other)
    {
        if (target == null)
            return;

        if (other.tag == "Player" &&
          other.GetComponent<ForceAreaHandler>() == target)
        {
            target.Stop(fadeSpeed);
            target = null;
            // Clearing the speed means the next target starts building force from zero.
            currentSpeed = Vector2.zero;
        }
    }
}
