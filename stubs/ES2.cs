// Stand-in for the Easy Save 2 plug-in (ES2, ES2Settings, ES2Spreadsheet): values are kept per file
// and tag ("storeitems.txt?tag=coins") in plain text files in Application.persistentDataPath, one
// tag a line, and written at the end of each frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public class ES2Settings
{
    public enum SaveLocation { File, PlayerPrefs, Memory, Resources }
    public SaveLocation saveLocation = SaveLocation.File;
}

public static class ES2
{
    static readonly Dictionary<string, Dictionary<string, string>> files = new Dictionary<string, Dictionary<string, string>>();
    static readonly HashSet<string> dirty = new HashSet<string>();

    internal static void Reset() { files.Clear(); dirty.Clear(); }
    static void Split(string path, out string file, out string tag)
    {
        int q = path.IndexOf("?tag=", StringComparison.Ordinal);
        file = q < 0 ? path : path.Substring(0, q);
        tag = q < 0 ? "" : path.Substring(q + 5);
    }
    static Dictionary<string, string> Open(string file)
    {
        if (files.TryGetValue(file, out var d)) return d;
        d = new Dictionary<string, string>();
        var full = Path.Combine(Application.persistentDataPath, file);
        if (File.Exists(full))
            foreach (var line in File.ReadAllLines(full))
            {
                int i = line.IndexOf('\t');
                if (i > 0) d[line.Substring(0, i)] = line.Substring(i + 1).Replace("\\n", "\n");
            }
        files[file] = d;
        return d;
    }
    internal static void Flush()
    {
        foreach (var file in dirty)
            File.WriteAllLines(Path.Combine(Application.persistentDataPath, file), files[file].Select(p => p.Key + "\t" + p.Value.Replace("\n", "\\n")));
        dirty.Clear();
    }

    static string Text(object v)
    {
        if (v is Array a) return string.Join(",", a.Cast<object>().Select(Text));
        return Convert.ToString(v, CultureInfo.InvariantCulture);
    }
    public static void Save<T>(T value, string path)
    {
        Split(path, out var file, out var tag);
        Open(file)[tag] = Text(value);
        // In this stub the file is written only when Flush runs at the end of the frame. Easy Save
        // 2 writes the file during the Save call itself.
        dirty.Add(file);
    }
    /// <summary>
    /// This stub ignores the settings argument, so saveLocation never changes where the value goes.
    /// Easy Save 2 saves to the location that the settings name.
    /// </summary>
    public static void Save<T>(T value, string path, ES2Settings settings) { Save(value, path); }
    public static bool Exists(string path) { return Exists(path, null); }
    public static bool Exists(string path, ES2Settings settings)
    {
        Split(path, out var file, out var tag);
        return Open(file).ContainsKey(tag);
    }
    static string Raw(string path)
    {
        Split(path, out var file, out var tag);
        if (!Open(file).TryGetValue(tag, out var s)) throw new Exception("Load failed: tag '" + tag + "' does not exist in " + file);
        return s;
    }
    public static T Load<T>(string path) { return Load<T>(path, null); }
    public static T Load<T>(string path, ES2Settings settings)
    {
        return (T)Convert.ChangeType(Raw(path), typeof(T), CultureInfo.InvariantCulture);
    }
    public static T[] LoadArray<T>(string path, ES2Settings settings)
    {
        var s = Raw(path);
        return s.Length == 0 ? new T[0] : s.Split(',').Select(x => (T)Convert.ChangeType(x, typeof(T), CultureInfo.InvariantCulture)).ToArray();
    }
}

public class ES2Spreadsheet
{
    readonly Dictionary<(int, int), string> cells = new Dictionary<(int, int), string>();
    public void SetCell(int column, int row, object value) { cells[(column, row)] = Convert.ToString(value, CultureInfo.InvariantCulture); }
    /// <summary>Writes the cells as CSV (one line a row) to the save folder.</summary>
    public void Save(string path)
    {
        int cols = cells.Keys.Select(k => k.Item1).DefaultIfEmpty(-1).Max() + 1, rows = cells.Keys.Select(k => k.Item2).DefaultIfEmpty(-1).Max() + 1;
        var lines = Enumerable.Range(0, rows).Select(r => string.Join(",", Enumerable.Range(0, cols).Select(c => cells.TryGetValue((c, r), out var v) ? v : "")));
        File.WriteAllLines(Path.Combine(Application.persistentDataPath, path), lines);
    }
}
