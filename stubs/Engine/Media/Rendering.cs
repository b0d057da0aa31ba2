// Stand-in for the Unity engine (particles, renderers, sprites, text meshes), written for Play2StayRunner.
// Nothing is drawn: what no script reads back is not kept.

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

        public MainModule main
        {
            get { return new MainModule { system = this }; }
        }

        public void Play()
        {
        }

        public void Stop(bool withChildren)
        {
        }
    }

    public class Material : Object
    {
        /// <summary>
        /// Drops the value, where Unity keeps it on the material for its shader.
        /// </summary>
        public void SetFloat(string name, float value)
        {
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
        /// <summary>
        /// Keeps nothing, where Unity stores the point at that index of the line.
        /// </summary>
        public void SetPosition(int index, Vector3 position)
        {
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
