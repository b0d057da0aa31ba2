/*
 * Fires a hook in a fixed horizontal direction, grows its trail each physics step and raycasts as
 * far as the trail reaches. On a hit it pulls the launcher's grandparent object toward the hit
 * point until it arrives, then sends a stop. Only the owning instance moves and raycasts; other
 * peers get the trail end point and rotation through ReceiveData and redraw the line. The hook
 * ends on arrival, past shootDistance, at the settings timer or when timeToLive runs out, and each
 * of these paths calls Destroy, which removes it from its launcher.
 */
using Client;
using System;
using System.Collections.Generic;
using UnityEngine;
using NetworkBase;

public class AbilityHook : AbilityBehaviour
{
    /// <summary>
    /// End of the drawn line in the trail's local space; its x length also sets the raycast length.
    /// </summary>
    private Vector3 trailEndPoint;
    private Vector3 hitPosition;
    /// <summary>
    /// Absolute Time.time at which the hook expires, set in ApplySettings from the configured
    /// timer.
    /// </summary>
    private float destinationTime;
    /// <summary>
    /// Read once in Awake from the spawn rotation's local right axis; FixedUpdate re-aims the hook
    /// along it every step.
    /// </summary>
    private Vector3 direction;
    private LineRenderer trail;
    private bool targetIsCaptured;
    private bool isPropertyOfSpecialBot;
    private Transform initiatorTransform;

    public float hookSpeed = 15;
    public float movementSpeed = 40;
    public float shootDistance = 15;
    public float stopDistance = 0.25f;
    /// <summary>
    /// Counts down by fixed steps in FixedUpdate; ApplySettings leaves it unchanged.
    /// </summary>
    public float timeToLive = 5;
    private float offset = 0.2f;

    protected void Awake()
    {
        // Awake runs before Start reparents the object, so this reads the world rotation given at
        // instantiation.
        direction = transform.rotation * Vector3.right;
    }

    protected virtual void Start()
    {
        trail = transform.GetChild(0).GetComponent<LineRenderer>();
        transform.parent = behaviour.GetCurrent().transform;
        transform.localPosition = Vector3.right * offset;
        ApplySettings();
        CheckIsSpecialBot();
        // The object that gets pulled, read after the reparenting above.
        initiatorTransform = behaviour.GetCurrent().transform.parent.parent;
    }

    protected override void ApplySettings()
    {
        HookConfig settings = Singleton<SettingsManager>.Instance.abilitySettings.hook;
        hookSpeed = settings.hookSpeed;
        movementSpeed = settings.movementSpeed;
        shootDistance = settings.shootDistance;
        stopDistance = settings.stopDistance;
        destinationTime = settings.timer + Time.time;
    }

    protected virtual void FixedUpdate()
    {
        // Non-owners only show what ReceiveData delivers.
        if (!isMine) return;

        timeToLive -= Time.fixedDeltaTime;
        // Destroy takes effect at the end of the frame, so the rest of this step still runs.
        if (timeToLive <= 0)
            Destroy();

        HandleTargeting();
        HandleMovement();

        if (Time.time >= destinationTime)
            OnTimeExpired();

        // LookRotation points local +z along direction, and the -90 degree turn about y then
        // points local +x along it, the same axis Awake reads.
        transform.rotation = Quaternion.LookRotation(direction) * Quaternion.Euler(0, -90, 0);
    }

    private void CheckIsSpecialBot()
    {
        if (transform.parent.parent.GetComponent<AbilityHandler>() != null)
        {
            isPropertyOfSpecialBot = transform.parent.parent.GetComponent<AbilityHandler>().isSpecialBot;
        }
    }

    private void HandleMovement()
    {
        if (!targetIsCaptured)
            return;

        // Stops short of the hit by stopDistance along the hook-to-hit line; e.g. hook at (0,0,0),
        // hit at (10,0,0) and stopDistance 0.25 give (9.75,0,0).
        Vector3 destination = hitPosition - ((hitPosition - transform.position).normalized * stopDistance);
        // Moves at most movementSpeed times the step per call; 40 with a 0.02 s step is 0.8 units.
        initiatorTransform.position = Vector3.MoveTowards(initiatorTransform.position, destination, movementSpeed * Time.fixedDeltaTime);

        Vector3 endPoint = hitPosition - transform.position;
        endPoint.y = 0;

        // Flips the vector when the hook's y angle is positive, so the line still points at the
        // hit in its local space.
        endPoint *= transform.rotation.eulerAngles.y > 0 ? -1 : 1;
        trail.SetPosition(1, endPoint);

        // MoveTowards returns the target exactly once it is within reach, so exact equality ends
        // the pull.
        if (initiatorTransform.position == destination)
        {
            NetworkingBase.Instance.SendAbilityStop(abilityType, (byte)ListenerID, new Dictionary<byte, object>() { { (byte)ParameterCode.UserID, -1 } });
            Destroy();
        }
    }

