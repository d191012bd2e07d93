// Replacement for the EduUtils library: randomizers and their rules, grid helpers.
using System;
using System.Collections.Generic;
using UnityEngine;
using EduUtils.GameUtil.RandomizerRules;

namespace EduUtils.GameUtil
{
    // Hands out numbers from min..max (inclusive) as its rule decides.
    public abstract class RandomRule
    {
        protected int min, max;

        internal void Init(int min, int max)
        {
            this.min = min;
            this.max = max;
            Reset();
        }

        public abstract bool hasNumbersLeft();
        public abstract void Reset();
        public abstract int next();
    }

    public class Randomizer
    {
        public RandomRule randomRule;
        public bool autoReset;

        public Randomizer(int min, int max, bool autoReset = true) : this(min, max, autoReset, new UniqueRandom()) { }

        public Randomizer(Array items, bool autoReset = true) : this(0, items.Length - 1, autoReset, new UniqueRandom()) { }

        Randomizer(int min, int max, bool autoReset, RandomRule rule)
        {
            this.autoReset = autoReset;
            randomRule = rule;
            rule.Init(min, max);
        }

        public static Randomizer CreateRandomizer<TRule>(Array items, bool autoReset = true) where TRule : RandomRule, new()
        {
            return new Randomizer(0, items.Length - 1, autoReset, new TRule());
        }

        // An empty pool is refilled first when this randomizer or the call allows it; otherwise this throws.
        public int getRandom(bool autoReset = true)
        {
            if (!randomRule.hasNumbersLeft())
            {
                if (!this.autoReset && !autoReset)
                    throw new InvalidOperationException("Randomizer has no numbers left");
                randomRule.Reset();
                if (!randomRule.hasNumbersLeft())
                    throw new InvalidOperationException("Randomizer has an empty range");
            }
            return randomRule.next();
        }
    }

    [Serializable]
    public struct GridPoint
    {
        public int x; // row
        public int y; // column

        public GridPoint(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    [Serializable]
    public class MultiDimensionalGameObjectArray
    {
        public GameObject[] elements = new GameObject[0];

        public MultiDimensionalGameObjectArray(GameObject[] elements) { this.elements = elements; }

        public GameObject this[int index] { get { return elements[index]; } }
    }

    // A grid read from the hierarchy: this object > row objects > cell objects; row 0 is the top.
    public class GridRep : MonoBehaviour
    {
        MultiDimensionalGameObjectArray[] cells;

        MultiDimensionalGameObjectArray[] Cells
        {
            get
            {
                if (cells == null || cells.Length != transform.childCount)
                {
                    cells = new MultiDimensionalGameObjectArray[transform.childCount];
                    for (int r = 0; r < cells.Length; r++)
                    {
                        Transform row = transform.GetChild(r);
                        GameObject[] e = new GameObject[row.childCount];
                        for (int c = 0; c < e.Length; c++) e[c] = row.GetChild(c).gameObject;
                        cells[r] = new MultiDimensionalGameObjectArray(e);
                    }
                }
                return cells;
            }
        }

        public MultiDimensionalGameObjectArray this[int row] { get { return Cells[row]; } }

        public int Length { get { return Cells.Length; } }
        public int rows { get { return Cells.Length; } }
        public int cols { get { return Cells.Length > 0 ? Cells[0].elements.Length : 0; } }

        public bool hasAbove(GridPoint p) { return p.x > 0; }
        public bool hasBelow(GridPoint p) { return p.x < rows - 1; }
        public bool hasToLeft(GridPoint p) { return p.y > 0; }
        public bool hasToRight(GridPoint p) { return p.y < cols - 1; }

        bool inside(int x, int y) { return x >= 0 && x < rows && y >= 0 && y < cols; }

        public bool isNeighbor(GridPoint a, GridPoint b)
        {
            return Math.Abs(a.x - b.x) + Math.Abs(a.y - b.y) == 1;
        }

        public List<GridPoint> getNeighbors(GridPoint p, bool diagonals)
        {
            List<GridPoint> result = new List<GridPoint>();
            for (int dx = -1; dx <= 1; dx++)
                for (int dy = -1; dy <= 1; dy++)
                {
                    if (dx == 0 && dy == 0) continue;
                    if (!diagonals && dx != 0 && dy != 0) continue;
                    if (inside(p.x + dx, p.y + dy)) result.Add(new GridPoint(p.x + dx, p.y + dy));
                }
            return result;
        }
    }
}

namespace EduUtils.GameUtil.RandomizerRules
{
    // The default rule: each number once, in random order, until Reset.
    public class UniqueRandom : RandomRule
    {
        readonly List<int> pool = new List<int>();

        public override bool hasNumbersLeft() { return pool.Count > 0; }

        public override void Reset()
        {
            pool.Clear();
            for (int i = min; i <= max; i++) pool.Add(i);
        }

        public override int next()
        {
            if (pool.Count == 0) throw new InvalidOperationException("Randomizer has no numbers left");
            int i = UnityEngine.Random.Range(0, pool.Count);
            int n = pool[i];
            pool.RemoveAt(i);
            return n;
        }
    }

    // Never runs out and never gives the same number twice running.
    public class SemiRandom : RandomRule
    {
        int last;
        bool hasLast;

        public override bool hasNumbersLeft() { return max >= min; }

        public override void Reset() { } // nothing to refill; the last number is kept, so a Reset never allows a repeat

        public override int next()
        {
            if (max < min) throw new InvalidOperationException("Randomizer has an empty range");
            int n;
            if (!hasLast || max == min) n = UnityEngine.Random.Range(min, max + 1);
            else
            {
                n = UnityEngine.Random.Range(min, max);
                if (n >= last) n++;
            }
            last = n;
            hasLast = true;
            return n;
        }
    }
}
