/*
 * Runs the game from a text script. The constructor sends the engine log to the output, boots the
 * engine with a save folder, registers and opens the scenes, and takes a first snapshot of the
 * screen. Main passes each console line to Run, which echoes it, dispatches it through Execute to
 * the Hands helpers, and then compares a fresh ScreenTexts snapshot with the previous one. The
 * Text.Changed handler collects texts that changed while visible during a command, so a message
 * that vanished before the snapshot is still reported as gone. Visible decides what counts as on
 * screen for the handler, ScreenTexts and Show alike.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host: does the engine's part for the game. It registers the two scenes, opens the loading
/// scene, and turns typed commands into the player's hands and the engine's physics, printing the
/// game's log lines and, after each command, every text on screen that changed.
/// </summary>
public class Host
{
    readonly TextWriter output;
    /// <summary>
    /// The snapshot left by the last command, keyed by object path; each new snapshot is compared
    /// against it.
    /// </summary>
    Dictionary<string, string> lastScreen = new Dictionary<string, string>();
    /// <summary>
    /// Mirrors the last focus command and decides whether wait runs frames or sleeps in real time.
    /// </summary>
    bool focused = true;

    public Host(string saveFolder, TextWriter output)
    {
        this.output = output;
        Engine.Log = line => output.WriteLine(line);
        Engine.Boot(saveFolder);
        Engine.RegisterScene(FarmScene.Loading, FarmScene.BuildLoading);
        Engine.RegisterScene(FarmScene.Farm, FarmScene.BuildFarm);
        Engine.LoadScene(FarmScene.Loading);
        // Taken right after the loading scene opens, so its texts form the baseline and the first
        // command prints only what differs.
        lastScreen = ScreenTexts(null);
        // Keys are plain paths, so a later change to the same path within one command overwrites
        // the earlier one; changes made while the engine is loading are not recorded.
        Text.Changed += t => { if (!Engine.Loading && Visible(t.gameObject)) shown[Engine.PathOf(t.gameObject)] = t.text; };
    }

    // Texts set while on screen during the current command (messages that come and go).
    readonly Dictionary<string, string> shown = new Dictionary<string, string>();

    public static void Main(string[] args)
    {
        // Without an argument the save folder is "save".
        var host = new Host(args.Length > 0 ? args[0] : "save", Console.Out);
        string line;
        while ((line = Console.ReadLine()) != null) host.Run(line);
    }

    /// <summary>Runs one command line; returns false when it could not be done.</summary>
    public bool Run(string line)
    {
        var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # succeed without an echo or a diff, and lastScreen
        // is left as it was.
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        output.WriteLine("> " + line.Trim());
        bool ok = true;
        shown.Clear();
        // A thrown error, such as a missing object, a bad number or a missing argument, is printed
        // in parentheses and counts as a failure; the diff still runs.
        try { ok = Execute(words); }
        catch (Exception e) { output.WriteLine("(" + e.Message + ")"); ok = false; }
        var now = ScreenTexts(null);
        // The show command prints its own listing, so both diffs are skipped, but lastScreen is
        // still replaced.
        if (words[0] != "show")
            foreach (var p in now)
                if (!lastScreen.TryGetValue(p.Key, out var old) || old != p.Value) output.WriteLine(p.Key + ": " + p.Value);
        // A text set during the command that is absent from the final snapshot is printed as gone,
        // unless it was set to an empty string.
        if (words[0] != "show")
            foreach (var p in shown)
                if (!now.ContainsKey(p.Key) && p.Value.Length > 0) output.WriteLine(p.Key + ": " + p.Value + " (gone)");
        lastScreen = now;
        return ok;
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same under any locale.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    bool Execute(string[] w)
    {
        switch (w[0])
        {
            case "tap": return OnScreen(w[1], go => Hands.Tap(go));
            case "hold": return OnScreen(w[1], go => Hands.Press(go, F(w[2])));
            case "drag": return OnScreen(w[1], go => Hands.Drag(go, Need(w[2])));
            case "slide": return OnScreen(w[1], go => Hands.Slide(go.GetComponent<Slider>(), F(w[2])));
            case "pan": Hands.Pan(F(w[1]), F(w[2])); return true;
            case "pinch": Hands.Pinch(F(w[1])); return true;
            case "move": return OnScreen(w[1], go => Hands.Move(go, new Vector3(F(w[2]), F(w[3]), F(w[4]))));
            case "spray": return OnScreen(w[1], go => Hands.Spray(go, Need(w[2])));
            case "focus": focused = bool.Parse(w[1]); Hands.Focus(focused); return true;
            case "wait":
                // Away from the app no frames run, while the clock goes on.
                if (focused) Engine.Wait(F(w[1]));
                else System.Threading.Thread.Sleep((int)(F(w[1]) * 1000));
                return true;
            // The remaining words are joined with spaces, so a path that contains spaces still
            // resolves.
            case "show": Show(w.Length > 1 ? Need(string.Join(" ", w.Skip(1))) : null); return true;
            default: output.WriteLine("(unknown command " + w[0] + ")"); return false;
        }
    }

    static GameObject Need(string path)
    {
        var go = Engine.Find(path, false);
        if (go == null) throw new Exception("no object " + path);
        return go;
    }
    bool OnScreen(string path, Action<GameObject> act)
    {
        var go = Need(path);
        // An object that exists but is inactive is reported and fails the command without
        // throwing.
        if (!go.activeInHierarchy) { output.WriteLine("(" + path + " is not on screen)"); return false; }
        act(go);
        return true;
    }

    /// <summary>Open canvases, then every text, slider and filling bar shown under them.</summary>
    void Show(GameObject under)
    {
        // An object that is not UI gets one line with its world position and scale, or the word
        // hidden.
        if (under != null && !(under.transform is RectTransform))
            output.WriteLine(Engine.PathOf(under) + ": " + (under.activeInHierarchy ? "at " + under.transform.position + ", scale " + under.transform.localScale : "hidden"));
        // Only enabled, visible root canvases are listed, and with a target only those under it.
        foreach (var c in UnityEngine.Object.FindObjectsOfType<Canvas>())
            if (c.enabled && Visible(c.gameObject) && c.transform.parent == null && (under == null || c.transform.IsChildOf(under.transform)))
                output.WriteLine("[" + c.name + "]");
        foreach (var p in ScreenTexts(under)) output.WriteLine(p.Key + ": " + p.Value);
    }

    static bool Visible(GameObject go)
    {
        if (!go.activeInHierarchy) return false;
        // Walks from the object up to the root: any disabled canvas or any CanvasGroup with alpha
        // below 0.01 on the way, such as one fading at 0.005, hides it.
        for (var t = go.transform; t != null; t = t.parent)
        {
            var c = t.GetComponent<Canvas>();
            var g = t.GetComponent<CanvasGroup>();
            if ((c != null && !c.enabled) || (g != null && g.alpha < 0.01f)) return false;
        }
        return true;
    }

    public static Dictionary<string, string> ScreenTexts(GameObject under)
    {
        var result = new Dictionary<string, string>();
        foreach (var go in Engine.objects.ToArray())
        {
            // The !go test skips destroyed objects; only visible objects with a RectTransform are
            // reported.
            if (!go || !(go.transform is RectTransform) || !Visible(go)) continue;
            if (under != null && !go.transform.IsChildOf(under.transform)) continue;
            string value = null;
            var text = go.GetComponent<Text>();
            var slider = go.GetComponent<Slider>();
            var image = go.GetComponent<Image>();
            // Checked in priority order. An enabled text gives its string. A slider at 3.5 of 10
            // gives "3.5 / 10". A partly filled image at 0.257 gives "filled 25%", because the
            // cast truncates 25.7. A button with a mostly opaque image gives "(button)".
            if (text != null && text.enabled) value = text.text;
            else if (slider != null) value = slider.value.ToString("0.##", CultureInfo.InvariantCulture) + " / " + slider.maxValue.ToString("0.##", CultureInfo.InvariantCulture);
            else if (image != null && image.enabled && image.fillAmount < 1) value = "filled " + (int)(image.fillAmount * 100) + "%";
            else if (go.GetComponent<Button>() != null && image != null && image.color.a > 0.5f) value = "(button)";
            if (value == null) continue;
            var key = Engine.PathOf(go);
            // Repeated paths get #2, #3 and so on, in the order of Engine.objects.
            for (int n = 2; result.ContainsKey(key); n++) key = Engine.PathOf(go) + "#" + n;
            result[key] = value;
        }
        return result;
    }
}
