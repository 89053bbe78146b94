using System.IO;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveFileTests
{
    // F3: values saved through Storeitems come back on a new start on the same save folder, and
    // Export writes the 10 by 8 sheet.
    [Fact]
    public void StoreitemsValuesSurviveARestartAndExportWritesTheSheet()
    {
        var folder = Path.Combine(Path.GetTempPath(), "farm-f3-" + Path.GetRandomFileName());
        Engine.Boot(folder);
        var file = new GameObject("Save").AddComponent<Storeitems>();
        file.Save("coins", 250);
        file.SaveBool("Fruits0bought", true);
        file.SaveString("btn0time", "12/14/2026 10:00:00");
        file.SaveArray("levels", new[] { 3, 1, 4 });
        file.Export();
        Engine.Frame();

        Engine.Boot(folder);
        file = new GameObject("Save").AddComponent<Storeitems>();
        Assert.Equal(250, file.Load("coins"));
        Assert.True(file.LoadBool("Fruits0bought"));
        Assert.Equal("12/14/2026 10:00:00", file.LoadString("btn0time"));
        Assert.Equal(new[] { 3, 1, 4 }, file.LoadArray("levels"));
        var sheet = File.ReadAllLines(Path.Combine(folder, "mySheet.csv"));
        Assert.Equal(8, sheet.Length);
        Assert.All(sheet, row => Assert.Equal(10, row.Split(',').Length));
        Assert.Equal("someData", sheet[7].Split(',')[9]);
    }
}
