// The example's scenes: one public static method a game, named as the game's class, that creates
// just the objects the game's fields need, as the game's scene in Unity would. The helpers below
// are what the scenes share.
using System.Linq;
using System.Reflection;
using EduUtils.Interface;
using EduUtils.Visual;
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        public static string[] Names()
        {
            return typeof(Scenes).GetMethods(BindingFlags.Public | BindingFlags.Static)
                .Where(m => m.GetParameters().Length == 0 && m.ReturnType == typeof(void))
                .Select(m => m.Name).OrderBy(n => n).ToArray();
        }

        /// <summary>Clears the engine, seeds Random, builds the game's objects and starts the scene.</summary>
        public static void Build(string game, int seed)
        {
            Engine.Clear();
            UnityEngine.Random.InitState(seed);
            typeof(Scenes).GetMethod(game, BindingFlags.Public | BindingFlags.Static).Invoke(null, null);
            Engine.Play();
        }

        /// <summary>The first live component of type T in the scene.</summary>
        public static T Find<T>() where T : Component
        {
            foreach (GameObject go in Engine.Objects)
            {
                T c = go.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }

        internal static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        /// <summary>An object showing a sprite named for what it shows.</summary>
        internal static GameObject Shown(string name, GameObject parent = null, float x = 0, float y = 0, string sprite = null)
        {
            GameObject go = Obj(name, parent, x, y);
            go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = sprite ?? name };
            return go;
        }

        /// <summary>A shown object that can be clicked: a sprite and a box collider.</summary>
        internal static GameObject Button(string name, GameObject parent = null, float x = 0, float y = 0, string sprite = null)
        {
            GameObject go = Shown(name, parent, x, y, sprite);
            go.AddComponent<BoxCollider2D>();
            return go;
        }

        /// <summary>Children named for their frames; the first is shown, the others hidden.</summary>
        internal static GameObject[] Frames(GameObject parent, params string[] names)
        {
            GameObject[] frames = new GameObject[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                frames[i] = Shown(names[i], parent);
                frames[i].SetActive(i == 0);
            }
            return frames;
        }

        /// <summary>The inactive root that prefabs sit under, so that their copies are active.</summary>
        internal static GameObject Prefabs()
        {
            GameObject root = Obj("prefabs");
            root.SetActive(false);
            return root;
        }

        internal static AudioClip Clip(string name, float seconds = 0.5f)
        {
            return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
        }

        internal static ParticleSystem Particles(string name, GameObject parent = null, float seconds = 1f)
        {
            ParticleSystem ps = Obj(name, parent).AddComponent<ParticleSystem>();
            ps.duration = seconds;
            return ps;
        }

        /// <summary>An effect prefab: particles that play for their seconds, then the cleaner removes it.</summary>
        internal static ParticleSystemCleaner Effect(string name, GameObject prefabs, string particles, float seconds)
        {
            ParticleSystemCleaner effect = Obj(name, prefabs).AddComponent<ParticleSystemCleaner>();
            Particles(particles, effect.gameObject, seconds);
            return effect;
        }

        /// <summary>The life counter, with three lives.</summary>
        internal static LifeHUD Lives(float x = 0, float y = 0)
        {
            LifeHUD hud = Obj("lives", null, x, y).AddComponent<LifeHUD>();
            hud.lifes = 3;
            return hud;
        }

        /// <summary>The layer that the platform games stand on.</summary>
        internal const int GroundLayer = 8;

        /// <summary>A static box on the ground layer from left to right, its top at top.</summary>
        internal static GameObject Ground(string name, float left, float right, float top, float height, string sprite)
        {
            GameObject g = Button(name, null, (left + right) / 2, top - height / 2, sprite);
            g.layer = GroundLayer;
            g.GetComponent<BoxCollider2D>().size = new Vector2(right - left, height);
            return g;
        }

        /// <summary>Something to collect: tagged "collecatable", with a small trigger.</summary>
        internal static GameObject Collectable(string name, float x, float y, string sprite)
        {
            GameObject go = Shown(name, null, x, y, sprite);
            go.tag = "collecatable";
            CircleCollider2D c = go.AddComponent<CircleCollider2D>();
            c.radius = 0.3f;
            c.isTrigger = true;
            return go;
        }

        internal static Camera MainCamera(float x = 0, float y = 0)
        {
            GameObject go = Obj("camera", null, x, y);
            go.tag = "MainCamera";
            go.transform.position = new Vector3(x, y, -10);
            return go.AddComponent<Camera>();
        }
    }
}
