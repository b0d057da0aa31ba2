/*
 * A simulated character first classifies the surface under it each fixed step. It then builds its
 * velocity from two parts. movementVector carries gravity, base run speed and whatever the
 * handlers write into it. additionalMovementForce is cleared every step and collects the boost,
 * inertia, explosion and force-area pushes, which are passed by ref. Their sum times the step
 * length goes to CharacterController.Move, and SlopeHandler post-processes after it. Handlers are
 * fetched once in Awake and read this object's public fields. Characters that are not simulated
 * skip FixedUpdate and have their mana, life and AI components turned off in Start.
 */
using UnityEngine;

//The runner: each physics step it runs its handlers and moves the CharacterController.
//Only my own character and the special bot are simulated here; the others follow the network.
public class Character : MonoBehaviour
{
    public enum State
    {
        Idle,
        Normal,
        Fast
    }

    /// <summary>
    /// Only Idle versus non-Idle is checked here: Idle pins x speed to zero, and StartRunning
    /// switches to Normal.
    /// </summary>
    public State state = State.Idle;
    public bool isSpecialBot;
    /// <summary>
    /// Multiplies the run speed and the boost speed; with speed 8 and direction -1, x becomes -8.
    /// </summary>
    public float direction = 1;
    public Vector3 movementVector;
    /// <summary>
    /// Reset to zero at the start of every simulated step, so a push lasts one step unless a
    /// handler adds it again.
    /// </summary>
    public Vector3 additionalMovementForce;
    public CollisionDetectionHandler.MeshType collisionMeshType;
    public CharacterSoundView soundView;
    public AbilityHandler abilityHandler;

    private CharacterSettings config;
    private NetworkView view;
    private CharacterController characterController;
    private CollisionDetectionHandler collisionDetectionHandler;
    private GravityHandler gravityHandler;
    private FlipHandler flipHandler;
    private JumpHandler jumpHandler;
    private TacklingHandler tacklingHandler;
    private WallHandler wallHandler;
    private SlopeHandler slopeHandler;
    private SprintHandler sprintHandler;
    private InertiaHandler inertiaHandler;
    private ExplosionReceiver explosionReceiver;
    private ForceAreaHandler forceAreaHandler;
    private JumpPlatformHandler jumpPlatformHandler;
    private PlatformHandler platformHandler;
    private LifeHandler lifeHandler;
    private ImmortalityHandler immortalityHandler;
    private DistanceHandler distanceHandler;
    /// <summary>
    /// Time.time until which the start boost adds boostSpeed; while Time.time is past it, no boost
    /// applies.
    /// </summary>
    private float boostEndTime;

    private Animator _animator;
    public Animator animator
    {
        get
        {
            if (_animator == null)
            {
                // Fetched lazily from the first child of ModelView, so that hierarchy must exist
                // before the first use.
                _animator = transform.Find("ModelView").GetChild(0).GetComponent<Animator>();
            }
            return _animator;
        }
    }

    private PlayerInfo _info;
    public PlayerInfo info
    {
        get
        {
            if (_info == null)
            {
                _info = GetComponent<PlayerInfo>();
            }
            return _info;
        }
    }

    public bool isKnockedOut
    {
        get { return explosionReceiver.isKnokedOut; }
    }

    public bool isGrounded
    {
        get
        {
            // Ground, either slope, or ground touching a wall counts as standing; any other mesh
            // type means airborne.
            return collisionMeshType == CollisionDetectionHandler.MeshType.Ground
                || collisionMeshType == CollisionDetectionHandler.MeshType.SlopeLeft
                || collisionMeshType == CollisionDetectionHandler.MeshType.SlopeRight
                || collisionMeshType == CollisionDetectionHandler.MeshType.GroundAndWall;
        }
    }

    public int gravityDirection
    {
        // Gives +1 normally and -1 when gravity is inverted; FixedUpdate uses it to tell falling
        // from rising.
        get { return gravityHandler.isInversed ? -1 : 1; }
    }

    public int currentDistance
    {
        get { return isSpecialBot ? distanceHandler.GetSpecialBotDistance() : distanceHandler.GetCurrentPlayerDistance(); }
    }

    public int trackLenght
    {
        get { return distanceHandler.GetTrackLenght(); }
    }

    private bool isSimulated
    {
        // True for the local player's own view and for the special bot; only these run physics,
        // take explosions and keep their handlers enabled.
        get { return view.IsMine || isSpecialBot; }
    }

