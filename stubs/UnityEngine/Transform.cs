// Stand-in for the Unity engine: Transform, the hierarchy and world values composed through the parents (turns about z).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lp, le, ls = Vector3.one; // local position, euler angles, scale

        // World placement: x' = a x + c y + tx, y' = b x + d y + ty; z adds up (scaled by the parents' z scale).
        struct Affine { public double a, b, c, d, tx, ty, tz, sz; }

        Affine World()
        {
            // Only the z euler angle turns the placement in this stub. Unity also rotates by the x
            // and y angles, which are stored here but never affect position or the other axes.
            CosSin(le.z, out double cos, out double sin);
            var l = new Affine { a = cos * ls.x, b = sin * ls.x, c = -sin * ls.y, d = cos * ls.y, tx = lp.x, ty = lp.y, tz = lp.z, sz = ls.z };
            if (parentT == null) return l;
            Affine p = parentT.World();
            return new Affine
            {
                a = p.a * l.a + p.c * l.b, b = p.b * l.a + p.d * l.b,
                c = p.a * l.c + p.c * l.d, d = p.b * l.c + p.d * l.d,
                tx = p.a * l.tx + p.c * l.ty + p.tx, ty = p.b * l.tx + p.d * l.ty + p.ty,
                tz = p.tz + p.sz * l.tz, sz = p.sz * l.sz
            };
        }

        static void CosSin(double deg, out double cos, out double sin)
        {
            deg %= 360;
            if (deg < 0) deg += 360;
            if (deg % 90 == 0)
            {
                int q = (int)(deg / 90);
                cos = q == 0 ? 1 : q == 2 ? -1 : 0;
                sin = q == 1 ? 1 : q == 3 ? -1 : 0;
                return;
            }
            double r = deg * Math.PI / 180;
            cos = Math.Cos(r);
            sin = Math.Sin(r);
        }

        static float Wrap(float a)
        {
            a %= 360f;
            if (a < 0) a += 360f;
            return a >= 360f ? 0f : a;
        }

        static Vector3 Wrap(Vector3 v) { return new Vector3(Wrap(v.x), Wrap(v.y), Wrap(v.z)); }

        Vector3 WorldEuler() { return parentT == null ? le : parentT.WorldEuler() + le; }

        public Vector3 position
        {
            get
            {
                Affine w = World();
                return new Vector3((float)w.tx, (float)w.ty, (float)w.tz);
            }
            set
            {
                if (parentT == null) { lp = value; return; }
                Affine p = parentT.World();
                double dx = value.x - p.tx, dy = value.y - p.ty, det = p.a * p.d - p.b * p.c;
                if (det == 0) return;
                lp = new Vector3((float)((p.d * dx - p.c * dy) / det), (float)((p.a * dy - p.b * dx) / det),
                    p.sz == 0 ? lp.z : (float)((value.z - p.tz) / p.sz));
            }
        }

        public Vector3 localPosition { get { return lp; } set { lp = value; } }

        // Read back in [0, 360) as Unity does.
        public Vector3 eulerAngles
        {
            get { return Wrap(WorldEuler()); }
            set { le = parentT == null ? value : value - parentT.WorldEuler(); }
        }

        public Vector3 localEulerAngles { get { return Wrap(le); } set { le = value; } }
        /// <summary>
        /// This stub's rotation has only a setter, and it goes through eulerAngles. Unity's
        /// Transform.rotation can also be read.
        /// </summary>
        public Quaternion rotation { set { eulerAngles = value.eulerAngles; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 lossyScale => parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls);

        public void Rotate(float xAngle, float yAngle, float zAngle) { le += new Vector3(xAngle, yAngle, zAngle); }

        // Setting the parent keeps the world position, rotation and scale.
        public Transform parent { get { return parentT; } set { SetParent(value, true); } }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p != null && p.destroyed) p = null;
            if (ReferenceEquals(p, parentT)) return;
            for (Transform t = p; t != null; t = t.parentT)
                if (ReferenceEquals(t, this)) return;
            Vector3 wp = position, we = WorldEuler(), wl = lossyScale;
            Reparent(p);
            if (worldPositionStays)
            {
                position = wp;
                eulerAngles = we;
                Vector3 pl = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(pl.x == 0 ? ls.x : wl.x / pl.x, pl.y == 0 ? ls.y : wl.y / pl.y, pl.z == 0 ? ls.z : wl.z / pl.z);
            }
            Engine.SyncTree(gameObject);
        }

        internal void Reparent(Transform p)
        {
            if (parentT != null) parentT.children.Remove(this);
            parentT = p;
            if (p != null) p.children.Add(this);
        }

        internal void CopyLocal(Transform t)
        {
            lp = t.lp;
            le = t.le;
            ls = t.ls;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new IndexOutOfRangeException("Transform child out of bounds");
            return children[index];
        }

        // A direct child by name.
        public Transform Find(string n) { return children.Find(c => c.name == n); }
    }
}
