// Stand-in for the Unity engine: camera, sprites, sound, animator and particles, kept as data that runs on the engine's clock.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The enabled camera of the first active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject g in Engine.objects)
                {
                    if (!g.CompareTag("MainCamera") || !g.activeInHierarchy) continue;
                    Camera c = g.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        // Screen units are world units; the point lies at the camera's z.
        public Vector3 ScreenToWorldPoint(Vector3 position) { return new Vector3(position.x, position.y, transform.position.z); }
    }

    public class Renderer : Component
    {
        static readonly List<string> layers = new List<string> { "Default" };
        string layerName = "Default";

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        public string sortingLayerName
        {
            get { return layerName; }
            set
            {
                layerName = value ?? "Default";
                if (!layers.Contains(layerName)) layers.Add(layerName);
            }
        }

        public int sortingLayerID
        {
            get { return layers.IndexOf(layerName); }
            set { layerName = value >= 0 && value < layers.Count ? layers[value] : "Default"; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public SpriteMaskInteraction maskInteraction { get; set; }
    }

    // Made with `new Sprite { name = "..." }`: only its name matters here.
    public class Sprite : Object { }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { }
    }

    public sealed class AudioClip : Object
    {
        AudioClip() { }

        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }

    // Playing is a span of engine time: isPlaying until the clip's length has passed, unless it loops.
    public class AudioSource : Behaviour
    {
        [NonSerialized] bool playing;
        [NonSerialized] double start;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        public bool isPlaying => playing && live && clip != null && (loop || Engine.Now - start < clip.length);

        public void Play()
        {
            if (!live) return; // Unity: a disabled or inactive source does not play
            playing = clip != null;
            start = Engine.Now;
        }

        public void Stop() { playing = false; }

        internal override void EngineDisable() { playing = false; }
    }

    // The clips stand for the controller's states; the first is the default one, played whenever the
    // animator is enabled. Events call their function (SendMessage) when the clip time passes them.
    public class Animator : Behaviour
    {
        public AnimationClip[] clips = new AnimationClip[0];

        [NonSerialized] AnimationClip clip;
        [NonSerialized] float t;
        [NonSerialized] bool done;

        public void Play(string stateName) { Play(stateName, -1); }

        public void Play(string stateName, int layer)
        {
            Begin(Array.Find(clips, c => c != null && c.name == stateName));
        }

        internal override void EngineEnable()
        {
            AnimationClip first = clips.Length > 0 ? clips[0] : null;
            Begin(first);
        }

        void Begin(AnimationClip c)
        {
            clip = c;
            t = 0;
            done = false;
        }

        internal void Step(float dt)
        {
            if (clip == null || done) return;
            AnimationClip c = clip;
            float next = t + dt;
            bool end = next >= c.length;
            foreach (AnimationEvent e in c.events)
            {
                if (e.time < t || (e.time >= next && !end)) continue;
                gameObject.SendMessage(e.functionName);
                if (clip != c || !live) return; // the event changed the animator
            }
            t = end ? c.length : next;
            done = end;
        }
    }

    public class AnimationClip : Object
    {
        readonly List<AnimationEvent> list = new List<AnimationEvent>();

        public float length { get; set; }

        public AnimationEvent[] events
        {
            get { return list.ToArray(); }
        }

        public void AddEvent(AnimationEvent evt)
        {
            int i = list.FindLastIndex(e => e.time <= evt.time);
            list.Insert(i + 1, evt);
        }
    }

    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
    }

    // Plays for its duration from the moment its object is active (or Play); IsAlive() is false after.
    public class ParticleSystem : Component
    {
        [NonSerialized] bool playing;
        [NonSerialized] double start;

        public float duration { get; set; } = 5f;

        public bool isPlaying => playing && live && Engine.Now - start < duration;

        public bool IsAlive() { return IsAlive(true); }

        public bool IsAlive(bool withChildren)
        {
            if (isPlaying) return true;
            if (withChildren)
                foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
                    if (ps != this && ps.isPlaying) return true;
            return false;
        }

        public void Play()
        {
            if (!live) return;
            playing = true;
            start = Engine.Now;
        }

        internal override void EngineEnable() { Play(); }
        internal override void EngineDisable() { playing = false; }
    }
}
