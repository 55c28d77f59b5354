using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using EduUtils.GameUtil;
using EduUtils.Interface;
using EduUtils.Visual;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// The example player: builds one game's or piece's objects (a builder in Scenes), runs frames of 1/60 s and plays
/// typed commands through the mouse and keys, as the Unity player and a child would.
/// </summary>
public class Player
{
    public const float FrameTime = 1 / 60f;

    /// <summary>The piece's own commands (set by its builder), beside the common ones.</summary>
    public readonly Dictionary<string, Action<string[]>> Commands = new Dictionary<string, Action<string[]>>();
    /// <summary>Run after every frame (a piece's builder may report what the frame changed).</summary>
    public Action AfterFrame;
    public MainGameScript Game { get; private set; }
    public bool Ended { get; private set; }

    static readonly string[] CommonCommands =
        { "click", "down", "up", "hover", "mouse", "press", "release", "key", "wait", "show", "quit" };

    public static IEnumerable<string> Names =>
        typeof(Scenes).GetMethods(BindingFlags.Public | BindingFlags.Static).Select(m => m.Name).OrderBy(n => n);

    /// <summary>Builds the named game or piece; null when there is no such name.</summary>
    public static Player Start(string name, int seed = 1)
    {
        MethodInfo builder = typeof(Scenes).GetMethod(name, BindingFlags.Public | BindingFlags.Static);
        if (builder == null)
        {
            return null;
        }
        Random.InitState(seed);
        var player = new Player();
        Engine.LoadScene(() => builder.Invoke(null, new object[] { player }));
        player.Game = Object.FindObjectsOfType<MainGameScript>().FirstOrDefault();
        return player;
    }

    /// <summary>Runs one command line; false once the game has ended or the player quits.</summary>
    public bool Execute(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return !Ended;
        }
        string[] args = words.Skip(1).ToArray();
        try
        {
            switch (words[0])
            {
                case "quit":
                    return false;
                case "click":
                    Click(Find(string.Join(" ", args)));
                    break;
                case "down":
                    Down(Find(string.Join(" ", args)));
                    break;
                case "up":
                case "release":
                    Release();
                    break;
                case "hover":
                    Hover(Find(string.Join(" ", args)));
                    break;
                case "mouse":
                    MoveMouse(new Vector3(Number(args[0]), Number(args[1])));
                    break;
                case "press":
                    Press();
                    break;
                case "key":
                    Key((KeyCode)Enum.Parse(typeof(KeyCode), args[0], true), Number(args[1]));
                    break;
                case "wait":
                    Wait(Number(args[0]));
                    break;
                case "show":
                    Show(args.Length == 0 ? null : Find(string.Join(" ", args)));
                    break;
                default:
                    if (!Commands.TryGetValue(words[0], out Action<string[]> command))
                    {
                        Console.WriteLine($"unknown command: {words[0]} (commands: {string.Join(", ", CommonCommands.Concat(Commands.Keys))})");
                        break;
                    }
                    command(args);
                    break;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException || e is OverflowException)
        {
            Console.WriteLine($"error: {e.Message}");
        }
        return !Ended;
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>One frame; the end is seen (and printed) as soon as the game records its die status.</summary>
    public void Frame()
    {
        if (Ended)
        {
            return;
        }
        Engine.Frame(FrameTime);
        AfterFrame?.Invoke();
        if (Game != null && Game.DieStatus.HasValue)
        {
            Ended = true;
            Engine.Print($"die({Game.DieStatus.Value})");
        }
    }

    public void Wait(float seconds)
    {
        for (float end = Time.time + seconds - 1e-4f; Time.time < end && !Ended;)
        {
            Frame();
        }
    }

    /// <summary>An active object by name, or by a path "Parent/Child"; throws ArgumentException when there is none.</summary>
    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
        {
            Transform t = go.name == parts[0] ? go.transform : null;
            for (int i = 1; i < parts.Length && t != null; i++)
            {
                t = t.Find(parts[i]);
            }
            if (t != null && t.gameObject.activeInHierarchy)
            {
                return t.gameObject;
            }
        }
        throw new ArgumentException($"no active object named {path}");
    }

    /// <summary>Where the pointer goes for an object: its collider's centre, else its position.</summary>
    static Vector3 PointOf(GameObject go)
    {
        Collider2D c = go.GetComponents<Collider2D>().FirstOrDefault(x => x.enabled);
        return c != null ? c.bounds.center : go.transform.position;
    }

    public void MoveMouse(Vector3 world)
    {
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(world));
        Frame();
    }

    public void Hover(GameObject go) => MoveMouse(PointOf(go));

    public void Press()
    {
        Input.SetMouseButton(0, true);
        Frame();
    }

    public void Release()
    {
        Input.SetMouseButton(0, false);
        Frame();
    }

    public void Down(GameObject go)
    {
        Hover(go);
        Press();
    }

    public void Click(GameObject go)
    {
        Down(go);
        Release();
    }

    public void Click(string path) => Click(Find(path));

    public void Key(KeyCode key, float seconds)
    {
        Input.SetKey(key, true);
        Wait(Math.Max(seconds, FrameTime));
        Input.SetKey(key, false);
        Frame();
    }

    /// <summary>Prints the active tree under an object (or every root): names, positions, the shown child of each sequence, lives.</summary>
    public void Show(GameObject go)
    {
        foreach (GameObject root in go != null ? new[] { go } : Engine.Roots.Where(r => r.activeInHierarchy))
        {
            Show(root.transform, "");
        }
    }

    static void Show(Transform t, string indent)
    {
        string line = $"{indent}{t.name} {t.position}";
        ObjectSequence seq = t.GetComponent<ObjectSequence>();
        if (seq != null)
        {
            line += $" child {seq.CurrentChildIndex}";
        }
        LifeHUD hud = t.GetComponent<LifeHUD>();
        if (hud != null)
        {
            line += $" lives {hud.lifes}";
        }
        Console.WriteLine(line);
        foreach (Transform child in t)
        {
            if (child.gameObject.activeSelf)
            {
                Show(child, indent + "  ");
            }
        }
    }

    public static int Main(string[] args)
    {
        int seedAt = Array.IndexOf(args, "--seed");
        int seed = seedAt >= 0 && seedAt + 1 < args.Length ? int.Parse(args[seedAt + 1]) : 1;
        string name = args.FirstOrDefault(a => !a.StartsWith("--") && (seedAt < 0 || a != args[seedAt + 1]));
        Player player = name == null ? null : Start(name, seed);
        if (player == null)
        {
            Console.WriteLine($"unknown name: {name} (names: {string.Join(", ", Names)})");
            return 2;
        }
        player.Frame();
        for (string line; !player.Ended && (line = Console.ReadLine()) != null;)
        {
            if (!player.Execute(line))
            {
                break;
            }
        }
        return 0;
    }
}
