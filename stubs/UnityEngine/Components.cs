// Stand-in for the Unity engine's rendering, audio, particle and physics components, kept as plain
// state: nothing is drawn or heard; trigger boxes are really checked by the frame loop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; name = "Texture2D"; }
    }

    public class RenderTexture : Texture
    {
        public int depth;
        public bool created;

        RenderTexture() { }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            name = "RenderTexture";
        }

        public bool Create() { created = true; return true; }

        public void Release() { created = false; }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Texture mainTexture;

        Material() : this("Material") { }

        public Material(string name) { this.name = name; }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            mainTexture = source.mainTexture;
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string property, Color value) { colors[property] = value; }

        public Color GetColor(string property)
        {
            Color c;
            return colors.TryGetValue(property, out c) ? c : Color.white;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [NonSerialized] bool ownsMaterial;

        // As in the engine, reading material gives this renderer its own copy of the shared one.
        public Material material
        {
            get
            {
                if (!ownsMaterial && sharedMaterial != null)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    ownsMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownsMaterial = true;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float farClipPlane = 1000f;
        public Color backgroundColor = new Color(0, 0, 0, 1);
        public RenderTexture targetTexture;

        public float aspect { get { return (float)Screen.width / Screen.height; } }
    }

    public class ParticleSystem : Component
    {
        public uint randomSeed;
        public float startSpeed = 1f;
        public float simulatedTime;
        bool playing;

        public bool isPlaying { get { return playing; } }

        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        public void Clear() { simulatedTime = 0; }
        public void Simulate(float t) { simulatedTime = t; }
    }

    public class AudioClip : Object
    {
        public int samples = 44100;
        public int frequency = 44100;
        public int channels = 1;

        public float length { get { return (float)samples / frequency; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.channels = channels;
            clip.frequency = frequency;
            return clip;
        }
    }

    public static class AudioSettings
    {
        // The audio clock; it stands still while the listener is paused, so scheduled clips keep
        // their places in the timeline.
        internal static double clock;

        public static double dspTime { get { return clock; } }
    }

    public static class AudioListener
    {
        // Pauses every source that does not ignore the listener pause.
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        static List<AudioSource> all = new List<AudioSource>();

        public AudioClip clip;
        public float pitch = 1f;
        public bool loop;
        public bool ignoreListenerPause;
        public float time;
        bool playing;
        double startAt;

        public AudioSource() { all.Add(this); }

        // A scheduled source plays from its start time on.
        public bool isPlaying { get { return playing && AudioSettings.dspTime >= startAt; } }

        // As in the engine, a source without a clip plays nothing.
        public void Play() { playing = clip != null; startAt = 0; }

        public void PlayScheduled(double dspStart) { playing = true; time = 0; startAt = dspStart; }

        public void Stop() { playing = false; time = 0; }

        public void Pause() { playing = false; }

        // Moves each playing source on through its clip; a clip that runs out stops.
        internal static void Tick(float step)
        {
            if (!AudioListener.pause)
            {
                AudioSettings.clock += step;
            }
            all.RemoveAll(s => s.isDestroyed);
            foreach (AudioSource s in all)
            {
                if (!s.playing || (AudioListener.pause && !s.ignoreListenerPause) || AudioSettings.dspTime < s.startAt)
                {
                    continue;
                }
                s.time += step * s.pitch;
                if (s.clip != null && !s.loop && (s.time >= s.clip.length || s.time < 0))
                {
                    s.playing = false;
                    s.time = 0;
                }
            }
        }
    }

    public struct Bounds
    {
        public Vector3 min;
        public Vector3 max;

        public Vector3 center { get { return (min + max) * 0.5f; } }
        public Vector3 size { get { return max - min; } }

        public bool Intersects(Bounds other)
        {
            return min.x <= other.max.x && max.x >= other.min.x
                && min.y <= other.max.y && max.y >= other.min.y
                && min.z <= other.max.z && max.z >= other.min.z;
        }

        public Vector3 ClosestPoint(Vector3 p)
        {
            return new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
        }
    }

    // A trigger box; its world bounds enclose the box after the object's rotation and scale.
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger = true;
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public Bounds bounds
        {
            get
            {
                Bounds b = new Bounds();
                bool first = true;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = center + new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f).Scaled(size);
                    Vector3 w = transform.TransformPoint(corner);
                    b.min = first ? w : Vector3.Min(b.min, w);
                    b.max = first ? w : Vector3.Max(b.max, w);
                    first = false;
                }
                return b;
            }
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            return bounds.ClosestPoint(position);
        }
    }

    public class BoxCollider : Collider { }

    static class VectorExtensions
    {
        internal static Vector3 Scaled(this Vector3 a, Vector3 b) { return Vector3.Scale(a, b); }
    }
}