    private void HandleTargeting()
    {
        if (targetIsCaptured)
            return;

        // Scaling by direction.x makes x grow positively for both (1,0,0) and (-1,0,0); hookSpeed
        // 15 with a 0.02 s step adds 0.3.
        trailEndPoint += direction * hookSpeed * Time.fixedDeltaTime * direction.x;

        RaycastHit hit;

        int layermask = (1 << LayerMask.NameToLayer("Default"))
               | (1 << LayerMask.NameToLayer("Player"))
                | (1 << LayerMask.NameToLayer("Raycast:IgnoreGround"))
                | (1 << LayerMask.NameToLayer("Raycast:IgnoreWall"));

        // The ray is only as long as the trail's x length, so the hook hits only what the drawn
        // line has reached.
        if (Physics.Raycast(transform.position, direction, out hit, Mathf.Abs(trailEndPoint.x), layermask))
        {
            // Capture is set before OnHit, so HandleMovement pulls toward the hit even when OnHit
            // returns early.
            targetIsCaptured = true;
            hitPosition = hit.point;
            OnHit(hit.collider);
        }
        else
        {
            trail.SetPosition(1, trailEndPoint);
        }

        // Also runs on the step that captured a target.
        if (trailEndPoint.magnitude > shootDistance)
        {
            SendAbilityAnaliticsEvent(abilityType, AbilityView.AbilityCollisionType.Empty);
            NetworkingBase.Instance.SendAbilityStop(abilityType, (byte)ListenerID, new Dictionary<byte, object>() { { (byte)ParameterCode.UserID, -1 } });
            Destroy();
        }
    }

    public override void Destroy()
    {
        behaviour.RemoveListener(this);
        Destroy(gameObject);
    }

    public void OnHit(Collider other)
    {
        if (!isMine)
            return;

        // Colliders tagged "Transparent" get no sound, action or analytics event.
        if (other.tag == "Transparent")
            return;

        // Non-player colliders use -1 as the target id, the same value the stop messages carry.
        int targetUserId = other.tag == "Player" ? other.GetComponent<NetworkView>().id : -1;
        AbilityView.AbilityCollisionType resultCollision = AbilityView.AbilityCollisionType.Empty;
        SoundController sound;

        if (targetUserId == -1)
        {
            sound = transform.Find("Sound").Find("Hit").GetComponent<SoundController>();
        }
        else
        {
            sound = transform.Find("Sound").Find("HitChar").GetComponent<SoundController>();
        }

        if (other.GetComponent<Obstacle>() != null)
        {
            resultCollision = AbilityView.AbilityCollisionType.Obstacle;
        }

        sound.Play(false);
        // Detached so the sound keeps playing after the hook object is destroyed.
        sound.transform.parent = null;

        // An owner hitting its own character sends no action or analytics; a special bot's hook
        // continues to the checks below.
        if (targetUserId == NetworkingBase.Instance.me.id && isMine && !isPropertyOfSpecialBot)
        {
            return;
        }

        if (targetUserId != -1)
        {
            if (!isPropertyOfSpecialBot)
            {
                NetworkingBase.Instance.me.GetComponent<Character>().BoostCharacter();
            }

            resultCollision = AbilityView.AbilityCollisionType.Character;

            if (other.GetComponent<SpecialCollisionTrigger>() != null)
            {
                other.GetComponent<SpecialCollisionTrigger>().RecieveRayCast(isMine);
            }
        }

        // A special bot's hook hitting the local player calls ReceiveExplosion with zero force
        // right here.
        if (targetUserId == NetworkingBase.Instance.me.id && isPropertyOfSpecialBot)
        {
            Character hitCharacter = other.GetComponent<Character>();

            if (hitCharacter != null)
                hitCharacter.ReceiveExplosion(Vector3.zero, 0);
        }

        Dictionary<byte, object> eventData = new Dictionary<byte, object>() { { (byte)ParameterCode.UserID, targetUserId } };
        // A peer's launcher passes this action on to the listener only when the target id equals
        // that peer's own user id.
        NetworkingBase.Instance.SendAbilityAction(abilityType, (byte)ListenerID, eventData);
        SendAbilityAnaliticsEvent(abilityType, resultCollision);
    }

    protected virtual void OnTimeExpired()
    {
        // Destroy is deferred, so the stop sent after it still goes out.
        Destroy();
        NetworkingBase.Instance.SendAbilityStop(abilityType, (byte)ListenerID, new Dictionary<byte, object>() { { (byte)ParameterCode.UserID, -1 } });
    }

    public override object GetData()
    {
        return GetComponent<TransformView>().GetData(trailEndPoint, transform.rotation);
    }

    public override void ReceiveData(object data)
    {
        // Expects a list whose first item holds the trail end's x, y, z and whose second holds the
        // rotation's x, y, z, w; a missing item is skipped.
        List<object> convertedData = data as List<object>;

        if (convertedData.Count > 0)
        {
            List<object> positionList = convertedData[0] as List<object>;
            float x = Convert.ToSingle(positionList[0]);
            float y = Convert.ToSingle(positionList[1]);
            float z = Convert.ToSingle(positionList[2]);
            trailEndPoint = new Vector3(x, y, z);
        }

        if (convertedData.Count > 1)
        {
            List<object> rotationList = convertedData[1] as List<object>;
            float x = Convert.ToSingle(rotationList[0]);
            float y = Convert.ToSingle(rotationList[1]);
            float z = Convert.ToSingle(rotationList[2]);
            float w = Convert.ToSingle(rotationList[3]);
            transform.rotation = new Quaternion(x, y, z, w);
        }

        // trail is set in Start, which may not have run yet when the first data arrives.
        if (trail != null) {trail.SetPosition(1, trailEndPoint); }
    }
}
