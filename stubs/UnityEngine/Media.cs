// Stand-in for the Unity engine's textures, sprites, materials, renderers, Animator, Camera, audio and particles: they hold data, show nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        internal byte[] data;
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        // The stored bytes; a texture never loaded gets a bare PNG header that records its size.
        public byte[] EncodeToPNG()
        {
            if (data != null) return (byte[])data.Clone();
            var h = new byte[33];
            new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52 }.CopyTo(h, 0);
            for (int i = 0; i < 4; i++) { h[16 + i] = (byte)(width >> (24 - 8 * i)); h[20 + i] = (byte)(height >> (24 - 8 * i)); }
            h[24] = 8; h[25] = 6;
            return h;
        }
        public bool LoadImage(byte[] bytes)
        {
            data = (byte[])bytes.Clone();
            if (bytes.Length >= 24 && bytes[12] == 0x49 && bytes[13] == 0x48 && bytes[14] == 0x44 && bytes[15] == 0x52)
            {
                width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
                height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
            }
            // Reports success for any bytes, even ones that are not an image, where Unity returns
            // false for data it cannot decode; width and height change only when the header check
            // above matches.
            return true;
        }
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var src = RenderTexture.active;
            // Copies all of the active render texture's bytes and ignores the source rectangle and
            // destination offset, which Unity uses to read just a region.
            if (src != null) data = src.data == null ? null : (byte[])src.data.Clone();
        }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) => new RenderTexture(width, height, depthBuffer);
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) => dest.data = source.data;
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name ?? "" };
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material(Material source) { color = source.color; name = source.name; }
        internal Material() { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        [SerializeField] Material m_Material;
        [NonSerialized] bool ownMaterial;
        // As in the engine, reading material gives this renderer its own copy.
        public Material material
        {
            get
            {
                if (!ownMaterial) { m_Material = m_Material == null ? new Material() : new Material(m_Material); ownMaterial = true; }
                return m_Material;
            }
            set { m_Material = value; ownMaterial = true; }
        }
    }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField] List<Vector3> m_Positions = new List<Vector3>();
        public float startWidth = 1f, endWidth = 1f, widthMultiplier = 1f;
        public int positionCount
        {
            get => m_Positions.Count;
            set
            {
                while (m_Positions.Count > value) m_Positions.RemoveAt(m_Positions.Count - 1);
                while (m_Positions.Count < value) m_Positions.Add(Vector3.zero);
            }
        }
        [Obsolete] public int numPositions { get => positionCount; set => positionCount = value; }
        [Obsolete] public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length; i++)
                if (i < m_Positions.Count) m_Positions[i] = positions[i]; else m_Positions.Add(positions[i]);
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => name == state;
    }

    // Parameters are kept and read back; no clip plays, so the state is always "none".
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1f;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetBool(string name, bool value) => parameters[name] = value;
        /// <summary>
        /// The trigger is stored as true and never consumed, unlike Unity, where a transition
        /// resets it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = "none" };
    }

    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (var go in EngineHost.LiveObjects())
                    if (go.tag == "MainCamera" && go.GetComponent<Camera>() is Camera c && c.isActiveAndEnabled) return c;
                return null;
            }
        }
    }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        [NonSerialized] bool playing;
        public bool isPlaying => playing;
        /// <summary>
        /// isPlaying then stays true until Stop, even for a clip that does not loop, whereas Unity
        /// clears it when the clip ends.
        /// </summary>
        public void Play() => playing = clip != null;
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }

    public sealed class ParticleSystem : Component
    {
        [NonSerialized] bool playing;
        public bool isPlaying => playing;
        public void Play() => playing = true;
        public void Stop() => playing = false;
    }
}
