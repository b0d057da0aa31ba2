// Stand-in for the Unity engine (Animator, Animation), written for Play2StayRunner. State only: nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
    }

    // The controller is its parameter list, declared by the host with AddParameter (shared by copies, like a controller
    // asset); values belong to each Animator. Values of undeclared names or of another type are ignored, as Unity does.
    // A trigger reads true (GetBool) until ResetTrigger or until the state machine's next step consumes it: one frame on.
    public class Animator : Behaviour
    {
        [SerializeField] private List<AnimatorControllerParameter> declared = new List<AnimatorControllerParameter>();
        [System.NonSerialized] private Dictionary<string, object> values;
        [System.NonSerialized] private Dictionary<string, float> triggerTimes = new Dictionary<string, float>();

        public void AddParameter(string name, AnimatorControllerParameterType type)
        {
            declared.Add(new AnimatorControllerParameter { name = name, type = type });
        }

        /// <summary>
        /// Reads true as soon as any parameter is declared, and false before that; Unity's reports
        /// whether the Animator itself has been initialized.
        /// </summary>
        public bool isInitialized
        {
            get { return declared.Count > 0; }
        }

        public int parameterCount
        {
            get { return declared.Count; }
        }

        public AnimatorControllerParameter[] parameters
        {
            get { return declared.ToArray(); }
        }

        public AnimatorControllerParameter GetParameter(int index)
        {
            return declared[index];
        }

        // No curves drive parameters here.
        public bool IsParameterControlledByCurve(string name)
        {
            return false;
        }

        public void SetBool(string name, bool value) { Set(name, value); }
        public void SetFloat(string name, float value) { Set(name, value); }
        public void SetInteger(string name, int value) { Set(name, value); }
        public void SetTrigger(string name) { Set(name, true); triggerTimes[name] = Time.time; }
        public void ResetTrigger(string name) { Set(name, false); }

        /// <summary>
        /// A trigger here expires by time, not through a transition: with fixedDeltaTime 0.02, a
        /// trigger set at time 1.00 reads true while the time is 1.03 or less, then false.
        /// </summary>
        public bool GetBool(string name)
        {
            float set;
            return (bool)Get(name, false) && !(triggerTimes.TryGetValue(name, out set) && Time.time - set > Time.fixedDeltaTime * 1.5f);
        }
        public float GetFloat(string name) { return (float)Get(name, 0f); }
        public int GetInteger(string name) { return (int)Get(name, 0); }

        private static System.Type ValueType(AnimatorControllerParameter p)
        {
            return p.type == AnimatorControllerParameterType.Float ? typeof(float) : p.type == AnimatorControllerParameterType.Int ? typeof(int) : typeof(bool);
        }

        private void Set(string name, object value)
        {
            AnimatorControllerParameter p = declared.Find(d => d.name == name);
            if (p == null || ValueType(p) != value.GetType())
                return;
            if (values == null)
                values = new Dictionary<string, object>();
            values[name] = value;
        }

        private object Get(string name, object fallback)
        {
            object value;
            return values != null && values.TryGetValue(name, out value) && value.GetType() == fallback.GetType() ? value : fallback;
        }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class Animation : Behaviour
    {
        [SerializeField] private Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();

        public void AddClip(AnimationClip clip, string newName)
        {
            clips[newName] = clip;
        }

        public AnimationClip GetClip(string name)
        {
            AnimationClip clip;
            return clips.TryGetValue(name, out clip) ? clip : null;
        }

        public bool Play(string animation)
        {
            return clips.ContainsKey(animation);
        }

        /// <summary>
        /// Both overloads do nothing; Unity fades the named clip in over fadeLength seconds, or 0.3
        /// seconds when no length is given.
        /// </summary>
        public void CrossFade(string animation)
        {
        }

        public void CrossFade(string animation, float fadeLength)
        {
        }
    }
}
