// Stand-in for the Unity engine (AudioSource, AudioClip), written for Play2StayRunner. State only: nothing is heard.
namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Logarithmic,
        Linear,
        Custom
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1;
        [System.NonSerialized] private bool playing;
        [System.NonSerialized] private float startTime;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp(value, 0, 1); }
        }

        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; }
        public float spatialBlend { get; set; }
        public float minDistance { get; set; }
        public float maxDistance { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }

        // From Play (or the end of a PlayDelayed wait's start) until the clip's length has run out; always while looping.
        public bool isPlaying
        {
            get { return playing && m_Clip != null && (loop || Time.time < startTime + m_Clip.length); }
        }

        public void Play()
        {
            PlayDelayed(0);
        }

        public void PlayDelayed(float delay)
        {
            playing = true;
            startTime = Time.time + delay;
        }
    }
}
