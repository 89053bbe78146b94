using System.IO;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    // A1: the loading scene fills its bar and then switches to the farm; its button loads the farm
    // at once, and only once.
    [Fact]
    public void LoadingFillsItsBarThenSwitchesToTheFarm()
    {
        var output = new StringWriter();
        var host = new Host(Game.NewFolder(true), output);
        Assert.Equal(FarmScene.Loading, Engine.ActiveScene);
        host.Run("wait 3");
        float fill = Game.Get<Image>("LoadingCanvas/Bar").fillAmount;
        Assert.InRange(fill, 0.05f, 0.99f);
        host.Run("wait 6");
        Assert.Equal(FarmScene.Farm, Engine.ActiveScene);
        Assert.NotNull(GameObject.Find("GameManager"));

        host = new Host(Game.NewFolder(true), output);
        host.Run("wait 0.5");
        host.Run("tap LoadingCanvas/Play");
        host.Run("wait 2");
        Assert.Equal(FarmScene.Farm, Engine.ActiveScene);
        var gm = GameManager.instance;
        host.Run("wait 10");
        Assert.Same(gm, GameManager.instance);
    }

    // A2: a new game starts with buttons hidden, panels closed and vehicles away, saves its
    // defaults, and a second start on the same folder loads what the first one saved.
    [Fact]
    public void NewGameSavesDefaultsAndASecondStartLoadsThem()
    {
        var folder = Game.NewFolder(true);
        var host = Game.Start(folder);
        var gm = GameManager.instance;
        Assert.False(gm.Shop.enabled || gm.storecanvas.enabled || gm.pnFarmOrders.enabled || gm.Setting.enabled);
        Assert.False(gm.Tractor.activeSelf || gm.Harvester.activeSelf || gm.Character.activeSelf);
        Assert.Equal(-150, gm.Interaction_canvas.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.y, 1);
        var saved = File.ReadAllText(Path.Combine(folder, "storeitems.txt"));
        foreach (var key in new[] { "coins", "Wheat", "Fruits0Price", "btn0", "Vegetables1bought", "Crops1bought", "AnimalsCowbought" })
            Assert.Contains(key + "\t", saved);

        Game.Buy(host, "Machines", "FlourMill");
        host.Run("wait 1");
        Assert.Equal(1200, gm.store._store.coins);

        Game.Start(folder);
        Assert.Equal(1200, GameManager.instance.store._store.coins);
        Assert.Equal("1200", Game.Text("Gameplay/Coins/Amount"));
        Assert.True(Game.Find("GridVeiw/Mill").activeSelf);
    }
}
