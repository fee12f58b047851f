// Stand-in for Unity's meshes, renderers, materials and sound: they keep their values and draw, play
// and render nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] private Material m_Material;

        public Material material
        {
            get { return m_Material ?? (m_Material = new Material()); }
            set { m_Material = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] m_Positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return m_Positions[index];
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Vector2 mainTextureOffset { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string propertyName, Color value)
        {
            colors[propertyName] = value;
        }

        public Color GetColor(string propertyName)
        {
            return colors.TryGetValue(propertyName, out var value) ? value : new Color(1f, 1f, 1f);
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// In this stub, isPlaying stays true until Stop, while in Unity it turns false once the
        /// clip ends.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    /// <summary>
    /// Log writes to standard output; the drawing calls draw nothing.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
