using System.IO;
using StandIn;
using UnityEngine;

/// <summary>Starts the game through the example's host on a save folder, as the program does.</summary>
public static class Game
{
    public static StringWriter Output;

    static readonly string Root = Path.Combine(Path.GetTempPath(), "farm-tests");

    static Game()
    {
        if (Directory.Exists(Root)) Directory.Delete(Root, true);
    }

    public static string NewFolder(bool pastTutorial)
    {
        var folder = Path.Combine(Root, Path.GetRandomFileName());
        Directory.CreateDirectory(folder);
        if (pastTutorial) File.WriteAllText(Path.Combine(folder, "PlayerPrefs.txt"), "tutorial = 11\n");
        return folder;
    }

    /// <summary>Starts the program on the folder and waits until the farm scene runs.</summary>
    public static Host Start(string folder)
    {
        GameManager.ad = true; GameManager.animate = GameManager.call = false; GameManager.isloaded = false;
        Output = new StringWriter();
        var host = new Host(folder, Output);
        host.Run("wait 9");
        return host;
    }

    /// <summary>Opens the shop, picks the tab and taps the item's buy button.</summary>
    public static void Buy(Host host, string tab, string item)
    {
        host.Run("tap Gameplay/ShopBtn");
        host.Run("tap Shop/Tabs/" + tab);
        host.Run("tap Shop/Content/" + tab + "/" + item);
    }

    public static GameObject Find(string path) { return Engine.Find(path, false); }
    public static T Get<T>(string path) where T : Component { return Find(path).GetComponent<T>(); }
    public static string Text(string path) { return Get<UnityEngine.UI.Text>(path).text; }
}
