// Stand-in for Unity's rendering, sound, animation and particle components: they draw and play nothing but keep the state the game reads back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// This never returns null and makes a new Shader on every call. Unity returns null for a
        /// name it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object
    {
        public int width = 1, height = 1;
        public FilterMode filterMode;
        public TextureWrapMode wrapMode;
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { Alpha8 = 1, ARGB4444, RGB24, RGBA32, ARGB32 }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        public void Apply() { }
        /// <summary>
        /// Pixels are not stored. GetPixel gives Color.clear and GetPixels an all-default array
        /// whatever was set, unlike Unity.
        /// </summary>
        public void SetPixel(int x, int y, Color color) { }
        public Color GetPixel(int x, int y) { return Color.clear; }
        /// <summary>
        /// Any non-empty data counts as loaded, and width and height stay as they were. Unity
        /// decodes the image, resizes the texture and returns false for data it cannot decode.
        /// </summary>
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) { return new Color[blockWidth * blockHeight]; }
        public void SetPixels(Color[] colors) { }
    }

    public class Material : Object
    {
        /// A material always has a shader; one made in code starts with the engine's default.
        public Shader shader = Shader.Find("Diffuse");
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = Vector2.one;
        public int renderQueue;
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader; color = source.color; mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale; name = source.name;
            foreach (var p in source.properties) properties[p.Key] = p.Value;
        }

        public void SetColor(string propertyName, Color value) { if (propertyName == "_Color") color = value; properties[propertyName] = value; }
        public Color GetColor(string propertyName) { return propertyName == "_Color" ? color : properties.TryGetValue(propertyName, out object v) ? (Color) v : Color.clear; }
        public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
        public float GetFloat(string propertyName) { return properties.TryGetValue(propertyName, out object v) ? (float) v : 0f; }
        public void SetTexture(string propertyName, Texture value) { properties[propertyName] = value; }
        public Texture GetTexture(string propertyName) { return properties.TryGetValue(propertyName, out object v) ? (Texture) v : null; }
        /// <summary>
        /// Offsets of properties other than _MainTex are dropped. Unity keeps them for any texture
        /// property.
        /// </summary>
        public void SetTextureOffset(string propertyName, Vector2 offset) { if (propertyName == "_MainTex") mainTextureOffset = offset; }
        /// <summary>
        /// This is always true here. Unity answers false when the shader lacks the property.
        /// </summary>
        public bool HasProperty(string propertyName) { return true; }
    }

    public class Renderer : Component, ICloneState
    {
        public bool enabled = true;
        public bool castShadows, receiveShadows;
        Material m_Material;
        Material[] m_Materials;
        public Material sharedMaterial;

        public Material material
        {
            get
            {
                // The copy is not put into sharedMaterial and keeps its name. In Unity,
                // sharedMaterial then returns the instance, named with an " (Instance)" suffix.
                if (m_Material == null) m_Material = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                return m_Material;
            }
            set { m_Material = value; }
        }

        public Material[] materials
        {
            get { return m_Materials ?? (m_Materials = new[] { material }); }
            set { m_Materials = value; }
        }

        public Material[] sharedMaterials
        {
            // Reading sharedMaterials here makes per-renderer copies, just as materials does.
            // Unity returns the shared materials without copying.
            get { return materials; }
            set { materials = value; }
        }

        /// <summary>
        /// This is built from position and scale, not from the mesh as in Unity.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        /// <summary>
        /// This is true whenever the renderer is enabled and active. In Unity it means some camera
        /// renders the object.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

        void ICloneState.CopyStateTo(object clone, Dictionary<Object, Object> map)
        {
            Renderer r = (Renderer) clone;
            if (m_Material != null) r.m_Material = new Material(m_Material);
            if (m_Materials != null) r.m_Materials = m_Materials.Select(m => m == null ? null : new Material(m)).ToArray();
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public bool useWorldSpace = true;
        public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public void SetWidth(float start, float end) { }
        public void SetColors(Color start, Color end) { }
    }

    public class TrailRenderer : Renderer { public float time; }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Bounds bounds;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh, sharedMesh;
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f, range = 10f;
    }

    public class Flare : Object { }

    public class Font : Object { }

    // Animation: clips have a length; a playing state runs on game time until that length has passed.

    public class AnimationClip : Object
    {
        public float length = 1f;
        public float frameRate = 30f;
        public WrapMode wrapMode;
        /// <summary>
        /// Events are dropped, so no animation event ever calls its function, unlike in Unity.
        /// </summary>
        public void AddEvent(AnimationEvent evt) { }
    }

    public class AnimationEvent
    {
        public string functionName, stringParameter;
        public float time, floatParameter;
        public int intParameter;
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationBlendMode { Blend, Additive }

    public class AnimationState : TrackedReference
    {
        internal Animation owner;
        internal float startedAt = -1f;
        internal bool playing;
        public AnimationClip clip;
        public string name;
        public float speed = 1f;
        public float weight = 1f;
        public bool enabled;
        public int layer;
        public WrapMode wrapMode;
        public AnimationBlendMode blendMode;
        float m_Time;

        public float length { get { return clip != null ? clip.length : 0f; } }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
        public float normalizedSpeed { get { return length > 0f ? speed / length : 0f; } set { speed = value * length; } }

        public float time
        {
            get { return playing ? m_Time + (Time.time - startedAt) * speed : m_Time; }
            set { m_Time = value; if (playing) startedAt = Time.time; }
        }

        internal bool Running
        {
            get
            {
                if (!playing) return false;
                WrapMode w = wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode;
                if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return true;
                float t = time;
                if ((speed >= 0f && t >= length) || (speed < 0f && t <= 0f)) { playing = false; enabled = false; return false; }
                return true;
            }
        }

        internal void Start(bool rewind)
        {
            if (rewind || !playing) m_Time = speed < 0f ? length : 0f;
            startedAt = Time.time;
            playing = true;
            enabled = true;
        }

        internal void Halt() { m_Time = time; playing = false; enabled = false; }
    }

    public class TrackedReference
    {
        public static implicit operator bool(TrackedReference x) { return x != null; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        public bool animatePhysics;
        public AnimationClip[] clips = new AnimationClip[0];
        readonly List<AnimationState> states = new List<AnimationState>();

        List<AnimationState> States
        {
            get
            {
                foreach (AnimationClip c in clips.Concat(new[] { clip }))
                    if (c != null && !states.Any(s => s.clip == c)) states.Add(new AnimationState { owner = this, clip = c, name = c.name });
                return states;
            }
        }

        public AnimationState this[string name] { get { return States.FirstOrDefault(s => s.name == name); } }

        public IEnumerator GetEnumerator() { return States.ToList().GetEnumerator(); }

        public int GetClipCount() { return States.Count; }

        public AnimationClip GetClip(string name) { return this[name]?.clip; }

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            states.Add(new AnimationState { owner = this, clip = clip, name = newName });
        }

        public void RemoveClip(string clipName) { states.RemoveAll(s => s.name == clipName); }

        public bool isPlaying { get { return States.Any(s => s.Running); } }

        public bool IsPlaying(string name) { return this[name]?.Running ?? false; }

        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

        public bool Play(string animation, PlayMode mode)
        {
            AnimationState state = this[animation];
            if (state == null) return false;
            // Every other state stops, whatever its layer or the mode. Unity's StopSameLayer stops
            // only states on the same layer.
            foreach (AnimationState s in States) if (s != state) s.Halt();
            state.Start(true);
            return true;
        }

        public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers); }

        /// <summary>
        /// This returns the named state itself. Unity's PlayQueued returns a new clone of the
        /// state.
        /// </summary>
        public AnimationState PlayQueued(string animation, QueueMode queue)
        {
            AnimationState state = this[animation];
            if (state == null) return null;
            float wait = queue == QueueMode.PlayNow ? 0f : States.Where(s => s.Running && s != state).Select(s => (s.length - s.time) / Mathf.Max(Mathf.Abs(s.speed), 1e-3f)).DefaultIfEmpty(0f).Max();
            if (wait <= 0f) state.Start(true);
            else Engine.AddTimer(Time.time + wait, () => { if (this) state.Start(true); });
            return state;
        }

        /// <summary>
        /// This switches at once. Unity fades over fadeLength.
        /// </summary>
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        /// <summary>
        /// Weights and fade times are ignored, and the state starts at once from where it stood.
        /// Unity blends it in toward the target weight.
        /// </summary>
        public void Blend(string animation) { this[animation]?.Start(false); }
        public void Blend(string animation, float targetWeight) { Blend(animation); }
        public void Blend(string animation, float targetWeight, float fadeLength) { Blend(animation); }

        public void Stop() { foreach (AnimationState s in States) { s.Halt(); s.time = 0f; } }
        public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.Halt(); s.time = 0f; } }
        public void Rewind() { foreach (AnimationState s in States) s.time = 0f; }
        public void Rewind(string name) { if (this[name] != null) this[name].time = 0f; }
        public void Sample() { }

        void Start() { if (playAutomatically && clip != null) Play(); }
    }

    public class Animator : Behaviour { }

    // Sound

    public class AudioClip : Object
    {
        public float length = 1f;
        public int frequency = 44100, channels = 1, samples = 44100;
        public bool isReadyToPlay = true;
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>
        /// time is a plain field that playback never advances, unlike Unity's AudioSource.time.
        /// </summary>
        public float volume = 1f, pitch = 1f, minDistance = 1f, maxDistance = 500f, panLevel = 1f, pan, time;
        public bool loop, mute, playOnAwake = true, ignoreListenerVolume, bypassEffects;
        public int priority = 128;
        public AudioRolloffMode rolloffMode;
        float m_StartedAt = -1f;

        public bool isPlaying
        {
            get { return m_StartedAt >= 0f && clip != null && (loop || Time.realtimeSinceStartup - m_StartedAt < clip.length / Mathf.Max(Mathf.Abs(pitch), 1e-3f)); }
        }

        public void Play() { m_StartedAt = Time.realtimeSinceStartup; }
        public void Play(ulong delay) { Play(); }
        public void Stop() { m_StartedAt = -1f; }
        public void Pause() { m_StartedAt = -1f; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        void Awake() { if (playOnAwake && clip != null) Play(); }

        /// A temporary object that plays the clip once at position and is destroyed when it ends.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null) return;
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource s = go.AddComponent<AudioSource>();
            s.clip = clip;
            s.volume = volume;
            s.Play();
            Object.Destroy(go, clip.length);
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public class AudioReverbZone : Behaviour { }

    // Particles

    public struct Particle
    {
        public Vector3 position, velocity;
        public float energy, startEnergy, size, rotation, angularVelocity;
        public Color color;
    }

    public class ParticleEmitter : Component
    {
        public Particle[] particles = new Particle[0];
        public bool enabled = true, emit = true, useWorldSpace;
        public float minSize = 0.1f, maxSize = 0.1f, minEnergy = 3f, maxEnergy = 3f, minEmission = 50f, maxEmission = 50f;
        public Vector3 worldVelocity, localVelocity, rndVelocity;
        public int particleCount;
        public void ClearParticles() { particleCount = 0; }
        /// <summary>
        /// Emitting only raises particleCount, which never falls, and particles stays empty.
        /// Unity's count drops as particles run out of energy.
        /// </summary>
        public void Emit() { particleCount++; }
        public void Emit(int count) { particleCount += count; }
        public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color) { particleCount++; }
    }

    public class ParticleAnimator : Component
    {
        public bool autodestruct, doesAnimateColor;
        public Color[] colorAnimation = new Color[5];
        public Vector3 force, rndForce;
        public float damping = 1f, sizeGrow;
    }

    public class ParticleRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public bool loop, playOnAwake = true;
        public float duration = 1f, startSize = 1f, startSpeed = 1f, startLifetime = 1f, emissionRate = 10f;
        public Color startColor = Color.white;
        bool m_Playing;
        public bool isPlaying { get { return m_Playing; } }
        public bool isStopped { get { return !m_Playing; } }
        public int particleCount;
        /// <summary>
        /// isPlaying stays true until Stop, even for a system that does not loop. Unity stops such
        /// a system once its duration has passed and its particles are gone.
        /// </summary>
        public void Play() { m_Playing = true; }
        public void Play(bool withChildren) { m_Playing = true; }
        public void Stop() { m_Playing = false; }
        public void Stop(bool withChildren) { m_Playing = false; }
        public void Clear() { particleCount = 0; }
        public void Emit(int count) { particleCount += count; }
    }
}
