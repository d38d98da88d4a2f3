// Stand-in for the Unity engine (headless player): cameras, renderers, textures, colliders,
// animators, particles and audio. They hold their state and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Fixed at 1024 by 768 in this stub; Unity gives the real window size.
        /// </summary>
        public static int width { get { return 1024; } }
        public static int height { get { return 768; } }
    }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
        /// <summary>
        /// Only x and y are compared, so boxes at any depth can intersect; Unity's
        /// Bounds.Intersects also checks z.
        /// </summary>
        public bool Intersects(Bounds b) { return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y; }
    }

    // Orthographic: orthographicSize world units from the centre to the top of the screen.
    public class Camera : Behaviour
    {
        public float orthographicSize = 3.84f;
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in HeadlessPlayer.objects)
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }

        float UnitsPerPixel { get { return orthographicSize * 2 / Screen.height; } }

        /// <summary>
        /// Only the camera's position is used; its rotation and viewport rect, which Unity applies,
        /// are ignored here.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (s.x - Screen.width / 2f) * UnitsPerPixel, c.y + (s.y - Screen.height / 2f) * UnitsPerPixel, c.z + s.z);
        }

        // Nothing is drawn here: the target is cleared.
        public void Render()
        {
            if (targetTexture != null) targetTexture.Fill(Color.clear);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
    }

    public class Material : Object { }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// The rect and pivot are ignored, so nothing of them is kept on the sprite; Unity builds
        /// the sprite from that rect and pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, name = texture.name }; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public enum TextureFormat { ARGB32 = 5, RGBA32 = 4 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        // RGBA, 4 bytes a pixel, rows from the bottom up as in Unity.
        internal byte[] pixels;
        protected void Allocate(int w, int h) { width = w; height = h; pixels = new byte[Math.Max(0, w * h * 4)]; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { Allocate(width, height); }

        internal void Fill(Color c)
        {
            byte[] px = { ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a) };
            for (int i = 0; i < pixels.Length; i++) pixels[i] = px[i % 4];
        }

        internal static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255); }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        /// <summary>
        /// Format and mipChain are ignored: pixels are always four bytes of RGBA, while Unity
        /// stores the format it is given.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { Allocate(width, height); }

        // Copies the rect of RenderTexture.active to (destX, destY); what lies outside it stays blank.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            RenderTexture src = RenderTexture.active;
            // With no active RenderTexture this stub logs an error and copies nothing; Unity reads
            // from the screen instead.
            if (src == null) { HeadlessPlayer.Error("ReadPixels called with no active RenderTexture"); return; }
            int sx = (int)source.x, sy = (int)source.y;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int fx = sx + x, fy = sy + y, tx = destX + x, ty = destY + y;
                    if (fx < 0 || fy < 0 || fx >= src.width || fy >= src.height || tx >= width || ty >= height) continue;
                    Buffer.BlockCopy(src.pixels, (fy * src.width + fx) * 4, pixels, (ty * width + tx) * 4, 4);
                }
        }

        public void SetPixel(int x, int y, Color color)
        {
            // No bounds check is made; Unity clamps or repeats coordinates outside the texture by
            // its wrap mode, while here they write into another row or throw.
            int i = (y * width + x) * 4;
            pixels[i] = RenderTexture.ToByte(color.r); pixels[i + 1] = RenderTexture.ToByte(color.g);
            pixels[i + 2] = RenderTexture.ToByte(color.b); pixels[i + 3] = RenderTexture.ToByte(color.a);
        }

        public void Apply() { }

        public byte[] EncodeToPNG() { return Png.Encode(width, height, pixels); }

        // Reads a PNG's size from its header; the image itself is not decoded (nothing draws it).
        public bool LoadImage(byte[] data)
        {
            // Only PNG data is accepted, and only bytes 1 to 3 of its signature are checked;
            // Unity's LoadImage also takes JPG.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            Allocate(BigEndian(data, 16), BigEndian(data, 20));
            return true;
        }

        static int BigEndian(byte[] d, int i) { return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3]; }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public virtual Bounds bounds { get { return new Bounds(transform.TransformPoint(offset), Vector3.zero); } }
        public virtual bool OverlapPoint(Vector2 point) { return false; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return Math.Abs(local.x - offset.x) <= size.x / 2 && Math.Abs(local.y - offset.y) <= size.y / 2;
        }

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(offset), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public static class Physics2D
    {
        // Every enabled collider of an active object that holds the point.
        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            List<Collider2D> hits = new List<Collider2D>();
            foreach (Collider2D c in HeadlessPlayer.colliders) if (c.isActiveAndEnabled && c.OverlapPoint(point)) hits.Add(c);
            return hits.ToArray();
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) { return state == name; }
    }

    // No clips exist: every state lasts clipLength seconds.
    public class Animator : Behaviour, ITicking
    {
        const float ClipLength = 1f;
        public float speed = 1f;
        string _state;
        float _time;

        public void Play(string stateName) { _state = stateName; _time = 0; }

        /// <summary>
        /// The layer index is ignored and the one state is returned; Unity keeps a state for each
        /// layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { state = _state, normalizedTime = _time / ClipLength };
        }

        void ITicking.Tick(float dt) { if (enabled && _state != null) _time += dt * speed; }
    }

    public sealed class AnimationState
    {
        public float normalizedTime;
        public float speed = 1;
        internal bool playing;
    }

    // Legacy animation: each named state runs from its normalizedTime at its speed until an end.
    public class Animation : Behaviour, ITicking
    {
        readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
        public string clip = string.Empty;

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                // An unknown name creates a new state here; Unity's indexer gives null for a state
                // it doesn't have.
                if (!_states.TryGetValue(name, out s)) _states[name] = s = new AnimationState();
                if (clip.Length == 0) clip = name;
                return s;
            }
        }

        public bool isPlaying { get { foreach (AnimationState s in _states.Values) if (s.playing) return true; return false; } }

        public bool Play() { this[clip].playing = true; return true; }

        void ITicking.Tick(float dt)
        {
            foreach (AnimationState s in _states.Values)
            {
                if (!s.playing) continue;
                s.normalizedTime += dt * s.speed;
                if (s.normalizedTime >= 1 || s.normalizedTime <= 0) { s.normalizedTime = Mathf.Clamp01(s.normalizedTime); s.playing = false; }
            }
        }
    }

    public class AnimationEvent
    {
        public string stringParameter = string.Empty;
        public int intParameter;
        public float floatParameter;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = lengthSamples / (float)frequency };
        }
    }

    public class AudioSource : Behaviour, ITicking
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public float time;
        bool _playing;

        public bool isPlaying { get { return _playing; } }

        // Without a clip nothing plays: the source is silent and not playing.
        public void Play()
        {
            time = 0;
            _playing = clip != null;
            HeadlessPlayer.Print("sound: " + gameObject.name + (clip == null ? " (silent, no clip)" : "") + (loop ? " (loop)" : "") + (volume == 0 ? " (muted)" : ""));
        }

        public void Stop() { _playing = false; }

        void ITicking.Tick(float dt)
        {
            if (!_playing || !enabled) return;
            time += dt;
            if (time < clip.length) return;
            if (loop) time -= clip.length;
            else _playing = false;
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }
}
