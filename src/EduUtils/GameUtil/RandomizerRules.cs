using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.GameUtil
{
    /// <summary>
    /// The drawing rules a Randomizer follows over its range of whole numbers.
    /// </summary>
    public static class RandomizerRules
    {
        /// <summary>
        /// Base of every rule: the range, the values blocked by hand and the value drawn last.
        /// </summary>
        public abstract class Rule
        {
            private readonly HashSet<int> blocked = new HashSet<int>();
            private int min;
            private int max;
            private int last = -1;

            /// <summary>Keeps the value out of every later draw, across cycles.</summary>
            public void addBlock(int value)
            {
                blocked.Add(value);
            }

            /// <summary>The value drawn last, -1 before the first draw.</summary>
            public int getLastBlock()
            {
                return last;
            }

            /// <summary>Whether a draw can still give a value not drawn in this cycle.</summary>
            public bool hasNumbersLeft()
            {
                return getNumbersLeft() > 0;
            }

            /// <summary>How many values a draw can still give in this cycle.</summary>
            public virtual int getNumbersLeft()
            {
                return Free(null).Count;
            }

            /// <summary>Starts a new cycle; the values blocked by hand stay blocked.</summary>
            public virtual void Reset()
            {
            }

            internal void SetRange(int min, int max)
            {
                this.min = min;
                this.max = max;
            }

            internal abstract int Next(bool repeat);

            /// <summary>The values of the range neither blocked by hand nor in skip.</summary>
            protected List<int> Free(ICollection<int> skip)
            {
                var values = new List<int>();
                for (int v = min; v <= max; v++)
                {
                    if (!blocked.Contains(v) && (skip == null || !skip.Contains(v)))
                    {
                        values.Add(v);
                    }
                }
                return values;
            }

            /// <summary>Draws one of the values uniformly and remembers it as the last one.</summary>
            protected int Pick(List<int> values)
            {
                if (values.Count == 0)
                {
                    throw new System.InvalidOperationException("Randomizer: every value is blocked");
                }
                last = values[Random.Range(0, values.Count)];
                return last;
            }
        }

        /// <summary>
        /// The default rule: a non-repeating draw gives each value once per cycle, and a new cycle
        /// starts at the draw that finds none left; a repeating draw may give any unblocked value.
        /// </summary>
        public class NoRepeat : Rule
        {
            private readonly HashSet<int> drawn = new HashSet<int>();

            public override int getNumbersLeft()
            {
                return Free(drawn).Count;
            }

            public override void Reset()
            {
                drawn.Clear();
            }

            internal override int Next(bool repeat)
            {
                if (repeat)
                {
                    return Pick(Free(null));
                }
                List<int> values = Free(drawn);
                if (values.Count == 0)
                {
                    drawn.Clear();
                    values = Free(drawn);
                }
                int value = Pick(values);
                drawn.Add(value);
                return value;
            }
        }

        /// <summary>
        /// Random, never the same value twice in a row (unless it is the only one), never runs out.
        /// </summary>
        public class SemiRandom : Rule
        {
            internal override int Next(bool repeat)
            {
                List<int> values = Free(null);
                if (values.Count > 1)
                {
                    values.Remove(getLastBlock());
                }
                return Pick(values);
            }
        }
    }
}
