/*
 * Drives a bot character each frame once activated, either through Activate() or at Start when
 * characterSettings.isAI is set. Update lets the scene's AI_PathFinger advance, and recalculates
 * the checkpoint once per pathRecalculationAllowed grant while grounded. It also turns toward the
 * current path point, wall-jumps on a wall with no upward force, and fires the current ability at
 * Player-layer targets ahead. Path point events become jumps, tackles and sprint starts or stops,
 * with delayed ones run as coroutines. These actions go through handler methods and the
 * allwaysSprint flag rather than InputController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterAI : CharacterComponentHandler
{
    private AI_PathFinger pathfinder;

    private float nextFire; // Время следующего выстрела

    public bool pathRecalculationAllowed;

    private float firerate = 1f;

    public bool isActivated;

    void Start()
    {
        this.pathfinder = FindObjectOfType<AI_PathFinger>();
        this.firerate = Singleton<SettingsManager>.Instance.AISettings.fireRate;
        if(Singleton<SettingsManager>.Instance.characterSettings.isAI)
        {
            Activate();
        }
    }

    public void Activate()
    {
        this.isActivated = true;
    }

    void Update()
    {
        if (!isActivated) return;

        this.pathfinder.Proceed(this);
        if (this.pathRecalculationAllowed && !this.character.isKnockedOut && this.character.collisionMeshType == CollisionDetectionHandler.MeshType.Ground)
        {
            this.pathfinder.RecalculateCheckPoint(this);
            // The grant is used up here; nothing in this class sets it back to true.
            this.pathRecalculationAllowed = false;
        }
        // для смены направления
        if (character.collisionMeshType == CollisionDetectionHandler.MeshType.Ground)
        {
            var pathPointTransform = this.pathfinder.currentPathPoint.transform;
            // Inside one unit of horizontal distance the direction is left as it is. SetDirection
            // receives whether the point lies to the left.
            if (Mathf.Abs(pathPointTransform.position.x - this.transform.position.x) > 1)
            {
                GetComponent<FlipHandler>().SetDirection(pathPointTransform.position.x - this.transform.position.x < 0);
            }
        }
        
        // можно ли отсюда запрыгнуть
        if(character.collisionMeshType == CollisionDetectionHandler.MeshType.Wall 
            && character.additionalMovementForce.y <= 0)
        {
            GetComponent<JumpHandler>().DoWallJump(true);
        }

        // Зона атаки бота
        RaycastHit hit;
        // nextFire starts at 0, so the first shot can go at once. Example: fireRate 1.5 and a shot
        // at time 10 allow the next shot at 11.5. The ray reaches 25 units in the facing
        // direction.
        if(character.abilityHandler.usersAbilityCount > 0 && nextFire <= Time.time 
            && Physics.Raycast(transform.position, Vector3.right * character.direction, out hit, 25, 1 << LayerMask.NameToLayer("Player")))
        {
            character.abilityHandler.TryUseCurrentAbility();
            nextFire = Time.time + this.firerate;
            Debug.DrawLine(transform.position, hit.point);
        }

    }

    public void HandlePathPointEvent(PathPointContoller.ActionType actionType, float direction)
    {
        
        // Any non-positive direction, including 0, becomes -1.
        if (direction > 0)
        {
            direction = 1;
        } else
        {
            direction = -1;
        }

        switch (actionType)
        {
            case PathPointContoller.ActionType.Jump:
                float minJumpDelay = Singleton<SettingsManager>.Instance.AISettings.minJumpDelay;
                float maxJumpDelay = Singleton<SettingsManager>.Instance.AISettings.maxJumpDelay;
                StartCoroutine(JumpWithDelay(Random.Range(minJumpDelay, maxJumpDelay), direction));
                break;

            case PathPointContoller.ActionType.Tackle:
                GetComponent<TacklingHandler>().Tackle();
                break;

            case PathPointContoller.ActionType.StartSprint:
                // Random.Range with ints excludes the upper bound, giving 0 to 99, so a
                // sprintProbability of 30 starts a sprint in 30 of 100 cases on average.
                if (Random.Range(0, 100) < Singleton<SettingsManager>.Instance.AISettings.sprintProbability)
                {
                    float minSprintDelay = Singleton<SettingsManager>.Instance.AISettings.minSprintDelay;
                    float maxSprintDelay = Singleton<SettingsManager>.Instance.AISettings.maxSprintDelay;
                    StartCoroutine(SprintWithDelay(Random.Range(minSprintDelay, maxSprintDelay), direction));
                }
                break;
            case PathPointContoller.ActionType.EndSprint:
                GetComponent<SprintHandler>().allwaysSprint = false;
                break;

        }
    }

    IEnumerator JumpWithDelay(float delay, float direction)
    {
        // Waits frame by frame, for as long as it takes, until the bot faces the event's
        // direction; then it waits the random delay and jumps.
        while(character.direction != direction)
        {
            yield return null;
        }
        if(delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        GetComponent<JumpHandler>().Jump();
    }

    IEnumerator SprintWithDelay(float delay, float direction)
    {
        while (character.direction != direction)
        {
            yield return null;
        }
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        GetComponent<SprintHandler>().allwaysSprint = true;
    }
}
