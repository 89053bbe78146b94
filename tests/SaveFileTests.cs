/*
 * Checks that values saved through the game's store file survive a restart on the same save
 * folder. The test writes ints, a bool, a string and an int array, exports, starts the game again
 * and reads each value back. It then checks the exported CSV sheet.
 */
using System.IO;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveFileTests
{
    // F3: values saved through the game's Storeitems come back on a new start on the same save
    // folder, and Export writes the 10 by 8 sheet.
    [Fact]
    public void StoreitemsValuesSurviveARestartAndExportWritesTheSheet()
    {
        var folder = Game.NewFolder(true);
        var host = Game.Start(folder);
        var file = GameManager.instance.store.file;
        file.Save("gold", 250);
        file.SaveBool("Fruits9bought", true);
        file.SaveString("btn9time", "12/14/2026 10:00:00");
        file.SaveArray("levels", new[] { 3, 1, 4 });
        file.Export();
        host.Run("wait 0.1");

        // The second start uses the same folder, so the file must be fetched again from the new
        // GameManager instance.
        Game.Start(folder);
        file = GameManager.instance.store.file;
        Assert.Equal(250, file.Load("gold"));
        Assert.True(file.LoadBool("Fruits9bought"));
        Assert.Equal("12/14/2026 10:00:00", file.LoadString("btn9time"));
        Assert.Equal(new[] { 3, 1, 4 }, file.LoadArray("levels"));
        var sheet = File.ReadAllLines(Path.Combine(folder, "mySheet.csv"));
        // The sheet has 8 rows, and every row splits into 10 comma-separated cells.
        Assert.Equal(8, sheet.Length);
        Assert.All(sheet, row => Assert.Equal(10, row.Split(',').Length));
        // The last cell, row 8 column 10, holds "someData".
        Assert.Equal("someData", sheet[7].Split(',')[9]);
    }
}
