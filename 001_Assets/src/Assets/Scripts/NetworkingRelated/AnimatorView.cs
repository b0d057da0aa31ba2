/*
 * Synchronizes the attached Animator's parameters over the network. GetData sends a dictionary
 * keyed by parameter index that holds only the values changed since the last send, and ReceiveData
 * applies such a dictionary to the local Animator. Because triggers are reset by the Animator
 * quickly, FixedUpdate records any trigger seen set into triggersCache, and GetData reports it as
 * true once. The baseline in lastSendedData is reset to nulls whenever someone joins the room, so
 * the next GetData sends every parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AnimatorView : NetworkViewBehaviour
{
    
    /// <summary>
    /// InitAnimationsList adds a Discrete entry for each Animator parameter not already listed
    /// here.
    /// </summary>
    [Serializable]
    public struct AnimationSyncType
    {
        public string parameterName;
        public AnimationSyncTypeEnum synchronizeType;
    }

    [SerializeField]
    private List<AnimationSyncType> animationSyncTypeList;

    private Animator animator;
    private AnimatorControllerParameter[] parameters;
    private List<string> triggersCache = new List<string>();

    private Dictionary<byte, object> lastSendedData = new Dictionary<byte, object>();

    void Awake()
    {
        InitAnimationsList();
        // Must run after InitAnimationsList, which assigns animator. The parameter array is cached
        // once, and CacheTriggers iterates this snapshot.
        parameters = animator.parameters;
    }

    private void OnDestroy()
    {
        if (Singleton<NetworkingBase>.Instance == null)
        {
            return;
        }

        // Unsubscribes so NetworkingBase no longer calls into this destroyed component.
        Singleton<NetworkingBase>.Instance.OnSomeoneJoinRoom -= InitLastSendDataList;
    }

    public void InitAnimationsList()
    {
        animator = GetComponent<Animator>();
        
        if (animationSyncTypeList == null)
        {
            animationSyncTypeList = new List<AnimationSyncType>();
        }
        // An uninitialized Animator returns here, before the baseline is filled and before the
        // join-room subscription.
        if (!animator.isInitialized)
        {
            return;
        }
        for (int i = 0; i < animator.parameterCount; i++)
        {
            AnimatorControllerParameter parameter = animator.GetParameter(i);
            if (!animationSyncTypeList.Exists(param => parameter.name == param.parameterName))
            {
                animationSyncTypeList.Add(new AnimationSyncType { parameterName = parameter.name, synchronizeType = AnimationSyncTypeEnum.Discrete });
            }
        }

        InitLastSendDataList(null);

        if (Singleton<NetworkingBase>.Instance != null)
        {
            Singleton<NetworkingBase>.Instance.OnSomeoneJoinRoom += InitLastSendDataList;
        }

    }

    /// <summary>
    /// The argument is ignored. Null entries differ from every real value, so the next GetData
    /// sends all parameters.
    /// </summary>
    private void InitLastSendDataList(Dictionary<byte, object> data)
    {
        lastSendedData = new Dictionary<byte, object>();
        for (int i = 0; i < animator.parameterCount; i++)
        {
            lastSendedData.Add((byte)i, null);
        }
    }

    public override object GetData()
    {
        Dictionary<byte, object> result = new Dictionary<byte, object>();

        for (int i = 0; i < animator.parameterCount; i++)
        {
            var item = GetParameterValue(animator.GetParameter(i));

            // Values are boxed, and Equals compares contents. For example, if Bool parameter 2
            // changes from false to true, the result gets {2: true} and the baseline becomes true,
            // so it is not resent until it changes again.
            if (!item.Equals(lastSendedData[(byte)i]))
            {
                result.Add((byte)i, item);
                lastSendedData[(byte)i] = item;
            }
        }

        // Any cached trigger not consumed during this send is dropped.
        triggersCache = new List<string>();
        return result;
    }

    public override void ReceiveData(object data)
    {
        // Keys are parameter indices, so both sides must share the same controller parameter
        // order.
        var result = data as Dictionary<byte, object>;
        foreach (var item in result)
        {
            SetParameterValue(animator.GetParameter(item.Key), item.Value);
        }
    }

    private void FixedUpdate()
    {
        CacheTriggers();
    }

    private object GetParameterValue(AnimatorControllerParameter parameter)
    {
        switch (parameter.type) {
            case AnimatorControllerParameterType.Bool:
                return animator.GetBool(parameter.name);

            case AnimatorControllerParameterType.Float:
                // Curve-driven floats are reported as a constant 0 and skipped on receipt, so each
                // side's animation curve drives them locally.
                if (animator.IsParameterControlledByCurve(parameter.name)) { return 0; }
                return animator.GetFloat(parameter.name);

            case AnimatorControllerParameterType.Int:
                return animator.GetInteger(parameter.name);

            case AnimatorControllerParameterType.Trigger:
                // Removing the matched name makes each cached trigger report true once.
                for (int i = 0; i < triggersCache.Count; i++)
                {
                    if (triggersCache[i] == parameter.name)
                    {
                        triggersCache.RemoveAt(i);
                        return true;
                    }
                }
                return false;

            default:
                return new object();
        }
    }

    private void SetParameterValue(AnimatorControllerParameter parameter, object value)
    {
        switch (parameter.type)
        {
            case AnimatorControllerParameterType.Bool:
                animator.SetBool(parameter.name, Convert.ToBoolean(value));
                break;

            case AnimatorControllerParameterType.Float:
                    if (animator.IsParameterControlledByCurve(parameter.name)) { return; }
                    // Converting through double accepts whatever numeric type the value arrives
                    // as, such as double or int.
                    animator.SetFloat(parameter.name, (float)Convert.ToDouble(value));
                break;

            case AnimatorControllerParameterType.Int:
                animator.SetInteger(parameter.name, Convert.ToInt32(value));
                break;

            case AnimatorControllerParameterType.Trigger:
                // A false value does nothing; triggers are only ever set, never reset, here.
                if (Convert.ToBoolean(value))
                {
                    animator.SetTrigger(parameter.name);
                }
                break;
        }
    }

    public void CacheTriggers()
    {
        for (int i = 0; i < parameters.Length; i++)
        {
            // GetBool on a trigger reads whether it is currently set. The Contains check avoids
            // duplicates across several fixed steps between sends.
            if (parameters[i].type == AnimatorControllerParameterType.Trigger &&
                !triggersCache.Contains(parameters[i].name) &&
                animator.GetBool(parameters[i].name))
            {
                triggersCache.Add(parameters[i].name);
            }
        }
    }
}
