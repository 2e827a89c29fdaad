// Stand-in for the Unity engine (UnityEngine): the built-in components the game's scripts use.
// Nothing is drawn: renderers, materials, textures and sprites keep what is set on them, the
// Animator keeps its parameters and current state (no clips run), particles run out with time,
// audio sources remember what they played, and colliders only gate taps.
using System.Collections.Generic;
using System.Linq;
using StbImageSharp;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The first active, enabled camera tagged MainCamera.</summary>
        public static Camera main =>
            Host.SceneObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera")
                .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D { }

    public class CircleCollider2D : Collider2D { }

    public class CapsuleCollider2D : Collider2D { }

    public class Material : Object
    {
        public Texture mainTexture;
        public readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            vectors = new Dictionary<string, Vector4>(source.vectors);
        }

        public void SetVector(string name, Vector4 value) => vectors[name] = value;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public int sortingOrder;
        private bool instanced;

        internal override void OnCloned() => instanced = false;

        /// <summary>This renderer's own copy of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!instanced && sharedMaterial != null)
                    sharedMaterial = new Material(sharedMaterial);
                instanced = true;
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                instanced = false;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public class ParticleSystemRenderer : Renderer { }

    public enum TextureFormat
    {
        RGBA32 = 4
    }

    public enum TextureWrapMode
    {
        Clamp = 1
    }

    public enum FilterMode
    {
        Bilinear = 1
    }

    public class Texture : Object
    {
        public int width, height;
        public TextureWrapMode wrapMode;
        public FilterMode filterMode;
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// The format and mip-chain arguments are ignored and only the size is kept, whereas Unity
        /// allocates pixel data in that format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Decodes a PNG or JPEG image; the texture takes the image's size.</summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                // The decoded pixels are dropped and only the image's size is kept, where Unity
                // loads the pixels into the texture.
                ImageResult image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
                width = image.Width;
                height = image.Height;
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;
        public float pixelsPerUnit = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
            public float remainingLifetime;
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;

            public float rate
            {
                get => system.emissionRate;
                set => system.emissionRate = value;
            }
        }

        public struct TextureSheetAnimationModule
        {
            internal ParticleSystem system;

            public bool enabled
            {
                get => system.textureSheetEnabled;
                set => system.textureSheetEnabled = value;
            }
        }

        public float startLifetime = 5f;
        internal float emissionRate = 10f;
        internal bool textureSheetEnabled;
        private List<Particle> live = new List<Particle>();

        internal override void OnCloned() => live = new List<Particle>();

        public EmissionModule emission => new EmissionModule { system = this };

        public TextureSheetAnimationModule textureSheetAnimation => new TextureSheetAnimationModule { system = this };

        public int particleCount => live.Count;

        public void Emit(int count)
        {
            for (int i = 0; i < count; i++)
                live.Add(new Particle { position = transform.position, remainingLifetime = startLifetime });
        }

        public int GetParticles(Particle[] particles)
        {
            int count = System.Math.Min(particles.Length, live.Count);
            live.CopyTo(0, particles, 0, count);
            return count;
        }

        /// <summary>Replaces the live particles; those with no lifetime left are dropped.</summary>
        public void SetParticles(Particle[] particles, int size) =>
            live = particles.Take(size).Where(p => p.remainingLifetime > 0f).ToList();

        /// <summary>
        /// Particles only age and die here: nothing moves them and the emission rate never spawns
        /// any, unlike a playing Unity particle system.
        /// </summary>
        internal void Simulate(float deltaTime)
        {
            for (int i = 0; i < live.Count; i++)
                live[i] = new Particle { position = live[i].position, remainingLifetime = live[i].remainingLifetime - deltaTime };
            live.RemoveAll(p => p.remainingLifetime <= 0f);
        }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash, shortNameHash;
        public float normalizedTime;

        public bool IsName(string name) => Animator.StringToHash(name) == shortNameHash;
    }

    public class Animator : Behaviour
    {
        private Dictionary<int, object> parameters = new Dictionary<int, object>();
        private AnimatorStateInfo state;

        internal override void OnCloned() => parameters = new Dictionary<int, object>(parameters);

        public static int StringToHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name)
                    hash = (hash ^ c) * 16777619;
                return hash;
            }
        }

        public void SetBool(string name, bool value) => parameters[StringToHash(name)] = value;

        public bool GetBool(string name) => GetBool(StringToHash(name));

        public bool GetBool(int id) => parameters.TryGetValue(id, out object v) && v is bool b && b;

        public void SetInteger(string name, int value) => parameters[StringToHash(name)] = value;

        public int GetInteger(string name) => parameters.TryGetValue(StringToHash(name), out object v) && v is int i ? i : 0;

        /// <summary>A trigger stays set: no transition consumes it.</summary>
        public void SetTrigger(string name) => parameters[StringToHash(name)] = true;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => state;

        public void Play(string stateName) => Play(StringToHash(stateName), -1, 0f);

        /// <summary>
        /// Both hashes come from the bare state name, whereas in Unity the full-path hash is of the
        /// layer-qualified name.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime) =>
            state = new AnimatorStateInfo { fullPathHash = stateNameHash, shortNameHash = stateNameHash, normalizedTime = normalizedTime };

        /// <summary>Back to the default state with every parameter at its default.</summary>
        public void Rebind()
        {
            parameters.Clear();
            state = new AnimatorStateInfo();
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, time;

        public bool isPlaying { get; private set; }

        /// <summary>Every one-shot played, with its volume scale and the source's pitch then.</summary>
        public List<(AudioClip clip, float volume, float pitch)> oneShots = new List<(AudioClip, float, float)>();

        internal override void OnCloned() => oneShots = new List<(AudioClip, float, float)>();

        public void Play()
        {
            time = 0f;
            // Playback never ends here, since no clip length is known, unlike Unity, where a
            // non-looping clip stops and isPlaying turns false at its end.
            isPlaying = clip != null;
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale) => oneShots.Add((clip, volumeScale, pitch));
    }

    /// <summary>The Android bridge: each object remembers the calls made on it, and every call is
    /// also kept in order in calls, so the intents started can be read.</summary>
    public class AndroidJavaObject
    {
        public static readonly List<(AndroidJavaObject target, string method, object[] args)> calls = new List<(AndroidJavaObject, string, object[])>();
        public readonly string className;

        /// <summary>
        /// No Java object is created and the constructor's arguments are dropped.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) => this.className = className;

        public void Call(string methodName, params object[] args) => calls.Add((this, methodName, args));

        /// <summary>Java builder methods return their object, so a returned object is this one.</summary>
        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return (ReturnType)(object)this;
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            var result = new AndroidJavaObject(className, args);
            calls.Add((result, methodName, args));
            return (ReturnType)(object)result;
        }

        /// <summary>A static field reads as its qualified name, or as an object of that name.</summary>
        public FieldType GetStatic<FieldType>(string fieldName) =>
            typeof(FieldType) == typeof(string) ? (FieldType)(object)(className + "." + fieldName) : (FieldType)(object)new AndroidJavaObject(className + "." + fieldName);

        public override string ToString() => className;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer;

        /// <summary>
        /// The switch is instant and timeToReach is ignored, where Unity blends to the snapshot
        /// over that time.
        /// </summary>
        public void TransitionTo(float timeToReach) => audioMixer.currentSnapshot = this;
    }

    public class AudioMixer : Object
    {
        /// <summary>The snapshot last transitioned to.</summary>
        public AudioMixerSnapshot currentSnapshot;
        private readonly Dictionary<string, AudioMixerSnapshot> snapshots = new Dictionary<string, AudioMixerSnapshot>();

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            // Any name gives a snapshot, made on first request, whereas Unity returns null for a
            // name the mixer lacks.
            if (!snapshots.TryGetValue(name, out AudioMixerSnapshot snapshot))
                snapshots[name] = snapshot = new AudioMixerSnapshot { name = name, audioMixer = this };
            return snapshot;
        }
    }
}
