// Stand-in for the Unity engine (particles, renderers, sprites, text meshes), written for Play2StayRunner.
// State only: nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem system;

            public float duration
            {
                get { return system.m_Duration; }
                set { system.m_Duration = value; }
            }
        }

        [SerializeField] private float m_Duration = 5;
        [System.NonSerialized] private bool playing;

        public MainModule main
        {
            get { return new MainModule { system = this }; }
        }

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop(bool withChildren)
        {
            playing = false;
            if (withChildren)
                StopChildren(transform);
        }

        private static void StopChildren(Transform parent)
        {
            foreach (Transform child in parent)
            {
                foreach (ParticleSystem ps in child.GetComponents<ParticleSystem>())
                    ps.playing = false;
                StopChildren(child);
            }
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [System.NonSerialized] private Material m_Material;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        // Each renderer gets its own material on first use, as Unity's instanced material.
        public Material material
        {
            get { return m_Material ?? (m_Material = new Material()); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }
    }

    public class LineRenderer : Renderer
    {
        private readonly List<Vector3> positions = new List<Vector3>();

        public void SetPosition(int index, Vector3 position)
        {
            while (positions.Count <= index)
                positions.Add(Vector3.zero);
            positions[index] = position;
        }
    }

    public class Sprite : Object
    {
    }

    public class TextMesh : Component
    {
        [SerializeField] private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value; }
        }
    }
}
