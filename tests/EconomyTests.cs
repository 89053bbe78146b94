/*
 * Checks the farm's economy and interface: pooled messages and time texts, camera bounds, action
 * buttons, the barn, orders, the shop, levels, settings and the gold box. Each case drives a host
 * started from Game.NewFolder(true) with scripted taps, drags, slides and waits, or calls game
 * methods directly, then reads state through GameManager.instance. Persistence is checked by
 * calling Game.Start again on the same folder; the helper properties look the instance up on every
 * access, so they read the restarted game.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EconomyTests
{
    static GameManager Gm { get { return GameManager.instance; } }
    static Store Store { get { return Gm.store; } }
    static Player Player { get { return Gm.GetComponent<Player>(); } }
    static Shop Shop { get { return Gm.Shop.GetComponent<Shop>(); } }

    // A3: pooled messages rise and fade and keep their size when reused; timer texts.
    [Fact]
    public void MessagesRiseFadeKeepTheirSizeAndTimesAreFormatted()
    {
        var host = Game.Start(Game.NewFolder(true));
        var label = Gm.Messages[0].GetComponent<RectTransform>();
        // Showing one more message than the pool holds makes at least one label get reused, and
        // the reused label must keep its 800 by 100 size.
        for (int i = 0; i <= Gm.Messages.Length; i++) Gm.ShowMessage("m" + i, Color.green);
        Assert.Equal(new Vector2(800, 100), label.sizeDelta);
        // After 1.5 seconds the label has risen and begun to fade; one second later it is hidden.
        host.Run("wait 1.5");
        Assert.True(label.anchoredPosition.y > -100);
        Assert.True(label.GetComponent<Text>().color.a < 1);
        host.Run("wait 1");
        Assert.False(label.gameObject.activeSelf);
        var left = Gm.time.transform.GetChild(0).GetComponent<Text>();
        // 3725 seconds is 3600 + 120 + 5, giving 1h 2m 5s; 125 gives 2m 5s and 9 gives 9s, so
        // empty leading units are left out. The text is written to the first child of the time
        // object.
        Gm.TimeFormat(3725); Assert.Equal("1h 2m 5s", left.text);
        Gm.TimeFormat(125); Assert.Equal("2m 5s", left.text);
        Gm.TimeFormat(9); Assert.Equal("9s", left.text);
    }

    // A4: panning and zooming stay in bounds; the watering view orbits; the board's close button
    // blends the projection.
    [Fact]
    public void CameraStaysInBoundsOrbitsAndBlendsProjection()
    {
        var host = Game.Start(Game.NewFolder(true));
        var cam = Camera.main;
        // A pan of -20000 goes far past the edge, so x must end clamped between -100 and 100; the
        // pinch is expected to widen the field of view past 60 but not beyond 81.
        host.Run("pan -20000 0");
        host.Run("pinch -150");
        host.Run("wait 3");
        Assert.InRange(cam.transform.position.x, -100, 100);
        Assert.InRange(cam.fieldOfView, 9, 81);
        Assert.True(cam.fieldOfView > 60);
        // Closing the orders board is expected to blend the camera back to orthographic.
        host.Run("tap FarmOrders");
        host.Run("wait 1");
        host.Run("tap Orders/CloseOrders");
        host.Run("wait 1");
        Assert.True(cam.orthographic);
        // Watering Orchard1 hands the camera to RotateAround aimed at the orchard, and its
        // position must change over the next second.
        host.Run("tap Orchard1");
        host.Run("tap Interaction/Water");
        host.Run("wait 1");
        var orbit = cam.GetComponent<RotateAround>();
        Assert.True(orbit.enabled && orbit.target == Game.Find("Orchard1").transform);
        var before = cam.transform.position;
        host.Run("wait 1");
        Assert.NotEqual(before, cam.transform.position);
    }

    // A5: a ground tap closes the action buttons, a long press does not.
    [Fact]
    public void GroundTapClosesActionButtons()
    {
        var host = Game.Start(Game.NewFolder(true));
        Gm.PlowField();
        host.Run("wait 1");
        var plow = Gm.Plowing.GetComponent<RectTransform>();
        // A half-second hold must leave the plough buttons up at y 150, while a plain tap slides
        // them down to -150.
        host.Run("hold Ground 0.5");
        host.Run("wait 1");
        Assert.Equal(150, plow.anchoredPosition.y, 1);
        host.Run("tap Ground");
        host.Run("wait 1");
        Assert.Equal(-150, plow.anchoredPosition.y, 1);
    }

    // D1: the barn opens with counts; a discard is kept after a restart; expansion charges the price
    // its button shows, at each level, and locks at the top.
    [Fact]
    public void BarnDiscardsAndExpands()
    {
        var folder = Game.NewFolder(true);
        var host = Game.Start(folder);
        host.Run("tap Store");
        host.Run("wait 1");
        Assert.True(Gm.storecanvas.enabled);
        // A fresh barn holds 25 of 100; discarding the 5 sugarcane leaves 20, as the 20/200 check
        // below shows.
        Assert.Equal("25/100", Game.Text("StoreCanvas/Capacity/Text"));
        host.Run("tap StoreCanvas/Items/Sugarcane/Discard");
        Store._store.coins = 5000;
        for (int level = 1; level <= 2; level++)
        {
            // The price is read from the button text with thousands separators removed, so each
            // level must charge exactly what it shows.
            int price = int.Parse(Game.Text("StoreCanvas/Expand/Price/Amount").Replace(",", ""));
            int coins = Store._store.coins;
            host.Run("tap StoreCanvas/Expand");
            Assert.Equal(coins - price, Store._store.coins);
        }
        // Both prices together come to 3000 of the 5000 coins, and two levels raise the capacity
        // to 200.
        Assert.Equal(2000, Store._store.coins);
        Assert.Equal("20/200", Game.Text("StoreCanvas/Capacity/Text"));
        Game.Start(folder);
        Assert.Equal(0, Store.getQuantity(EveryItem.Sugarcane));
        Assert.Equal(2, Store._store.storelevel);
    }

    [Fact]
    public void ExpansionIsRefusedWithoutCoinsAndLockedAtTheTop()
    {
        var host = Game.Start(Game.NewFolder(true));
        // 100 coins is too few for the first expansion, so the message shows and the level stays
        // 0.
        Store._store.coins = 100;
        Store.store_expansion();
        host.Run("wait 0.1");
        Assert.Contains("Don't have Enough Coins", Game.Output.ToString());
        Assert.Equal(0, Store._store.storelevel);
        Store._store.coins = 100000;
        // Three expansions reach the top: the capacity text says so, the button is disabled and
        // the bar's maximum is 300.
        for (int i = 0; i < 3; i++) Store.store_expansion();
        Assert.Equal("Can't expand further !", Store.Capacity.GetComponent<Text>().text);
        Assert.False(Store.expandbtn.GetComponent<Button>().enabled);
        Assert.Equal(300, (int)Store.Capacitybar.GetComponent<Slider>().maxValue);
    }

    // D2: an order is completed with stock and refilled; a short one cannot be tapped, nor a
    // discarded one once the slots unlock after the sale; it waits 300 s, also across a restart,
    // then takes a new order.
    [Fact]
    public void OrdersCompleteDiscardAndRefill()
    {
        var folder = Game.NewFolder(true);
        var host = Game.Start(folder);
        var orders = FarmOrders.instance;
        host.Run("tap FarmOrders");
        host.Run("wait 1");
        // Slot 0 shows the 10 wheat held in lime. Split('/') also splits at the slash of the
        // closing tag, so "<color=lime>10</color>/4" gives "<color=lime>10<", "color>" and "4",
        // and index 2 is the amount needed.
        Assert.StartsWith("<color=lime>10</color>/", Game.Text("Orders/Scroll/Content/Slot0/Info/Count"));
        int need = int.Parse(Game.Text("Orders/Scroll/Content/Slot0/Info/Count").Split('/')[2]);
        int coins = int.Parse(Game.Text("Orders/Scroll/Content/Slot0/Info/Coin/Value"));
        int stars = int.Parse(Game.Text("Orders/Scroll/Content/Slot0/Info/Star/Value"));
        Assert.False(orders.Slots[3].GetComponent<Button>().interactable);
        // Slot 2 is discarded before slot 0 is sold, which starts its 300-second wait.
        host.Run("tap Orders/Scroll/Content/Slot2/Delete");
        host.Run("tap Orders/Scroll/Content/Slot0");
        host.Run("wait 3");
        // The sale takes the needed wheat and pays the shown coins and stars, and a new order
        // fills slot 0.
        Assert.Equal(10 - need, Store.getQuantity(EveryItem.Wheat));
        Assert.Equal(1500 + coins, Store._store.coins);
        Assert.Equal(stars, Player._player.currentStars);
        Assert.True(orders.SlotOrderPlaced(0));
        // After the sale neither slot 2, still waiting, nor slot 3 can be tapped.
        Assert.False(orders.Slots[2].GetComponent<Button>().interactable || orders.Slots[3].GetComponent<Button>().interactable);
        host.Run("wait 10");
        Assert.True(orders.timertext[2].start);
        // The wait survives a restart: some of the 300 seconds has already passed, so the time
        // left lies between 200 and 299.99; 300 more seconds end it, and slot 2 takes a new order.
        host = Game.Start(folder);
        orders = FarmOrders.instance;
        Assert.True(orders.timertext[2].start);
        Assert.InRange(orders.timertext[2].time, 200, 299.99f);
        host.Run("wait 300");
        Assert.False(orders.timertext[2].start);
        Assert.True(orders.SlotOrderPlaced(2));
    }

    [Fact]
    public void OrderPriorityAndSlotsFollowTheLevel()
    {
        var host = Game.Start(Game.NewFolder(true));
        var orders = FarmOrders.instance;
        // Four order slots show at level 1.
        Assert.Equal(4, orders.Slots.Count(s => s.activeSelf));
        // Opening order 4 at level 1 with priority 5 makes it the one PriorityBasedOrder picks.
        orders.orders[4].leveltounlock = 1;
        orders.orders[4].priority = 5;
        Assert.Equal(4, orders.PriorityBasedOrder());
        // 20 stars exactly fill the first level's bar (25 leaves 5 over in the level test), so
        // level 2 opens a fifth slot.
        Player.addExp(20);
        host.Run("wait 2");
        Assert.Equal(5, orders.Slots.Count(s => s.activeSelf));
    }

    // D3: tabs, badges kept after a restart, level locks, coin refusal, price tiers and sold out,
    // a decoration, and cancelling a placing.
    [Fact]
    public void ShopTabsBadgesLocksTiersAndDecorations()
    {
        var folder = Game.NewFolder(true);
        var host = Game.Start(folder);
        host.Run("tap Gameplay/ShopBtn");
        host.Run("tap Shop/Tabs/Crops");
        Assert.True(Game.Find("Shop/Content/Crops").activeSelf && !Game.Find("Shop/Content/Fruits").activeSelf);
        // Hens need level 2, so their buy button is disabled, and calling animalsBtn directly only
        // shows the requirement.
        Assert.False(Shop.animal[0].price.btn.enabled);
        Assert.Equal("Level 2", Game.Text("Shop/Content/Animals/Hen/Lock/Level"));
        Shop.animalsBtn(0);
        host.Run("wait 0.1");
        Assert.Contains("Required level: 2", Game.Output.ToString());
        host.Run("tap Shop/Tabs/Decorations");
        // Tapping the decoration places Flowers, which must still show after the restart.
        host.Run("tap Shop/Content/Decorations/Flowers");
        Assert.True(Game.Find("Flowers").activeSelf);
        // Two cows sell the cow out: the Sold mark shows and its button is disabled.
        for (int i = 0; i < 2; i++) Game.Buy(host, "Animals", "Cow");
        Assert.True(Game.Find("Shop/Content/Animals/Cow/Sold").activeSelf);
        Assert.False(Shop.animal[1].price.btn.enabled);
        // 50 coins are too few for machine 0.
        Store._store.coins = 50;
        Shop.machineBtn(0);
        host.Run("wait 0.1");
        Assert.Contains("Dont have enough coins", Game.Output.ToString());
        Store._store.coins = 1000;
        // Buying apple trees enters placing, which disables the gameplay canvas; cancelling
        // restores it, and tapping Orchard2 afterwards neither buys it nor takes coins.
        Game.Buy(host, "Fruits", "AppleTrees");
        Assert.False(Gm._Gameplay.enabled);
        Assert.True(host.Run("tap Placing/CancelPlacing"));
        Assert.True(Gm._Gameplay.enabled);
        host.Run("tap Orchard2");
        host.Run("wait 1");
        Assert.False(Game.Get<Fruits>("Orchard2").bought);
        Assert.Equal(1000, Store._store.coins);
        Store._store.coins = 1000;
        Game.Buy(host, "Machines", "FlourMill");
        host.Run("tap Gameplay/ShopBtn");
        host.Run("tap Shop/Tabs/Machines");
        // After the Machines tab has been opened, NewUnlocks leaves badge 2 off, before and after
        // the restart, while badge 3 shows after it.
        Shop.NewUnlocks();
        Assert.False(Shop.Notification[2].activeSelf);
        Game.Start(folder);
        Assert.False(Shop.Notification[2].activeSelf);
        Assert.True(Shop.Notification[3].activeSelf);
        Assert.True(Game.Find("Flowers").activeSelf);
    }

    // D4: stars fill the bar, a full bar levels up with the celebration and carries the overflow;
    // the top level piles stars; level 9 opens the rate prompt.
    [Fact]
    public void LevelsUpCarryOverflowAndAskForARating()
    {
        var host = Game.Start(Game.NewFolder(true));
        // 25 stars pass the first bar of 20: the level becomes 2, and the 5 over start the next
        // bar of 40.
        FarmOrders.instance.ADDEXP(25);
        host.Run("wait 3");
        Assert.Equal(2, Player._player.currentlevel);
        Assert.Equal("5 / 40", Game.Text("Exp/LevelBar/Exp"));
        Assert.True(Game.Find("LevelUp").activeSelf);
        host.Run("tap LevelUp/NewLevel");
        Assert.False(Game.Find("LevelUp").activeSelf);
        // Level 8 with a full bar of 180 reaches level 9, which opens the rate prompt once the
        // celebration is closed.
        Player._player.currentlevel = 8;
        Player.playerlevel.GetComponent<Slider>().maxValue = 180;
        Player.addExp(180);
        host.Run("wait 1");
        host.Run("tap LevelUp/NewLevel");
        host.Run("wait 2");
        Assert.True(Game.Find("RatePanel/RateButtons").activeSelf);
        host.Run("tap RatePanel/RateButtons/Later");
        Assert.False(Game.Find("RatePanel").activeSelf);
        // At level 10 the level no longer rises: all 300 stars, more than the 260 bar, are added
        // to the count.
        Player._player.currentlevel = 10;
        Player.playerlevel.GetComponent<Slider>().maxValue = 260;
        int stars = Player._player.currentStars;
        Player.addExp(300);
        Assert.Equal(10, Player._player.currentlevel);
        Assert.Equal(stars + 300, Player._player.currentStars);
    }

    // D5: settings are kept after a restart; FPSCounter picks a quality on a first run.
    [Fact]
    public void SettingsAreKeptAfterARestart()
    {
        var folder = Game.NewFolder(true);
        var host = Game.Start(folder);
        // Nine seconds into a first run, the FPS counter has picked high quality.
        host.Run("wait 9");
        Assert.Contains("Settings: High Quality Graphics", Game.Output.ToString());
        host.Run("tap Gameplay/SettingsBtn");
        host.Run("tap SettingsCanvas/MusicBtn");
        host.Run("tap SettingsCanvas/SoundBtn");
        host.Run("tap SettingsCanvas/Low");
        host.Run("slide SettingsCanvas/DragSpeed 0.1");
        host.Run("tap SettingsCanvas/RateBtn");
        Assert.Contains("OpenURL: https://", Game.Output.ToString());
        // Every setting changed above must come back from the save folder after the restart.
        Game.Start(folder);
        var settings = Game.Get<Settings>("SettingsCanvas");
        Assert.Equal(0, settings._music.volume);
        Assert.False(Gm.audio.enabled);
        Assert.False(settings.quality_buttons[2].interactable);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(0.1f, Camera.main.GetComponent<TouchCamera>().DragSpeed, 3);
    }

    // D6: the gold box bounces after the start; a tap plays the video and grants 1000 coins.
    [Fact]
    public void GoldBoxGrantsCoinsAfterTheVideo()
    {
        var host = Game.Start(Game.NewFolder(true));
        var box = Game.Find("GoldBox").transform;
        // After 2.3 seconds the box is in the air, above y 1.5.
        host.Run("wait 2.3");
        Assert.True(box.localPosition.y > 1.5f);
        // The tap plays the video; six seconds later 1000 coins have been added to the 1500, and
        // the ad flag is cleared.
        host.Run("tap GoldBox");
        host.Run("wait 6");
        Assert.Equal(2500, Store._store.coins);
        Assert.False(GameManager.ad);
    }
}
