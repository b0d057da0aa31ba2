/*
 * Bends missile flight into an arc: vertical speed starts at zero and drops by gravity each fixed
 * step.
 */
using UnityEngine;

public class Bomb : Missile
{
    [SerializeField]
    private float gravity = 9.81f;
    private float verticalSpeed;

    protected override void Move()
    {
        verticalSpeed -= gravity * Time.fixedDeltaTime;
        transform.position += (transform.right * speed + Vector3.up * verticalSpeed) * Time.fixedDeltaTime;
    }
}
