// Stand-in for the Unity engine: the host's player loop (Engine, not Unity's API) with Time, Input and Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Engine
    {
        internal const float FrameTime = 1f / 60f;
        static TextWriter output;

        // Where Debug writes; Console.Out (the current one) unless set.
        public static TextWriter Output { get { return output ?? Console.Out; } set { output = value; } }
        public static event Action<float> TweenStep;
        public static event Action SceneCleared;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static readonly List<KeyValuePair<KeyCode, bool>> keyEvents = new List<KeyValuePair<KeyCode, bool>>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        static bool loading = true, inFixed;
        static int frame, fixedSteps;
        static int mouseEvent;             // 1 press, 2 release, in the next frame
        static Func<GameObject> pointerHit; // what the pointer is over
        static GameObject pressed;

        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double due, rate;
            public bool dead;
        }

        internal static double Now => inFixed ? fixedSteps * (double)Time.fixedDeltaTime : frame * (double)FrameTime;
        internal static bool InFixed => inFixed;

        public static IEnumerable<GameObject> Objects => objects.ToArray();

        // ---- the host's controls ----

        public static void Clear()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            keyEvents.Clear();
            Input.Reset();
            frame = fixedSteps = mouseEvent = 0;
            pointerHit = null;
            pressed = null;
            inFixed = false;
            loading = true;
            Physics2D.Clear();
            SceneCleared?.Invoke();
        }

        // Ends loading: Awake then OnEnable for every component active in the hierarchy, in creation order.
        public static void Play()
        {
            if (!loading) return;
            loading = false;
            foreach (Component c in components.ToArray()) Sync(c);
        }

        public static void Run(float seconds)
        {
            if (loading) Play();
            int n = (int)Math.Round(seconds / FrameTime, MidpointRounding.AwayFromZero);
            for (int i = 0; i < n; i++) Frame();
        }

        public static void Frame()
        {
            if (loading) Play();
            frame++;
            RunStarts();
            while ((fixedSteps + 1) * (double)Time.fixedDeltaTime <= frame * (double)FrameTime + 1e-9)
            {
                fixedSteps++;
                inFixed = true;
                foreach (MonoBehaviour m in Running()) if (m.live) Call(m, "FixedUpdate", null, false);
                Physics2D.Step(Time.fixedDeltaTime);
                foreach (Coroutine co in coroutines.ToArray())
                    if (co.fixedStep && !co.done) { co.fixedStep = false; Resume(co); }
                inFixed = false;
            }
            ApplyInput();
            RunStarts();
            foreach (MonoBehaviour m in Running()) if (m.live) Call(m, "Update", null, false);
            RunInvokes();
            RunCoroutines();
            try { TweenStep?.Invoke(Time.deltaTime); }
            catch (Exception e) { LogException(e); }
            foreach (Component c in components.ToArray())
                if (c is Animator a && a.live) a.Step(Time.deltaTime);
            foreach (MonoBehaviour m in Running()) if (m.live) Call(m, "LateUpdate", null, false);
            RunDestroys();
            Input.EndFrame();
            coroutines.RemoveAll(co => co.done);
        }

        // Pointer on go, press, a frame, release, a frame.
        public static void Click(GameObject go)
        {
            Vector3 p = go ? go.transform.position : Input.mousePosition;
            PressRelease(new Vector2(p.x, p.y), () => Clickable(go) ? go : null);
        }

        public static void ClickAt(Vector2 world)
        {
            PressRelease(world, () =>
            {
                Collider2D c = Physics2D.TopmostAt(world);
                return c != null && Clickable(c.gameObject) ? c.gameObject : null;
            });
        }

        public static void KeyDown(KeyCode key) { keyEvents.Add(new KeyValuePair<KeyCode, bool>(key, true)); }
        public static void KeyUp(KeyCode key) { keyEvents.Add(new KeyValuePair<KeyCode, bool>(key, false)); }

        public static GameObject Find(string name)
        {
            foreach (GameObject g in objects)
                if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }

        // One line per active object with a SpriteRenderer or a Collider2D.
        public static string Dump()
        {
            var sb = new StringBuilder();
            foreach (GameObject g in objects)
            {
                if (!g.activeInHierarchy) continue;
                SpriteRenderer sr = g.GetComponent<SpriteRenderer>();
                Collider2D[] cols = g.GetComponents<Collider2D>();
                Vector3 ls = g.transform.lossyScale; // scaled to nothing: not on the screen
                bool shown = sr != null && sr.enabled && ls.x != 0 && ls.y != 0;
                if (!shown && cols.Length == 0) continue;
                Vector3 p = g.transform.position;
                sb.Append(g.name).Append(' ').Append(string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00})", p.x, p.y));
                if (shown && sr.sprite != null) sb.Append(' ').Append(sr.sprite.name);
                if (shown && sr.color.a < 1f) sb.Append(string.Format(CultureInfo.InvariantCulture, " alpha {0:0.00}", sr.color.a));
                if (cols.Length > 0 && Array.TrueForAll(cols, c => !c.enabled)) sb.Append(" collider off");
                sb.Append('\n');
            }
            return sb.ToString();
        }

        // ---- life cycle ----

        internal static void Attach(GameObject g, Component c)
        {
            c.go = g;
            g.components.Add(c);
            components.Add(c);
        }

        // Brings a component in line with its object: Awake on first activity, then OnEnable/OnDisable.
        internal static void Sync(Component c)
        {
            if (loading || c.destroyed || c.go == null) return;
            if (!c.awoken && c.go.activeInHierarchy)
            {
                c.awoken = true;
                c.EngineAwake();
            }
            bool active = !c.destroyed && c.go.activeInHierarchy;
            bool live = c.awoken && active && (!(c is Behaviour b) || b.on);
            if (live && !c.live)
            {
                c.live = true;
                c.EngineEnable();
            }
            else if (!live && c.live)
            {
                c.live = false;
                c.EngineDisable();
            }
            if (!active && c is MonoBehaviour m) StopCoroutines(m);
        }

        internal static void SyncTree(GameObject g)
        {
            foreach (Component c in g.components.ToArray()) Sync(c);
            foreach (Transform t in g.transform.children.ToArray()) SyncTree(t.gameObject);
        }

        static List<MonoBehaviour> Running()
        {
            var list = new List<MonoBehaviour>();
            foreach (Component c in components)
                if (c is MonoBehaviour m && m.started) list.Add(m);
            return list;
        }

        static void RunStarts()
        {
            for (bool again = true; again;)
            {
                again = false;
                foreach (Component c in components.ToArray())
                    if (c is MonoBehaviour m && m.live && !m.started)
                    {
                        m.started = again = true;
                        Call(m, "Start", null, false);
                    }
            }
        }

        static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            if (methods.TryGetValue((type, name, withArg), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int n = mi.GetParameters().Length;
                    if (mi.Name != name || n > 1 || mi.ContainsGenericParameters) continue;
                    if (found == null || n == (withArg ? 1 : 0)) found = mi;
                }
            methods[(type, name, withArg)] = found;
            return found;
        }

        // Calls a message on a script; an exception is written out and the loop goes on, as in Unity.
        internal static bool Call(MonoBehaviour m, string name, object arg, bool withArg)
        {
            MethodInfo mi = FindMethod(m.GetType(), name, withArg);
            if (mi == null) return false;
            ParameterInfo[] ps = mi.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                args = new[] { withArg ? arg : pt.IsValueType ? Activator.CreateInstance(pt) : null };
            }
            try
            {
                if (mi.Invoke(m, args) is IEnumerator routine) m.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { LogException(e); }
            return true;
        }

        internal static void LogException(Exception e)
        {
            string at = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
            Debug.LogError(e.GetType().Name + ": " + e.Message + (at.Length > 0 ? " " + at : ""));
        }

        // ---- invokes ----

        internal static void AddInvoke(MonoBehaviour m, string method, float time, float rate)
        {
            if (FindMethod(m.GetType(), method, false) == null)
            {
                Debug.LogError("Trying to Invoke method: " + m.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            invokes.Add(new Invocation { owner = m, method = method, due = Now + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour m, string method)
        {
            foreach (Invocation i in invokes)
                if (ReferenceEquals(i.owner, m) && (method == null || i.method == method)) i.dead = true;
        }

        // Invokes go on while their object is inactive or disabled (as in Unity), not after it is destroyed.
        static void RunInvokes()
        {
            List<Invocation> due = invokes.FindAll(i => !i.dead && i.due <= Now + 1e-9).OrderBy(i => i.due).ToList(); // stable
            foreach (Invocation i in due)
            {
                if (i.dead) continue;
                if (i.owner.destroyed) { i.dead = true; continue; }
                if (i.rate > 0) i.due += i.rate; else i.dead = true;
                Call(i.owner, i.method, null, false);
            }
            invokes.RemoveAll(i => i.dead);
        }

        // ---- coroutines ----

        internal static void Resume(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e)
            {
                co.done = true;
                LogException(e);
                return;
            }
            object y = co.routine.Current;
            co.frame = frame;
            co.until = 0;
            // Only WaitForSeconds and WaitForFixedUpdate are told apart here. Every other yielded
            // value, a Coroutine or WaitForEndOfFrame included, just resumes on a later frame.
            // Unity instead waits for a yielded Coroutine to finish, and resumes after
            // WaitForEndOfFrame at the end of the same frame.
            co.fixedStep = y is WaitForFixedUpdate;
            if (y is WaitForSeconds w) co.until = Now + w.seconds;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.fixedStep || co.frame >= frame || co.until > Now + 1e-9) continue;
                if (co.owner.destroyed) { co.done = true; continue; }
                Resume(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour m)
        {
            foreach (Coroutine co in coroutines)
                if (ReferenceEquals(co.owner, m)) co.done = true;
        }

        // ---- destroying ----

        internal static void AddDestroy(Object o, float t)
        {
            // A Transform is skipped here without a word, whereas Unity logs an error that
            // destroying the transform component is not allowed.
            if ((object)o == null || o.destroyed || o is Transform) return;
            destroys.Add(new KeyValuePair<Object, double>(o, Now + t));
        }

        static void RunDestroys()
        {
            while (true)
            {
                List<KeyValuePair<Object, double>> due = destroys.FindAll(d => d.Value <= Now + 1e-9);
                if (due.Count == 0) return;
                destroys.RemoveAll(d => d.Value <= Now + 1e-9);
                foreach (KeyValuePair<Object, double> d in due) DestroyNow(d.Key);
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                DestroyTree(g);
                if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
            }
            else if (o is Component c) DestroyComponent(c);
            else o.destroyed = true;
        }

        static void DestroyTree(GameObject g)
        {
            foreach (Component c in g.components.ToArray()) DestroyComponent(c);
            foreach (Transform t in g.transform.children.ToArray()) DestroyTree(t.gameObject);
            g.destroyed = true;
            objects.Remove(g);
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.live)
            {
                c.live = false;
                c.EngineDisable();
            }
            if (c.awoken) c.EngineDestroy();
            c.destroyed = true;
            components.Remove(c);
            if (!(c is Transform)) c.go.components.Remove(c);
            if (c is MonoBehaviour m)
            {
                StopCoroutines(m);
                CancelInvoke(m, null);
            }
        }

        // ---- input ----

        static bool Clickable(GameObject g)
        {
            if (!g || !g.activeInHierarchy) return false;
            foreach (Collider2D c in g.GetComponents<Collider2D>())
                if (c.enabled) return true;
            return false;
        }

        static void PressRelease(Vector2 p, Func<GameObject> hit)
        {
            if (loading) Play();
            Input.mouse = new Vector3(p.x, p.y, 0);
            pointerHit = hit;
            mouseEvent = 1;
            Frame();
            mouseEvent = 2;
            Frame();
        }

        // Keys: one change per key and frame, in order; mouse: Unity's OnMouseDown, OnMouseUpAsButton, OnMouseUp.
        static void ApplyInput()
        {
            var touched = new HashSet<KeyCode>();
            int n = 0;
            for (; n < keyEvents.Count && touched.Add(keyEvents[n].Key); n++)
                Input.SetKey(keyEvents[n].Key, keyEvents[n].Value);
            keyEvents.RemoveRange(0, n);

            int ev = mouseEvent;
            mouseEvent = 0;
            if (ev == 1)
            {
                Input.SetMouse(true);
                pressed = pointerHit?.Invoke();
                if (pressed) pressed.SendMessage("OnMouseDown");
            }
            else if (ev == 2)
            {
                Input.SetMouse(false);
                GameObject down = pressed;
                pressed = null;
                if (!down) return;
                if (ReferenceEquals(pointerHit?.Invoke(), down)) down.SendMessage("OnMouseUpAsButton");
                down.SendMessage("OnMouseUp");
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Always 1/60 per frame (0.02 inside a fixed step), however much real time passes. In
        /// Unity it is the measured duration of the last frame, scaled by Time.timeScale; here
        /// there is no scaling.
        /// </summary>
        public static float deltaTime => Engine.InFixed ? fixedDeltaTime : Engine.FrameTime;
        public static float time => (float)Engine.Now;
        /// <summary>
        /// Fixed and read-only here, while in Unity 0.02 is only the default and scripts can set
        /// it.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
    }

    public static class Input
    {
        internal static Vector3 mouse;
        static bool held, down, up;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

        /// <summary>
        /// Holds the world point passed to Click or ClickAt, not Unity's pixel screen coordinates.
        /// It keeps the last click and is zero after Clear.
        /// </summary>
        public static Vector3 mousePosition => mouse;
        /// <summary>
        /// Only button 0 can report here; buttons 1 and 2, which Unity reports as right and middle,
        /// always give false.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        internal static void SetMouse(bool press)
        {
            if (press == held) return;
            held = press;
            if (press) down = true; else up = true;
        }

        internal static void SetKey(KeyCode key, bool press)
        {
            if (press ? keys.Add(key) : keys.Remove(key)) (press ? keysDown : keysUp).Add(key);
        }

        internal static void EndFrame()
        {
            down = up = false;
            keysDown.Clear();
            keysUp.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            held = false;
            keys.Clear();
            mouse = Vector3.zero;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Write("Error: " + message); }

        /// <summary>
        /// Each message becomes one plain line on Output. Unity's console adds a stack trace and
        /// tells errors apart by log type, not by an "Error: " prefix.
        /// </summary>
        static void Write(string line) { Engine.Output.WriteLine(line); }
    }
}
