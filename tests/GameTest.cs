using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base of the tests that start a game or piece as the example player does: it records every line printed
/// (Debug.Log, sounds, die) and fails a test whose scripts threw.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> Log = new List<string>();

    protected GameTest()
    {
        Engine.Printed += Log.Add;
    }

    public void Dispose()
    {
        Engine.Printed -= Log.Add;
    }

    /// <summary>Builds the named game or piece with the example's builder and runs its first frame.</summary>
    protected Player Start(string name, int seed = 1)
    {
        Player player = Player.Start(name, seed);
        player.Frame();
        return player;
    }

    protected bool Logged(string text) => Log.Any(line => line.Contains(text));

    protected int Count(string text) => Log.Count(line => line.Contains(text));

    /// <summary>How many printed lines are exactly that line.</summary>
    protected int Lines(string line) => Log.Count(l => l == line);

    /// <summary>Runs frames until the condition holds; fails after max seconds or at the end of the game.</summary>
    protected static void WaitUntil(Player p, Func<bool> condition, float max = 10)
    {
        for (float end = Time.time + max; !condition(); p.Frame())
        {
            Xunit.Assert.True(Time.time < end && !p.Ended, "waited in vain");
        }
    }

    /// <summary>The lives left on the game's LifeHUD field.</summary>
    protected static int Lives(Player p, string field) => Build.Get<EduUtils.GameUtil.LifeHUD>(p.Game, field).lifes;

    /// <summary>The game has ended with that status (the player's last line).</summary>
    protected void AssertEnd(int status) => Xunit.Assert.Equal($"die({status})", Log.Last());

    /// <summary>No script threw.</summary>
    protected void AssertNoExceptions() => Xunit.Assert.Empty(Engine.Exceptions);
}
