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

    /// <summary>No script threw.</summary>
    protected void AssertNoExceptions() => Xunit.Assert.Empty(Engine.Exceptions);
}