    private void Awake()
    {
        // The special bot reads its own settings block, and every other character shares
        // characterSettings.
        config = isSpecialBot ? Singleton<SettingsManager>.Instance.specialBotSettings : Singleton<SettingsManager>.Instance.characterSettings;
        view = GetComponent<NetworkView>();
        characterController = GetComponent<CharacterController>();
        soundView = GetComponent<CharacterSoundView>();
        abilityHandler = transform.Find("AbilityHandler").GetComponent<AbilityHandler>();
        collisionDetectionHandler = GetComponent<CollisionDetectionHandler>();
        gravityHandler = GetComponent<GravityHandler>();
        flipHandler = GetComponent<FlipHandler>();
        jumpHandler = GetComponent<JumpHandler>();
        tacklingHandler = GetComponent<TacklingHandler>();
        wallHandler = GetComponent<WallHandler>();
        slopeHandler = GetComponent<SlopeHandler>();
        sprintHandler = GetComponent<SprintHandler>();
        inertiaHandler = GetComponent<InertiaHandler>();
        explosionReceiver = GetComponent<ExplosionReceiver>();
        forceAreaHandler = GetComponent<ForceAreaHandler>();
        jumpPlatformHandler = GetComponent<JumpPlatformHandler>();
        platformHandler = GetComponent<PlatformHandler>();
        lifeHandler = GetComponent<LifeHandler>();
        immortalityHandler = GetComponent<ImmortalityHandler>();
        distanceHandler = GetComponent<DistanceHandler>();
    }

    private void Start()
    {
        //Handlers that act on their own (input, boosters, AI) belong to the simulated characters only.
        if (!isSimulated)
        {
            GetComponent<ManaHandler>().enabled = false;
            lifeHandler.enabled = false;
            GetComponent<CharacterAI>().enabled = false;
        }
    }

    private void FixedUpdate()
    {
        if (!isSimulated)
        {
            return;
        }

        // Computed before any handler runs, so every handler in this step sees the same surface.
        collisionMeshType = collisionDetectionHandler.GetMeshType(direction);
        // The landing sound plays only in the one step where the animator still says airborne but
        // the mesh now reads grounded, because the flag is updated right after.
        if (animator.GetBool("isInAir") && isGrounded)
        {
            soundView.PlayLanding();
        }
        animator.SetBool("isInAir", !isGrounded);

        gravityHandler.Proceed();
        // Downward speed is dropped on ground so it does not build up. With gravityDirection -1 a
        // positive y counts as falling: y = 3 gives 3 * -1 < 0 and is reset.
        if (isGrounded && movementVector.y * gravityDirection < 0)
        {
            movementVector.y = 0;
        }
        // Applied after the reset, so a grounded character starts each step with exactly one step
        // of gravity on y.
        movementVector.y -= gravityHandler.gravity * Time.fixedDeltaTime;
        additionalMovementForce = Vector3.zero;

        if (state == State.Idle)
        {
            movementVector.x = 0;
        }
        else
        {
            // While knocked out, x keeps whatever earlier steps or handlers left in it instead of
            // the run speed.
            if (!isKnockedOut)
            {
                movementVector.x = config.speed * direction;
            }

            // Order matters here. Flip, jump, tackle, wall and slope adjust movementVector first.
            // Boost, inertia, explosion and force area then add into additionalMovementForce, and
            // inertia sees the boost before the explosion and area pushes are added.
            flipHandler.Proceed();
            jumpHandler.HandleJump();
            tacklingHandler.Proceed(collisionMeshType);
            wallHandler.Proceed(collisionMeshType);
            slopeHandler.Proceed(collisionMeshType);
            sprintHandler.Proceed();
            if (Time.time < boostEndTime)
            {
                additionalMovementForce.x += config.boostSpeed * direction;
            }
            inertiaHandler.Proceed(ref additionalMovementForce, collisionMeshType);
            explosionReceiver.Proceed(ref additionalMovementForce);
            forceAreaHandler.Proceed(ref additionalMovementForce);
            jumpPlatformHandler.Proceed();
        }

        // These run even while Idle, so platforms, lives and immortality keep updating during the
        // countdown.
        platformHandler.Proceed();
        lifeHandler.Proceed();
        immortalityHandler.Proceed();

        // While the controller is disabled no move happens, but movementVector still gathers
        // gravity on y.
        if (characterController.enabled)
        {
            characterController.Move((movementVector + additionalMovementForce) * Time.fixedDeltaTime);
        }
        // Runs every step after the move, even when the move was skipped.
        slopeHandler.ProceedPostprocess(collisionDetectionHandler);
    }

    public void ReceiveExplosion(Vector3 direction, float explosionForce)
    {
        // Only a simulated copy reacts; each explosion it receives pushes the character and also
        // calls DecreaseLifeCount.
        if (!isSimulated)
        {
            return;
        }
        explosionReceiver.Receive(direction, explosionForce);
        lifeHandler.DecreaseLifeCount();
    }

    public void SwitchDirection()
    {
        flipHandler.SwitchDirection();
    }

    public void BoostCharacter()
    {
        // Restarts the window rather than extending it: at Time.time 12 with 2 seconds, the boost
        // ends at 14 even if an earlier boost was still running.
        boostEndTime = Time.time + config.boostTimeInSeconds;
    }

    public void StartRunning()
    {
        state = State.Normal;
        // Only the special bot's AI is activated here; other characters rely on input, and their
        // AI was disabled in Start when they are not simulated.
        if (isSpecialBot)
        {
            GetComponent<CharacterAI>().Activate();
        }
    }

    public void StopRunning()
    {
        state = State.Idle;
        movementVector.x = 0;
        soundView.StopRun();
    }
}
