/*
 * Fires bullets in one fixed direction every rechargeTime while the game runs, and keeps them by
 * id. A hit reported over the network then destroys the matching bullet at the reported position.
 * ObstacleHandler initializes the gun and toggles firing, and each Bullet reads obstacleHandler
 * and ListenerId back from it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GunObstacle : Obstacle
{
    [SerializeField] private MovementVector movementVector;
    [SerializeField] private int chargesPerShot;
    [SerializeField] private float rechargeTime;
    [SerializeField] private Bullet bulletPrefab;
    [SerializeField] private Animation animation;

    private int nextBulletId;
    private int maxListenerId;
    private Vector3 bulletMovementVector;
    private Quaternion eulerBulletRotation;
    private float nextTime;
    private bool isActive;
    private Dictionary<int, Bullet> bullets = new Dictionary<int, Bullet>();

    public Vector3 spawnOffset;
    public ObstacleHandler obstacleHandler;
    
    protected override void Start()
    {
        // Maps the configured direction to the bullet's travel vector and spawn rotation.
        switch (movementVector)
        {
            case MovementVector.Up:
                bulletMovementVector = Vector3.up;
                eulerBulletRotation = Quaternion.Euler(0, 0, -90);
                break;
            case MovementVector.Down:
                bulletMovementVector = Vector3.down;
                eulerBulletRotation = Quaternion.Euler(0, 0, 90);
                break;
            case MovementVector.Left:
                bulletMovementVector = Vector3.left;
                eulerBulletRotation = Quaternion.Euler(0, 0, 0);
                break;
            case MovementVector.Right:
                bulletMovementVector = Vector3.right;
                eulerBulletRotation = Quaternion.Euler(0, 180, 0);
                break;
        }
    }

    public override void Initialize(ObstacleHandler handler, byte id)
    {
        base.Initialize(handler, id);
        // Kept public so that Bullet can raise onCharacterHit through its gun.
        obstacleHandler = handler;
    }

    public override void RecieveInteractionEvent(Dictionary<byte, object> data)
    {
        base.RecieveInteractionEvent(data);
        
        // Expects the list at this gun's key to hold the bullet id as a boxed int, followed by x
        // and y values convertible to float.
        var responseObjects = data[ListenerId] as List<object>;
        if (responseObjects == null)
        {
            return;
        }

        if (responseObjects.Count < 1)
        {
            return;
        }

        int bulletId = (int) responseObjects[0];
        float destroyPositionX = Convert.ToSingle(responseObjects[1]);
        float destroyPositionY = Convert.ToSingle(responseObjects[2]);
        Vector3 destroyPosition = new Vector3(destroyPositionX, destroyPositionY, 0);

        if (!bullets.ContainsKey(bulletId))
        {
            return;
        }

        // Bullets destroyed locally stay in the dictionary and compare equal to null under Unity's
        // overloaded ==, so their entries are simply removed.
        if (bullets[bulletId] != null)
        {
            bullets[bulletId].Destroy(destroyPosition);
        }
        
        bullets.Remove(bulletId);
    }

    private void FixedUpdate()
    {
        if (isActive && (Time.time >= nextTime))
        {
            FireBullet();
            nextTime = Time.time + rechargeTime;
        }
    }

    public override void OnGameStart()
    {
        isActive = true;
        // The first shot comes one rechargeTime after start. For example, starting at 10 s with a
        // 2 s recharge fires at the first physics steps at or after 12, 14 and 16 s.
        nextTime = Time.time + rechargeTime;
    }

    public override void OnGameStop()
    {
        isActive = false;
    }


    private void FireBullet()
    {
        int bulletId = nextBulletId;
        // Spawns one unit ahead along the travel direction plus spawnOffset, parented to the gun.
        // Ids count up from 0 within this gun, and Init passes explosionForce 0, replacing the
        // bullet's serialized value.
        Bullet bullet = Instantiate(bulletPrefab, transform.position + bulletMovementVector + spawnOffset,
            eulerBulletRotation);
        bullet.transform.SetParent(transform);
        bullet.Init(bulletMovementVector, bulletId, 0, this);
        bullets.Add(bulletId, bullet);

        nextBulletId++;

        if (animation != null)
        {
            animation.Play("Loc_Cannon_Boom_1");
        }
    }

    private enum MovementVector
    {
        Up,
        Down,
        Left,
        Right,
    }
}
