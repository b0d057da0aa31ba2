/*
 * Decides on each fixed step whether a character sprints, then applies the result. isSprint
 * reports a request: forced by allwaysSprint, never for other special bots, and otherwise a held
 * direction for longPressTime or the sprint input. Proceed drops the request on walls, and in the
 * air unless sprintInJump is set. It then weighs stamina to set Character.State, ramps speed,
 * drains stamina and adds force in the facing direction. It also drives the animator, sounds and
 * particles, and regenerates stamina when not sprinting.
 */
using UnityEngine;

public class SprintHandler : CharacterComponentHandler
{
    public float currStamina;

    public float speed;

    private float currentTime;

    private bool previousPressState;
    private float longPressTime = 0.2f;

    public bool allwaysSprint;

    private ParticleSystem sprintParticles;

    private bool isSprint()
    {
        // This is checked before the bot test, so CharacterAI can make a special bot sprint by
        // setting allwaysSprint.
        if(allwaysSprint)
        {
            return true;
        }
        // Bots and forced sprints return before the particle lookup below, so sprintParticles
        // stays null until some call gets past these checks.
        if (character.isSpecialBot)
        {
            // если это бот!
            return false;
        }

        // т.к. у нас пул префабов, то здесь мы можем получить ссылку на нужную нам префаб
        sprintParticles = transform.Find("SprintParticles").GetComponent<ParticleSystem>();

        // Counts hold time in fixed steps. With longPressTime 0.2 and fixedDeltaTime 0.02, holding
        // left or right for roughly ten calls turns the request on; letting go resets the count.
        if (InputController.current.isDirectionLeft || InputController.current.isDirectionRight)
        {
            currentTime += Time.fixedDeltaTime;
        }
        else
        {
            currentTime = 0;
        }
        return currentTime >= longPressTime || InputController.current.isSprint;
    }

    protected override void Awake()
    {
        base.Awake();
        longPressTime = config.longPressTime;
        currStamina = config.stamina;
    }

    public void Proceed()
    {
       
        if (character.isKnockedOut)
        {
            character.soundView.StopRun();
            return;
        }

        bool pressed = isSprint();
        bool sprint = true;
        if (!pressed)
        {
            sprint = false;
        }

        if (character.collisionMeshType == CollisionDetectionHandler.MeshType.Wall)
        {
            sprint = false;
        }

        if (character.collisionMeshType == CollisionDetectionHandler.MeshType.GroundAndWall)
        {
            sprint = false;
        }

        if (character.collisionMeshType == CollisionDetectionHandler.MeshType.None
            && !config.sprintInJump)
        {
            sprint = false;
        }

        if (sprint)
        {
            // previousPressState is not updated on this early return. While the button stays held
            // with stamina under minStaminaToStartSprint, every call lands here and only
            // regenerates, and the sprint starts once the minimum is reached. A sprint that is
            // already running is not stopped by this check.
            if(currStamina < config.minStaminaToStartSprint && previousPressState != pressed)
            {
                RestoreStamina();
                return;
            }
            character.state = Character.State.Fast;
        }
        else
        {
            RestoreStamina();
            character.state = Character.State.Normal;
        }

        if (currStamina < config.sprintStaminaCost * Time.fixedDeltaTime)
        {
            character.state = Character.State.Normal;
        }
        bool isSprintState = character.state == Character.State.Fast;
        bool isGround = character.collisionMeshType == CollisionDetectionHandler.MeshType.Ground;
        character.animator.SetBool("sprint", isSprintState && isGround);
        if (character.state == Character.State.Fast)
        {
            speed += config.sprintAcceleration;
            speed = Mathf.Clamp(speed, 0, config.sprintSpeedLimit);
        }
        else
        {
            speed = 0;
        }

        if(character.state == Character.State.Fast && currStamina > config.sprintStaminaCost * Time.fixedDeltaTime)
        {
            currStamina -= Time.fixedDeltaTime * config.sprintStaminaCost;
            if (character.collisionMeshType == CollisionDetectionHandler.MeshType.None)
            {
                character.soundView.PlayAirRun();
            }
            else
            {
                character.soundView.PlaySprint();
            }

        }
        
        if (speed > 0) {
            // Tops horizontal speed up to config.speed plus the ramped sprint speed. With speed 6,
            // ramp 2 and |x| 7, it adds 1 in the facing direction; if |x| is already above the
            // target, the value is negative and slows the character.
            float additionalSpeed = config.speed + speed - Mathf.Abs(character.movementVector.x);
            character.additionalMovementForce.x += additionalSpeed * character.direction;
        }

        if (!sprint) {
            character.soundView.StopRun();
        }

        if (sprintParticles && sprintParticles.gameObject.activeSelf != sprint) 
        {  
            sprintParticles.gameObject.SetActive(sprint);
        }

        



        previousPressState = pressed;
    }

    public void RestoreStaminaPercent(float restoreFromMaxValuePercent)
    {
        // Adds a fraction of maximum stamina: 0.25 with a maximum of 100 adds 25, capped at the
        // maximum.
        float value = config.stamina * restoreFromMaxValuePercent;
        if(currStamina + value >= config.stamina)
        {
            currStamina = config.stamina;
        }
        else
        {
            currStamina += value;
        }
    }

    private void RestoreStamina()
    {
        // There is no cap here, so stamina can end above config.stamina by less than one step's
        // regeneration.
        if (config.stamina > currStamina)
        {
            currStamina += config.restoreStaminaPerSecond * Time.fixedDeltaTime;
        }
    }

}
