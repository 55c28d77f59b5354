using System.Collections;

namespace EduUtils.GameUtil
{
    /// <summary>
    /// Draws whole numbers from min to max, both included, following its rule (by default each
    /// value once per cycle).
    /// </summary>
    public class Randomizer
    {
        private readonly bool repeat;

        /// <summary>Values from min to max inclusive; getRandom() does not repeat within a cycle.</summary>
        public Randomizer(int min, int max) : this(min, max, false)
        {
        }

        /// <summary>Values from min to max inclusive; repeat is what getRandom() passes to getRandom(bool).</summary>
        public Randomizer(int min, int max, bool repeat) : this(min, max, repeat, new RandomizerRules.NoRepeat())
        {
        }

        /// <summary>The indices of the collection, 0 to Count - 1.</summary>
        public Randomizer(ICollection items) : this(items, false)
        {
        }

        public Randomizer(ICollection items, bool repeat) : this(0, items.Count - 1, repeat)
        {
        }

        private Randomizer(int min, int max, bool repeat, RandomizerRules.Rule rule)
        {
            this.repeat = repeat;
            randomRule = rule;
            rule.SetRange(min, max);
        }

        /// <summary>The rule the draws follow; it also holds the blocks and the last value.</summary>
        public RandomizerRules.Rule randomRule { get; }

        /// <summary>A randomizer over the indices of the collection that follows the rule TRule.</summary>
        public static Randomizer CreateRandomizer<TRule>(ICollection items) where TRule : RandomizerRules.Rule, new()
        {
            return new Randomizer(0, items.Count - 1, false, new TRule());
        }

        public int getRandom()
        {
            return getRandom(repeat);
        }

        /// <summary>
        /// Draws a value: with repeat false, one not drawn yet in this cycle; with repeat true, any
        /// value not blocked by hand.
        /// </summary>
        public int getRandom(bool repeat)
        {
            return randomRule.Next(repeat);
        }
    }
}
