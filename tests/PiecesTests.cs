/*
 * Drives several standalone components through a Player started by component name: each test sends
 * text commands or waits simulated time, then checks the lines gathered in Log along with what the
 * component leaves in a temp folder, the registry or the scene. Every test starts its own Player,
 * and the device-ID test starts a second one to read back what the first stored.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using UnityEngine;
using Xunit;

/// <summary>The standalone pieces, started and driven as the example player does.</summary>
public class PiecesTests : GameTest
{
    [Fact]
    public void StorageKeepsValuesAndRejectsBadKeyNames()
    {
        // A fresh folder per run keeps values stored by earlier runs from answering the get and
        // exists commands.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "pieces-" + Guid.NewGuid()));
        Player p = Start("AndroidSecondaryStorage");
        p.Execute("set score 42 points");
        p.Execute("get score none");
        p.Execute("get never dflt");
        p.Execute("exists score");
        // The set command logs nothing, and "never" was never set, so its get returns the given
        // default "dflt".
        Assert.Equal(new[] { "42 points", "dflt", "True" }, Log);
        // Bad key names throw FormatException from the static calls themselves, before anything is
        // stored.
        Assert.Throws<FormatException>(() => AndroidSecondaryStorage.SetKey("bad/key", "1"));
        Assert.Throws<FormatException>(() => AndroidSecondaryStorage.GetKey("bad key!", "x"));
    }

    [Fact]
    public void DeviceIdIsCreatedOnceThenReadBack()
    {
        // Passing false means a missing key raises no error, so the first request below has to
        // create the ID.
        Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE\\Microsoft\\{5ba7d11e-08fb-450c-8af8-8efac04d19bc}", false);
        Start("WindowsUUIDProvider").Execute("request");
        string[] ids = Log.Where(l => l.StartsWith("ID: ")).ToArray();
        Assert.Single(ids);
        // Substring(4) drops the "ID: " prefix before parsing.
        Assert.True(Guid.TryParse(ids[0].Substring(4), out _));
        string stored = (string)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\{5ba7d11e-08fb-450c-8af8-8efac04d19bc}", "ID", null);
        Assert.NotEqual(ids[0].Substring(4), stored);

        // A later run finds the stored, encrypted ID and hands on the same one.
        Log.Clear();
        Start("WindowsUUIDProvider").Execute("request");
        Assert.Equal(ids, Log.Where(l => l.StartsWith("ID: ")).ToArray());
    }

    [Fact]
    public void MetadataNamesThePageAndTheOneBasedIndex()
    {
        Player p = Start("VirtualBookMetadataGenerator");
        // RIGHT 4 0 gives "5_1", one page past 4 and index 0 plus one, while LEFT 4 2 keeps page 4
        // and gives index 3.
        p.Execute("generate RIGHT 4 0");
        p.Execute("generate LEFT 4 2");
        Assert.Equal(new[] { "5_1", "4_3" }, Log);
    }

    [Fact]
    public void PageAreaReportsClickHoverAndExitWithItsOverlay()
    {
        Player p = Start("ClickablePageArea");
        p.Execute("init -1 -1 2 1 page_3");
        p.Execute("click Area");
        // The point 5,4 lies outside the area, so the exit entry is logged and the overlay turns
        // fully transparent.
        p.Execute("mouse 5 4");
        Assert.Equal(new[]
        {
            "OnAreaOver page_3 overlay RGBA(0.250, 0.250, 0.250, 0.250)",
            "OnAreaClick page_3 overlay RGBA(0.250, 0.250, 0.250, 0.250)",
            "OnAreaOver page_3 overlay RGBA(0.250, 0.250, 0.250, 0.250)",
            "OnAreaExit overlay RGBA(0.000, 0.000, 0.000, 0.000)"
        }, Log);
    }

    [Fact]
    public void UgsInitCompletesOnceOnTheFirstFrame()
    {
        Player p = Start("UGSInit");
        p.Wait(0.5f);
        Assert.Equal(new[] { "UGSInitComplete: True" }, Log);
    }

    [Fact]
    public void CoconutHopsAlongAnArcToTheRight()
    {
        Player p = Start("CoconutMover");
        p.Execute("hop");
        // At 0.2 s the coconut is near the top of its arc, and at 0.5 s it has landed two units to
        // the right.
        p.Wait(0.2f);
        Transform coconut = Player.Find("Coconut").transform;
        Assert.InRange(coconut.position.y, 0.4f, 0.5f);
        p.Wait(0.3f);
        Assert.Equal(2, coconut.position.x, 3);
        Assert.Equal(0, coconut.position.y, 3);
        p.Execute("hop");
        p.Wait(0.2f);
        // A second hop sent while the first is still in the air still leaves the coconut back at
        // height 0.
        p.Execute("hop");
        p.Wait(0.5f);
        Assert.Equal(0, coconut.position.y, 3);
    }

    [Fact]
    public void RecolourReachesInactiveChildren()
    {
        Start("SpriteRendererExtension").Execute("recolour 1 0 0 0.5");
        // Three lines carry the new colour, and one of them comes from a child that is inactive.
        Assert.Equal(3, Count("RGBA(1.000, 0.000, 0.000, 0.500)"));
        Assert.True(Logged("InactiveChild RGBA(1.000"));
    }
}
