using System.Globalization;
using EduUtils.Interface.VirtualRevista.Areas.Internal;
using Microsoft.Win32;
using UnityEngine;

/// <summary>
/// The builders: one a game or standalone piece, named as the game's MainGameScript class or the piece is; the player
/// finds them by name.
/// </summary>
public static partial class Scenes
{
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    public static void AndroidSecondaryStorage(Player p)
    {
        p.Commands["set"] = a => global::AndroidSecondaryStorage.SetKey(a[0], string.Join(" ", a, 1, a.Length - 1));
        p.Commands["get"] = a => Engine.Print(global::AndroidSecondaryStorage.GetKey(a[0], string.Join(" ", a, 1, a.Length - 1)));
        p.Commands["exists"] = a => Engine.Print(global::AndroidSecondaryStorage.Exists(a[0]).ToString());
    }

    public static void WindowsUUIDProvider(Player p)
    {
        // Windows keeps the machine GUID here; Mono's registry starts empty, so the player writes one as Windows would have it.
        const string cryptography = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Cryptography";
        if (Registry.GetValue(cryptography, "MachineGuid", null) == null)
        {
            Registry.SetValue(cryptography, "MachineGuid", System.Guid.NewGuid().ToString());
        }
        var provider = new global::WindowsUUIDProvider();
        provider.IDRecived += id => Engine.Print("ID: " + id);
        p.Commands["request"] = a => provider.RequestID();
    }

    public static void VirtualBookMetadataGenerator(Player p)
    {
        var generator = ScriptableObject.CreateInstance<global::VirtualBookMetadataGenerator>();
        p.Commands["generate"] = a => Engine.Print(generator.Generate(
            new DrawnArea { Side = (DrawnArea.DrawingAreaPage)System.Enum.Parse(typeof(DrawnArea.DrawingAreaPage), a[0], true) },
            int.Parse(a[1]), int.Parse(a[2])));
    }

    public static void ClickablePageArea(Player p)
    {
        var area = new GameObject("Area").AddComponent<global::ClickablePageArea>();
        // The events are printed after the frame, with the overlay colour the area has set by then; OVER repeats every
        // hovered frame, so a repeat of the line just printed is left out.
        var events = new System.Collections.Generic.List<string>();
        string last = null;
        area.OnAreaClick += m => events.Add("OnAreaClick " + m);
        area.OnAreaOver += m => events.Add("OnAreaOver " + m);
        area.OnAreaExit += () => events.Add("OnAreaExit");
        p.AfterFrame = () =>
        {
            foreach (string e in events)
            {
                string line = $"{e} overlay {area.GetComponent<SpriteRenderer>().color}";
                if (line != last)
                {
                    Engine.Print(line);
                }
                last = line;
            }
            events.Clear();
        };
        p.Commands["init"] = a => area.InitArea(new Rect(F(a[0]), F(a[1]), F(a[2]), F(a[3])), a[4]);
    }

    public static void UGSInit(Player p)
    {
        new GameObject("UGSInit").AddComponent<global::UGSInit>().UGSInitComplete += done => Engine.Print("UGSInitComplete: " + done);
    }

    public static void CoconutMover(Player p)
    {
        var mover = new GameObject("Coconut").AddComponent<global::CoconutMover>();
        p.Commands["hop"] = a => mover.MoveRight();
    }

    public static void SpriteRendererExtension(Player p)
    {
        var renderer = Build.Pic("Renderer").GetComponent<SpriteRenderer>();
        Build.Pic("Child", renderer.transform);
        Build.Pic("InactiveChild", renderer.transform).SetActive(false);
        p.Commands["recolour"] = a =>
        {
            renderer.SetColorWithChildren(new Color(F(a[0]), F(a[1]), F(a[2]), F(a[3])));
            foreach (SpriteRenderer r in renderer.GetComponentsInChildren<SpriteRenderer>(true))
            {
                Engine.Print($"{r.name} {r.color}");
            }
        };
    }
}
