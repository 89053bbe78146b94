/*
 * These tests play the tutorial on save folders with no tutorial mark, since NewFolder(false)
 * writes no PlayerPrefs.txt. After each stage of apples, flour, milk and flowers, PlayerPrefs
 * "tutorial" must read 1, 3, 5 and then 11. Sell delivers the order named at the end of a stage
 * and dismisses the level-up panel that follows, so each stage starts where the last one left off.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    /// <summary>
    /// getSlotNo finds the order's slot by name. The waits cover the delivery and the level-up
    /// panel before NewLevel is tapped.
    /// </summary>
    static void Sell(Host host, string order)
    {
        host.Run("tap FarmOrders");
        host.Run("wait 2");
        host.Run("tap Orders/Scroll/Content/Slot" + FarmOrders.instance.getSlotNo(order));
        host.Run("wait 4");
        host.Run("tap LevelUp/NewLevel");
        host.Run("wait 2");
    }

    // E1: a new game plays the tutorial through its seven steps to the finished mark, which closes
    // the speech and leaves the shop working.
    [Fact]
    public void NewGamePlaysTheWholeTutorial()
    {
        var folder = Game.NewFolder(false);
        var host = Game.Start(folder);
        foreach (var c in new[] { "wait 2", "tap Orchard1", "wait 1", "tap Interaction/Water", "wait 3" }) host.Run(c);
        for (int i = 0; i < 4; i++) host.Run("spray Character/Hose Orchard1/Trees/Base" + i);
        foreach (var c in new[] { "wait 8", "tap Interaction/Time/Skip", "wait 2", "tap Orchard1", "wait 8" }) host.Run(c);
        Assert.Equal(1, PlayerPrefs.GetInt("tutorial"));
        Sell(host, "Apple");
        // Buys the mill, drags the ingredients onto it, skips the wait and collects the flour.
        foreach (var c in new[] { "tap Gameplay/ShopBtn", "wait 1", "tap Shop/Content/Machines/FlourMill", "wait 2", "tap GridVeiw/Mill/Machine", "wait 2",
            "drag MachineCanvas/Ingredients MachineCanvas/MachineCenter", "wait 3", "tap Interaction/Time/Skip", "wait 2", "tap GridVeiw/Mill/Machine", "wait 3" })
            host.Run(c);
        Assert.Equal(3, PlayerPrefs.GetInt("tutorial"));
        Sell(host, "Wheatflour");
        foreach (var c in new[] { "tap Gameplay/ShopBtn", "wait 1", "tap Shop/Content/Animals/Cow", "wait 2", "tap CowPen/Cow1", "wait 1",
            "tap Interaction/Seed", "wait 2", "tap Interaction/Time/Skip", "wait 12", "tap CowPen/Cow1", "wait 3" })
            host.Run(c);
        Assert.Equal(5, PlayerPrefs.GetInt("tutorial"));
        Sell(host, "Milk");
        foreach (var c in new[] { "tap Gameplay/ShopBtn", "wait 1", "tap Shop/Content/Decorations/Flowers", "wait 6", "tap LevelUp/NewLevel", "wait 2" }) host.Run(c);
        Assert.Equal(11, PlayerPrefs.GetInt("tutorial"));
        // When the tutorial finishes, the FruitTutorial component is gone and the player stands at
        // level 5.
        Assert.Null(GameManager.instance.GetComponent<FruitTutorial>());
        Assert.Equal(5, GameManager.instance.GetComponent<Player>()._player.currentlevel);
        Assert.False(Game.Find("Tutorial/Character").activeSelf);
        host.Run("tap Gameplay/ShopBtn");
        host.Run("tap Shop/Tabs/Animals");
        Assert.True(GameManager.instance.Shop.enabled && Game.Find("Shop/Content/Animals").activeSelf);
    }

    [Fact]
    public void QuittingMidwayStartsANewGame()
    {
        var folder = Game.NewFolder(false);
        var host = Game.Start(folder);
        Game.Buy(host, "Decorations", "Flowers");
        host.Run("wait 1");
        // Flowers bought during the tutorial leave the mark at 0. After the restart the flowers
        // are hidden, the coins are back to 1500 and the first speech plays again.
        Assert.Equal(0, PlayerPrefs.GetInt("tutorial"));
        Game.Start(folder);
        Assert.False(Game.Find("Flowers").activeSelf);
        Assert.Equal(1500, GameManager.instance.store._store.coins);
        Assert.Contains("Lets move on to watering this apple tree.", Game.Output.ToString());
    }

    [Fact]
    public void FinishedTutorialDoesNotStart()
    {
        Game.Start(Game.NewFolder(true));
        Assert.Equal(11, PlayerPrefs.GetInt("tutorial"));
        // A folder saved with tutorial 11 prints no speech and hides the guide character.
        Assert.DoesNotContain("Speech", Game.Output.ToString());
        Assert.False(Game.Find("Tutorial/Character").activeSelf);
    }
}
