/*
 * These tests drive the farm game through a Host that takes text commands ("tap", "wait", "move",
 * "spray", "slide"), then check field flags, console output and storage counts. Bought starts a
 * fresh game on a save folder marked as past the tutorial and buys and places a field; Plow and
 * Water are meant to run after it, and both steer through the field's interaction menu.
 * GameManager.instance and Game.Output are shared static state that each Game.Start replaces, so
 * every assertion reads the game that started last.
 */
using UnityEngine;
using Xunit;

public class FieldTests
{
    /// <summary>
    /// Buys the item from the shop tab, taps the plot to place it, and gives it three seconds
    /// before the caller acts on it.
    /// </summary>
    static Host Bought(string tab, string item, string plot)
    {
        var host = Game.Start(Game.NewFolder(true));
        Game.Buy(host, tab, item);
        host.Run("tap " + plot);
        host.Run("wait 3");
        return host;
    }
    /// <summary>
    /// Makes one pass from z -6 to z 6 for each lane offset. For example, x -25 with lanes -3, 0
    /// and 3 gives passes at x -28, -25 and -22.
    /// </summary>
    static void Drive(Host host, string vehicle, float x, params float[] lanes)
    {
        foreach (var lane in lanes)
        {
            host.Run("move " + vehicle + " " + (x + lane) + " 1 -6");
            host.Run("move " + vehicle + " " + (x + lane) + " 1 6");
        }
    }
    /// <summary>
    /// Opens the plot's menu, chooses Plow and waits for the tractor before driving it around x
    /// -25. The closing wait lets the field take in the last pass.
    /// </summary>
    static void Plow(Host host, params float[] lanes)
    {
        host.Run("tap Vegetable");
        host.Run("tap Interaction/Plow");
        host.Run("wait 3");
        Drive(host, "Tractor", -25, lanes);
        host.Run("wait 2");
    }
    /// <summary>
    /// Sprays Base0 up to Base(bases-1). A count of 3 leaves Base3 dry, and the watering threshold
    /// test relies on that.
    /// </summary>
    static void Water(Host host, int bases)
    {
        host.Run("tap Orchard2");
        host.Run("tap Interaction/Water");
        host.Run("wait 1");
        for (int i = 0; i < bases; i++) host.Run("spray Character/Hose Orchard2/Trees/Base" + i);
    }
    static int Stock(EveryItem item) { return GameManager.instance.store.getQuantity(item); }

    // B1: a locked field shows the lock; bought, plowed, seeded, grown toward its shop scale,
    // skipped and picked into storage.
    [Fact]
    public void VegetableFieldIsBoughtPlowedSeededAndPicked()
    {
        // A game with nothing bought checks the lock first; Bought then starts a separate game, so
        // this host is dropped.
        var host = Game.Start(Game.NewFolder(true));
        host.Run("tap Vegetable");
        host.Run("wait 0.5");
        Assert.True(GameManager.instance.fieldlock.localScale.x > 0.5f);
        host = Bought("Vegetables", "CarrotField", "Vegetable");
        var veg = Game.Get<Vegetable>("Vegetable");
        // Buying the carrot field leaves 1300 coins, and the saved price key reads 1 afterwards.
        Assert.Equal(1300, GameManager.instance.store._store.coins);
        Assert.Equal(1, GameManager.instance.Shop.GetComponent<Shop>().file.Load("Vegetables0Price"));
        Plow(host, -3, 0, 3);
        Assert.Contains("Plowing Done", Game.Output.ToString());
        host.Run("tap Vegetable");
        host.Run("tap Interaction/Seed");
        Assert.True(veg.growing);
        // Thirty seconds after seeding, the carrot must have grown but still sit well below full
        // scale.
        host.Run("wait 30");
        Assert.InRange(Game.Find("Vegetable/CarrotPlants/Carrot").transform.localScale.x, 0.01f, 0.1f);
        host.Run("tap Vegetable");
        host.Run("tap Interaction/Time/Skip");
        host.Run("wait 2");
        // The first tap after Skip picks the ripe field; the wait lets the harvest reach storage.
        host.Run("tap Vegetable");
        Assert.Contains("+8 Carrot", Game.Output.ToString());
        host.Run("wait 1");
        Assert.Equal(8, Stock(EveryItem.Carrot));
    }

