/*
 * Checks Randomizer rules with no game running: blocked numbers stay out of later cycles and
 * repeating draws, Reset refills an exhausted pool, and SemiRandom gives no two equal draws in a
 * row.
 */
using System.Linq;
using EduUtils.GameUtil;
using UnityEngine;
using Xunit;

/// <summary>
/// The Randomizer rules no game's test reaches: blocks in later cycles and in repeating draws, Reset, SemiRandom.
/// </summary>
public class EduUtilsTests
{
    /// <summary>
    /// Makes n calls to getRandom, each with the same repeat flag.
    /// </summary>
    static int[] Draw(Randomizer r, int n, bool repeat = false) =>
        Enumerable.Range(0, n).Select(_ => r.getRandom(repeat)).ToArray();

    [Fact]
    public void Randomizer_blocks_survive_cycles()
    {
        Engine.Reset();
        var r = new Randomizer(0, 2);
        r.randomRule.addBlock(1);
        // Blocking 1 in 0..2 leaves two numbers, so both ends of the range can be drawn.
        Assert.Equal(2, r.randomRule.getNumbersLeft());
        // Ten draws go past several cycles of the two remaining numbers.
        Assert.DoesNotContain(1, Draw(r, 10));
        Assert.DoesNotContain(1, Draw(r, 10, true));
    }

    [Fact]
    public void Randomizer_exhausts_then_reset_or_semi_random_go_on()
    {
        Engine.Reset();
        var r = new Randomizer(0, 1);
        // Two draws use up 0..1.
        Draw(r, 2);
        Assert.Equal(0, r.randomRule.getNumbersLeft());
        r.randomRule.Reset();
        Assert.True(r.randomRule.hasNumbersLeft());
        var semi = Randomizer.CreateRandomizer<RandomizerRules.SemiRandom>(new int[3]);
        int[] run = Draw(semi, 30);
        // Over 30 draws, each value differs from the one before it.
        Assert.All(run.Zip(run.Skip(1), (a, b) => a != b), Assert.True);
        Assert.True(semi.randomRule.hasNumbersLeft());
    }
}
