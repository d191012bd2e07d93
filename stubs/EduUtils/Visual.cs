// Replacement for the EduUtils library: object sequences, particle end events, timing and geometry helpers, follower camera.
using UnityEngine;

namespace EduUtils.Visual
{
    // Shows one of its direct children at a time. Children are read from the transform on each use,
    // so it works before Awake and on inactive objects. Until an index is set, the current child is
    // the first active one (or 0).
    public class ObjectSequence : MonoBehaviour
    {
        int current = -1;

        public GameObject[] children
        {
            get
            {
                GameObject[] result = new GameObject[transform.childCount];
                for (int i = 0; i < result.Length; i++) result[i] = transform.GetChild(i).gameObject;
                return result;
            }
        }

        public uint CurrentChildIndex
        {
            get
            {
                if (current >= 0) return (uint)current;
                GameObject[] c = children;
                for (int i = 0; i < c.Length; i++)
                    if (c[i].activeSelf) return (uint)i;
                return 0;
            }
        }

        public GameObject CurrentChild
        {
            get
            {
                GameObject[] c = children;
                uint i = CurrentChildIndex;
                return i < c.Length ? c[i] : null;
            }
        }

        public void setCurrentChildIndex(uint index) { setCurrentChildIndex((int)index); }

        public void setCurrentChildIndex(int index)
        {
            GameObject[] c = children;
            if (index < 0 || index >= c.Length)
                throw new System.ArgumentOutOfRangeException("index", "ObjectSequence " + name + " has " + c.Length + " children, asked for " + index);
            current = index;
            for (int i = 0; i < c.Length; i++)
                if (i != index) c[i].SetActive(false);
            c[index].SetActive(true);
        }
    }

    public class ParticleSystemEvent : MonoBehaviour
    {
        public delegate void ParticlySystemDoneDelegate(ParticleSystemEvent target);
        public event ParticlySystemDoneDelegate ParticleSystemDone;

        protected void RaiseParticleSystemDone()
        {
            ParticlySystemDoneDelegate handler = ParticleSystemDone;
            if (handler != null) handler(this);
        }
    }

    // Raises ParticleSystemDone and destroys its object once none of its particle systems is alive.
    public class ParticleSystemCleaner : ParticleSystemEvent
    {
        bool done;

        void Update()
        {
            if (done) return;
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
                if (ps.IsAlive()) return;
            done = true;
            RaiseParticleSystemDone();
            Destroy(gameObject);
        }
    }

    [System.Serializable]
    public class TimeCalculator
    {
        public float speed;
        public float multiplier;

        public TimeCalculator(float speed, float multiplier)
        {
            this.speed = speed;
            this.multiplier = multiplier;
        }

        public float calcTime(Vector3 from, Vector3 to)
        {
            return Vector3.Distance(from, to) / speed * multiplier;
        }
    }

    public static class Geom
    {
        public static Vector3 getMidPont(Vector3 a, Vector3 b)
        {
            return (a + b) / 2f;
        }

        public static float normalRotation(float angle)
        {
            angle %= 360f;
            if (angle < 0) angle += 360f;
            return angle >= 360f ? 0f : angle;
        }
    }

    // Keeps its x on the target's x.
    public class FollowerCam : MonoBehaviour
    {
        public Transform target;

        void LateUpdate()
        {
            if (target == null) return;
            Vector3 p = transform.position;
            transform.position = new Vector3(target.position.x, p.y, p.z);
        }
    }
}