    // B2: a crop field seeded by the slide-to-seed slider, shown only while the bought field waits
    // for seed, grown across a restart, harvested by the harvester, picked.
    [Fact]
    public void CropFieldIsSeededBySliderHarvestedAndPicked()
    {
        const string slider = "Crops/SignBoard/SeedSlider/Slider";
        // Run returns false here because the slider can't be used before a crop field is bought.
        Assert.False(Game.Start(Game.NewFolder(true)).Run("slide " + slider + " 1"));
        var host = Bought("Crops", "WheatField", "Crops");
        host.Run("tap Crops");
        host.Run("slide " + slider + " 1");
        var crops = Game.Get<Crops>("Crops");
        Assert.True(crops.growing);
        Assert.False(Game.Find(slider).activeInHierarchy);
        // Restarts on the game's own save path, so growing must come back from disk.
        host = Game.Start(Application.persistentDataPath);
        host.Run("tap Crops");
        host.Run("tap Interaction/Time/Skip");
        host.Run("wait 2");
        host.Run("tap Crops");
        host.Run("tap Interaction/Harvest");
        host.Run("wait 3");
        // Three harvester passes at x -13, -10 and -7 complete the harvest.
        Drive(host, "Harvester", -10, -3, 0, 3);
        Assert.Contains("Harvesting Completed", Game.Output.ToString());
        host.Run("wait 5");
        Assert.Contains("+10 Wheat", Game.Output.ToString());
        // A first run saves a count of zero for every item, so the restarted store held no wheat.
        Assert.Equal(10, Stock(EveryItem.Wheat));
    }

    // B3: an orchard watered by spraying its tree bases, skipped and picked.
    [Fact]
    public void OrchardIsWateredGrownAndPicked()
    {
        var host = Bought("Fruits", "AppleTrees", "Orchard2");
        Water(host, 4);
        Assert.Contains("Watering Completed", Game.Output.ToString());
        host.Run("wait 4");
        host.Run("tap Interaction/Time/Skip");
        host.Run("wait 1");
        host.Run("tap Orchard2");
        host.Run("wait 1");
        Assert.Equal(4, Stock(EveryItem.Apple));
    }

    // B4 and the rules beneath: skip refused without coins, the plowing and watering thresholds,
    // the grow timer reaching ripe, and a pick refused by full storage.
    [Fact]
    public void SkipNeedsCoins()
    {
        var host = Bought("Fruits", "AppleTrees", "Orchard2");
        Water(host, 4);
        host.Run("wait 4");
        var orchard = Game.Get<Fruits>("Orchard2");
        // Ten coins can't pay for Skip; the orchard keeps growing and the coins stay the same.
        GameManager.instance.store._store.coins = 10;
        host.Run("tap Interaction/Time/Skip");
        Assert.Contains("Dont have enough money", Game.Output.ToString());
        Assert.True(orchard.growing);
        Assert.Equal(10, GameManager.instance.store._store.coins);
    }

    [Fact]
    public void PlowingNeedsEightyPercentOfTheQuads()
    {
        var host = Bought("Vegetables", "CarrotField", "Vegetable");
        // Two of the three tractor passes aren't enough, and the third one sets plowed.
        Plow(host, -3, 0);
        var veg = Game.Get<Vegetable>("Vegetable");
        Assert.False(veg.plowed);
        Drive(host, "Tractor", -25, 3);
        host.Run("wait 1");
        Assert.True(veg.plowed);
    }

    [Fact]
    public void WateringNeedsMostOfTheTreeBasesWet()
    {
        var host = Bought("Fruits", "AppleTrees", "Orchard2");
        // With three of the four bases wet, watering is still open; the fourth ends it and starts
        // growing.
        Water(host, 3);
        var orchard = Game.Get<Fruits>("Orchard2");
        Assert.True(orchard.watering);
        host.Run("spray Character/Hose Orchard2/Trees/Base3");
        Assert.False(orchard.watering);
        Assert.True(orchard.growing);
    }

    [Fact]
    public void GrowTimerRipensTheFieldAndFullStorageRefusesThePick()
    {
        var host = Bought("Vegetables", "CarrotField", "Vegetable");
        var veg = Game.Get<Vegetable>("Vegetable");
        Plow(host, -3, 0, 3);
        host.Run("tap Vegetable");
        host.Run("tap Interaction/Seed");
        // The field is still unripe 115 seconds after seeding and ripe by 121, so the grow time
        // falls between the two.
        host.Run("wait 115");
        Assert.False(veg.ripe);
        host.Run("wait 6");
        Assert.True(veg.ripe);

        var store = GameManager.instance.store;
        // Ninety-five wheat fills storage, so the pick is refused, the store opens, no carrots
        // arrive and the field stays ripe.
        store.setQuantity(EveryItem.Wheat, 95);
        host.Run("wait 1");
        host.Run("tap Vegetable");
        Assert.Contains("Store is full. Discard some Items", Game.Output.ToString());
        Assert.True(GameManager.instance.storecanvas.enabled);
        Assert.True(veg.ripe);
        Assert.Equal(0, Stock(EveryItem.Carrot));
    }
}
