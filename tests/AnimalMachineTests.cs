/*
 * Plays the farm through scripted taps, drags and waits on a host, then checks animals, the flour
 * mill, the build menu and machine moves against the store's quantities, coins and saved flags.
 * Each case starts from Game.NewFolder(true), and calling Game.Start again on the same folder is
 * how a restart is checked. Objects are looked up again after a restart, and the Store helper
 * reads GameManager.instance on every access, so it follows whichever instance is current.
 */
using UnityEngine;
using Xunit;

public class AnimalMachineTests
{
    /// <summary>
    /// Starts a new game in a fresh folder, buys one item from the named shop tab, and lets two
    /// seconds pass before handing back the host.
    /// </summary>
    static Host Buy(string tab, string item)
    {
        var host = Game.Start(Game.NewFolder(true));
        Game.Buy(host, tab, item);
        host.Run("wait 2");
        return host;
    }
    static Store Store { get { return GameManager.instance.store; } }

    // C1: a cow is bought, fed, walks to its food, eats and drinks, and its milk is picked.
    [Fact]
    public void CowIsBoughtFedAndMilked()
    {
        var host = Buy("Animals", "Cow");
        Assert.True(Game.Find("CowPen/Cow1").activeSelf);
        Assert.False(Game.Find("CowPen/Cow2").activeSelf);
        // A fresh game holds 1500 coins and the first cow costs 200, leaving 1300.
        Assert.Equal(1300, Store._store.coins);
        var cow = Game.Get<Animals>("CowPen/Cow1");
        var start = cow.transform.position;
        host.Run("tap CowPen/Cow1");
        host.Run("tap Interaction/Seed");
        Assert.True(cow.giving);
        // Feeding takes 3 wheat from the 10 a fresh game holds (the refusal case below asks for
        // 3), leaving 7.
        Assert.Equal(7, Store.getQuantity(EveryItem.Wheat));
        host.Run("wait 5");
        // After five seconds the cow is expected to be within 4.1 units of its trough and away
        // from where it started.
        Assert.True(Vector3.Distance(cow.transform.position, Game.Find("Cow1Feed/Trough").transform.position) <= 4.1f);
        Assert.NotEqual(start, cow.transform.position);
        host.Run("tap CowPen/Cow1");
        // Skip ends the wait on the milk; ten seconds later the animal AI is running again and the
        // milk is ready to pick.
        host.Run("tap Interaction/Time/Skip");
        host.Run("wait 10");
        Assert.True(cow.GetComponent<Emerald_Animal_AI>().enabled);
        Assert.True(cow.pick);
        host.Run("tap CowPen/Cow1");
        host.Run("wait 1");
        Assert.Contains("+2 Milk", Game.Output.ToString());
        Assert.Equal(2, Store.getQuantity(EveryItem.Milk));
    }

    [Fact]
    public void FeedIsRefusedWithoutStock()
    {
        var host = Buy("Animals", "Cow");
        // Two wheat is one short of the 3 a feed costs, so the tap only shows the requirement and
        // the cow does not start giving.
        Store.setQuantity(EveryItem.Wheat, 2);
        host.Run("tap CowPen/Cow1");
        Assert.Contains("3 Wheat Required", Game.Output.ToString());
        Assert.False(Game.Get<Animals>("CowPen/Cow1").giving);
    }

    [Fact]
    public void PenShowsAsManyAnimalsAsBoughtAfterARestart()
    {
        var folder = Game.NewFolder(true);
        var host = Game.Start(folder);
        for (int i = 0; i < 2; i++)
        {
            Game.Buy(host, "Animals", "Cow");
            host.Run("wait 1");
        }
        // The second cow costs more than the first: 1500 less 200 and 300 leaves 1000.
        Assert.Equal(1500 - 200 - 300, Store._store.coins);
        // Restarting from the same folder must show one pen animal for each cow bought, and no
        // hen.
        Game.Start(folder);
        Assert.True(Game.Find("CowPen/Cow1").activeSelf && Game.Find("CowPen/Cow2").activeSelf);
        Assert.False(Game.Find("HenPen/Hen1").activeSelf);
    }

    // C2: the mill turns wheat dragged onto it into flour, once while it cooks, skipped and
    // collected.
    [Fact]
    public void MillCooksFlourFromWheat()
    {
        var host = Buy("Machines", "FlourMill");
        var mill = Game.Get<Machine>("GridVeiw/Mill/Machine");
        host.Run("tap GridVeiw/Mill/Machine");
        Assert.True(GameManager.instance.Machine_canvas.enabled);
        // Seven wheat left after two drags from 10 means only one drag was charged, since two
        // equal charges cannot take 3 in all; the drag made while cooking adds nothing.
        host.Run("drag MachineCanvas/Ingredients MachineCanvas/MachineCenter");
        Assert.True(mill.cooking);
        host.Run("drag MachineCanvas/Ingredients MachineCanvas/MachineCenter");
        Assert.Equal(7, Store.getQuantity(EveryItem.Wheat));
        host.Run("wait 2");
        // Skip is tapped two seconds into cooking, and two seconds later the flour must be ready
        // to pick.
        host.Run("tap Interaction/Time/Skip");
        host.Run("wait 2");
        Assert.True(mill.pick);
        host.Run("tap GridVeiw/Mill/Machine");
        host.Run("wait 1");
        Assert.Contains("+1 Wheatflour", Game.Output.ToString());
        Assert.Equal(1, Store.getQuantity(EveryItem.Wheatflour));
    }

