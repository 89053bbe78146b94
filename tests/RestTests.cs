/*
 * These tests restart the game on one save folder and check what comes back. SeededGame builds a
 * save with a growing carrot field, a cow producing and a running order timer in slot 2; the timer
 * tests restart on it, or first rewrite its saved times through the store file. Other tests check
 * how plots load from the land files, plus a link click and the floating duck. Game.Start replaces
 * GameManager.instance, so File always points to the current game's store.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class RestTests
{
    static Storeitems File { get { return GameManager.instance.store.file; } }

    static Host SeededGame(string folder)
    {
        var host = Game.Start(folder);
        foreach (var c in new[] { "tap Gameplay/ShopBtn", "tap Shop/Tabs/Vegetables", "tap Shop/Content/Vegetables/CarrotField", "tap Vegetable", "wait 3",
            "tap Vegetable", "tap Interaction/Plow", "wait 3" }) host.Run(c);
        // Plow passes at x -28, -25 and -22.
        foreach (var x in new[] { -28, -25, -22 }) { host.Run("move Tractor " + x + " 1 -6"); host.Run("move Tractor " + x + " 1 6"); }
        foreach (var c in new[] { "wait 4", "tap Vegetable", "tap Interaction/Seed", "tap Gameplay/ShopBtn", "tap Shop/Tabs/Animals",
            "tap Shop/Content/Animals/Cow", "wait 2", "tap CowPen/Cow1", "tap Interaction/Seed", "tap FarmOrders", "wait 1",
            "tap Orders/Scroll/Content/Slot2/Delete", "tap Orders/CloseOrders", "wait 1" }) host.Run(c);
        return host;
    }

    // F1: field, animal and order timers resume from their saved start after a restart, and a
    // focus change resyncs them to the clock.
    [Fact]
    public void TimersResumeAfterARestartAndAFocusChange()
    {
        var folder = Game.NewFolder(true);
        // The seeding host is not used again; the next start loads its save from the folder.
        SeededGame(folder);
        var host = Game.Start(folder);
        var veg = Game.Get<Vegetable>("Vegetable");
        var cow = Game.Get<Animals>("CowPen/Cow1");
        Assert.True(veg.growing && cow.giving && FarmOrders.instance.timertext[2].start);
        // The timers resume from their saved starts, not from zero and not past their ends.
        Assert.InRange(veg.time, 100, 120);
        Assert.InRange(cow.time, 70, 90);
        host.Run("wait 20");
        float ticked = veg.time;
        host.Run("focus false");
        host.Run("wait 1");
        host.Run("focus true");
        // After the focus round trip, the timer must jump more than 15 ahead of its reading before
        // the round trip, yet stay short of its end.
        Assert.True(veg.time > ticked + 15);
        Assert.True(veg.time < 120 - 1);
    }

    [Fact]
    public void DeadlinesAlreadyPastFinishAtOnce()
    {
        var folder = Game.NewFolder(true);
        var host = SeededGame(folder);
        // Each saved start is set an hour back under the keys the field, cow and slot 2 timers are
        // saved at; the short wait runs a frame before the restart.
        var hourAgo = DateTime.Now.AddHours(-1).ToString();
        File.SaveString("Vegetables1time", hourAgo);
        File.SaveString("Animals3time", hourAgo);
        File.SaveString("btn2time", hourAgo);
        host.Run("wait 0.1");
        Game.Start(folder);
        // On load, every overdue timer finishes: the field is ripe, the cow has stopped giving,
        // and slot 2's timer is stopped with its order placed.
        Assert.True(Game.Get<Vegetable>("Vegetable").ripe);
        Assert.False(Game.Get<Animals>("CowPen/Cow1").giving);
        Assert.False(FarmOrders.instance.timertext[2].start);
        Assert.True(FarmOrders.instance.SlotOrderPlaced(2));
    }

    // F2: plots take their entry from the land file (a copy in the save folder wins), then their
    // saved flag; unknown ids give the default; createLandItem saves each id.
    [Fact]
    public void PlotsReadTheLandFileAndTheirSavedFlags()
    {
        var folder = Game.NewFolder(true);
        var host = Game.Start(folder);
        var parser = UnityEngine.Object.FindObjectOfType<LandXMLParsing>();
        var plot3 = Game.Get<LandItem>("GridVeiw/MachineGrid3");
        // Plot 3 comes from the land file as flagged, with prefab 2 and rotation 90; plot 2 comes
        // unflagged.
        Assert.True(plot3.flag && plot3.prefabId == 2 && plot3.yRot == 90);
        Assert.False(Game.Get<LandItem>("GridVeiw/MachineGrid2").flag);
        var unknown = parser.readLandItem(9);
        Assert.True(unknown.prefabId == 0 && !unknown.flag && unknown.yRot == 0);
        // createLandItem writes each plot as "id<n>\t<n>" into landData.txt.
        parser.createLandItem(Game.Get<LandItem>("GridVeiw/MachineGrid1"));
        parser.createLandItem(plot3);
        host.Run("wait 0.1");
        var landData = System.IO.File.ReadAllText(Path.Combine(folder, "landData.txt"));
        Assert.Contains("id1\t1", landData);
        Assert.Contains("id3\t3", landData);

        // The bought mill is moved onto MachineGrid2. After the restart that plot is flagged and
        // MachineGrid1 is not.
        foreach (var c in new[] { "tap Gameplay/ShopBtn", "tap Shop/Tabs/Machines", "tap Shop/Content/Machines/FlourMill", "wait 2",
            "tap GridVeiw/Mill/MoveCanvas/Move", "wait 1", "drag GridVeiw/Mill/Machine GridVeiw/MachineGrid2", "wait 1", "tap DragMachine/EditButtons/Done", "wait 1" })
            host.Run(c);
        Game.Start(folder);
        Assert.True(Game.Get<LandItem>("GridVeiw/MachineGrid2").flag);
        Assert.False(Game.Get<LandItem>("GridVeiw/MachineGrid1").flag);

        folder = Game.NewFolder(true);
        // A LandXmlFile in a fresh save folder outranks the built-in land file, so plot 2 loads
        // flagged with prefab 5.
        System.IO.File.WriteAllText(Path.Combine(folder, "LandXmlFile"),
            "<LandData><LandItem id=\"2\" prefabId=\"5\" yRot=\"0\"><flag>True</flag></LandItem></LandData>");
        Game.Start(folder);
        Assert.True(Game.Get<LandItem>("GridVeiw/MachineGrid2").flag);
        Assert.Equal(5, Game.Get<LandItem>("GridVeiw/MachineGrid2").prefabId);
    }

    // F4: a click on the link of the TextPic text logs its name.
    [Fact]
    public void HrefClickLogsTheLinkName()
    {
        var host = Game.Start(Game.NewFolder(true));
        host.Run("tap About/Href");
        Assert.Contains("Click on the farm", Game.Output.ToString());
    }

    // F5: a body that touches the floating object is pushed upward.
    [Fact]
    public void FloatingPushesATouchingBodyUp()
    {
        var host = Game.Start(Game.NewFolder(true));
        var duck = Game.Find("Duck").transform;
        host.Run("wait 1");
        // The duck rests at y 1 to two decimals until it is moved onto the floating object.
        Assert.Equal(1, duck.position.y, 2);
        host.Run("move Duck -40 1 28");
        host.Run("wait 1");
        Assert.True(duck.position.y > 1.2f);
    }
}
