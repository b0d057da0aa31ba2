/*
 * Moving platform that either slides along one local axis or cycles through the world positions of
 * its children, reversing or advancing when a trigger is hit. It moves only after OnGameStart, or
 * from Start when the room settings mark it always active. It can also knock back the local player
 * on contact.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FloatingPlatform : Obstacle
{
    [SerializeField] private float speed;
    [SerializeField] private FloatingType floatingType;
    [SerializeField] private FloatingDirection directionType;
    [SerializeField] private float minDistanceToSwitchPoints;
    /// <summary>
    /// Sets the minimum number of seconds between direction changes, so a burst of trigger contacts
    /// counts once.
    /// </summary>
    [Range(.1f, 1f)] [SerializeField] private float changeWayTimeout = .1f;
    [SerializeField] private bool StunOnCharacterCollision;
    [SerializeField] private bool ignoreCollisions;
    public float crushingTimeout = 7f;

    private float movementVectorMultiplier = 1;
    private List<Vector3> pointsList = new List<Vector3>();
    private Vector3 targetPosition;
    private bool isActive;
    private int currentPointId;
    private float nextChangeTime;

    protected override void Start()
    {
        if (Singleton<SettingsManager>.Instance.roomSettings.isAllwaysActive)
        {
            OnGameStart();
        }

        switch (floatingType)
        {
            case FloatingType.Directional:
                // Left and Down move along the negative axis; Up and Right move along the positive
                // axis.
                if (directionType == FloatingDirection.Left || directionType == FloatingDirection.Down)
                {
                    movementVectorMultiplier = -1;
                }
                else
                {
                    movementVectorMultiplier = 1;
                }
                break;
            case FloatingType.PointBase:
                // Child positions are copied once as world points, so later movement of the
                // platform does not shift the route.
                foreach (Transform point in transform)
                {
                    pointsList.Add(point.position);
                }

                break;
        }
    }

    private void FixedUpdate()
    {
        MovePlatform();
    }

    private void ChangeWay()
    {
        // For example, a change at 3.0 s with the default 0.1 s timeout sets nextChangeTime to
        // 3.1, so a trigger at 3.05 s is ignored.
        if (Time.time >= nextChangeTime)
        {
            switch (floatingType)
            {
                case FloatingType.Directional:
                    movementVectorMultiplier *= -1;
                    break;
                case FloatingType.PointBase:
                    SwitchPoints();
                    break;
            }

            nextChangeTime = Time.time + changeWayTimeout;
        }
    }

    private void SwitchPoints()
    {
        currentPointId++;
        // Wraps back to the first point; with three points, index 2 advances to 0.
        if (pointsList.Count <= currentPointId)
        {
            currentPointId = 0;
        }
    }

    private void MovePlatform()
    {
        if (!isActive)
        {
            return;
        }
        
        switch (floatingType)
        {
            case FloatingType.Directional:
                MoveByAxis();
                break;
            case FloatingType.PointBase:
                MoveToNextPoint();
                break;
        }
    }

    private void MoveByAxis()
    {
        // The target lies speed units ahead in local space, but each step covers only
        // fixedDeltaTime * speed. The platform therefore moves at speed units/s until ChangeWay
        // flips the sign. For example, speed 2 with a 0.02 s step gives 0.04 units per step.
        targetPosition = transform.localPosition;
        switch (directionType)
        {
            case FloatingDirection.Up:
            case FloatingDirection.Down:
                targetPosition.y += speed * movementVectorMultiplier;
                break;
            case FloatingDirection.Left:
            case FloatingDirection.Right:
                targetPosition.x += speed * movementVectorMultiplier;
                break;
        }

        transform.localPosition =
            Vector3.MoveTowards(transform.localPosition, targetPosition, Time.fixedDeltaTime * speed);
    }

    void OnDestroy()
    {
        // Unregisters the platform from ObstacleHandler through Obstacle.Destroy when Unity
        // destroys the object.
        Destroy();
    }

    private void MoveToNextPoint()
    {
        bool isPointReached = Math.Abs((transform.position - pointsList[currentPointId]).magnitude) < minDistanceToSwitchPoints;
        // Within minDistanceToSwitchPoints the index advances, and this same step already moves
        // toward the new point.
        if (isPointReached)
        {
            SwitchPoints();
        }
        
        transform.position = Vector3.MoveTowards(transform.position, pointsList[currentPointId],
            Time.fixedDeltaTime * speed);
    }

    public override void OnGameStart()
    { 
        isActive = true;
    }

    public override void OnGameStop()
    {
        isActive = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            TryToStunPlayer(other.gameObject);
        }

        // Any trigger, including a player, reverses or advances the platform unless
        // ignoreCollisions is set.
        if (!ignoreCollisions)
        {
            ChangeWay();
        }
    }

    private void TryToStunPlayer(GameObject player)
    {
        // Only the client that owns the player applies the stun. The knockback points from the
        // player toward the platform, with force 1.
        if (player.GetComponent<NetworkView>().IsMine && StunOnCharacterCollision)
        {
            Vector3 knockBackVector = (transform.position - player.transform.position).normalized;
            player.GetComponent<Character>().ReceiveExplosion(knockBackVector, 1.0f);
            if (player.GetComponent<Character>() != null)
            {
                handler.onCharacterHit.Invoke(ObstacleTypeEnum.FloatingPlatform);
            }
        }
    }

    private enum FloatingType
    {
        Directional,
        PointBase
    }

    private enum FloatingDirection
    {
        Up,
        Down,
        Left,
        Right
    }
}