    [Fact]
    public void LockedAndShortRecipesDoNotCook()
    {
        var host = Buy("Machines", "FlourMill");
        var mill = Game.Get<Machine>("GridVeiw/Mill/Machine");
        host.Run("tap GridVeiw/Mill/Machine");
        // Recipe1 is still locked at the starting level, so choosing it shows the level needed,
        // and dropping the ingredients starts nothing; the 5 sugarcane stay.
        host.Run("drag MachineCanvas/RecipeList/Content/Recipe1 MachineCanvas/RecipeList/Center");
        host.Run("wait 1");
        Assert.Contains("Required Level: 3", Game.Output.ToString());
        host.Run("drag MachineCanvas/Ingredients MachineCanvas/DropZone");
        Assert.False(mill.cooking);
        Assert.Equal(5, Store.getQuantity(EveryItem.Sugarcane));
        // With 2 wheat the unlocked Recipe0 is short, so the drop neither cooks nor takes any
        // wheat.
        Store.setQuantity(EveryItem.Wheat, 2);
        host.Run("tap MachineCanvas/RecipeList/Content/Recipe0");
        host.Run("drag MachineCanvas/Ingredients MachineCanvas/DropZone");
        Assert.False(mill.cooking);
        Assert.Equal(2, Store.getQuantity(EveryItem.Wheat));
    }

    // C3: the build menu lists and spawns machines that open their view on a tap; a machine moves to
    // a free plot with Done, a taken plot refuses it, it stands there after a restart, and Cancel
    // puts it back; the plot flags are saved.
    [Fact]
    public void BuildMenuSpawnsAndMachinesMoveBetweenPlots()
    {
        var folder = Game.NewFolder(true);
        var host = Game.Start(folder);
        host.Run("tap Gameplay/BuildBtn");
        // The first building icon is labelled Free, and the first service costs 250.
        Assert.Equal("Free", Game.Text("BuildMenu/Buildings/Icon(Clone)/Text"));
        Assert.Equal("250", Game.Text("BuildMenu/Services/Icon(Clone)/Text"));
        host.Run("tap BuildMenu/Buildings/Icon(Clone)");
        Assert.Equal(new Vector3(0, 0.02f, -36), GameObject.Find("Well(Clone)").transform.position);
        host.Run("tap BuildMenu/CloseMenu");
        host.Run("tap Well(Clone)");
        Assert.True(GameManager.instance.Machine_canvas.enabled);
        // The well's ingredient line ends with the 2 sugarcane it needs.
        Assert.EndsWith("/2</color> Sugarcane", Game.Text("MachineCanvas/Ingredients/Ingredient0/Count"));
        host.Run("tap Close");
        Game.Buy(host, "Machines", "FlourMill");
        host.Run("wait 2");

        var mill = Game.Find("GridVeiw/Mill/Machine").transform;
        var file = GameManager.instance.store.file;
        host.Run("tap GridVeiw/Mill/MoveCanvas/Move");
        host.Run("wait 1");
        host.Run("drag GridVeiw/Mill/Machine GridVeiw/MachineGrid3");
        host.Run("wait 1");
        // MachineGrid3 is taken, so that drag leaves the mill at x 15, on the plot it was bought
        // onto, MachineGrid1, whose flag clears below; the free MachineGrid2 at x 25 is kept once
        // Done is tapped.
        Assert.Equal(15, mill.position.x, 1);
        host.Run("drag GridVeiw/Mill/Machine GridVeiw/MachineGrid2");
        host.Run("wait 1");
        host.Run("tap DragMachine/EditButtons/Done");
        Assert.Equal(25, mill.position.x, 1);
        // Done saves the plot flags: the old plot is freed and the new one is marked bought.
        Assert.False(file.LoadBool("MachinesGrid1bought"));
        Assert.True(file.LoadBool("MachinesGrid2bought"));

        // After the restart the mill stands on MachineGrid2. Dragging it onto the now free
        // MachineGrid1 moves it to x 15 until Cancel puts it back at 25, and MachineGrid2 stays
        // flagged.
        host = Game.Start(folder);
        mill = Game.Find("GridVeiw/Mill/Machine").transform;
        Assert.Equal(25, mill.position.x, 1);
        host.Run("tap GridVeiw/Mill/MoveCanvas/Move");
        host.Run("wait 1");
        host.Run("drag GridVeiw/Mill/Machine GridVeiw/MachineGrid1");
        host.Run("wait 1");
        Assert.Equal(15, mill.position.x, 1);
        host.Run("tap DragMachine/EditButtons/Cancel");
        Assert.Equal(25, mill.position.x, 1);
        Assert.True(Game.Get<LandItem>("GridVeiw/MachineGrid2").flag);
    }
}
