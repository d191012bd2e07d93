// Stand-in for the Unity engine: MonoBehaviour (messages, Invoke, coroutines) and the yield instructions.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Messages are found by name (public or private, also in base classes) and sent by the engine.
        internal override void EngineAwake() { Engine.Call(this, "Awake", null, false); }
        internal override void EngineEnable() { Engine.Call(this, "OnEnable", null, false); }
        internal override void EngineDisable() { Engine.Call(this, "OnDisable", null, false); }
        internal override void EngineDestroy() { Engine.Call(this, "OnDestroy", null, false); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }

        // Runs the routine at once up to its first yield; null (and nothing) when the object is inactive.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null || destroyed || !gameObject.activeInHierarchy) return null;
            var co = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(co);
            Engine.Resume(co);
            return co;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }

        public void StopAllCoroutines() { Engine.StopCoroutines(this); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, fixedStep; // fixedStep: waits for the next FixedUpdate
        internal int frame;            // the frame it yielded in; it resumes in a later one
        internal double until;         // and not before this time
    }
}
