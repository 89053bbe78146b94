using UnityEngine;



public class Storeitems : MonoBehaviour
{
   
    

    private ES2Settings settings;
    public string name;
    public int quantity;

    public static Storeitems instance;
    /// <summary>
    /// Seeds the saved quantity only on first run, so later changes to the Inspector value do not
    /// overwrite saved data.
    /// </summary>
    void Awake()
    {
        instance = this;
        settings = new ES2Settings();
        settings.saveLocation = ES2Settings.SaveLocation.File;
        string tag = "storeitems.txt?tag=" + name;

        // The existence check and the save both use the File settings, as every load does.
        if (!ES2.Exists(tag,settings))
        {
            ES2.Save(quantity, tag, settings);
        }
       
    }

    /// <summary>
    /// Also overwrites this component's quantity field with the loaded value, whatever item was
    /// requested.
    /// </summary>
    public int Load(string item)
    {
        quantity = ES2.Load<int>("storeitems.txt?tag=" + item,settings);
        return quantity;
    }

    public int[] LoadArray(string item)
    {
        return ES2.LoadArray<int>("storeitems.txt?tag=" + item,settings);
    }

    public void SaveArray(string item, int[] array)
    {
        string tag = "storeitems.txt?tag=" + item;
        ES2.Save(array, tag, settings);
    }

    /// <summary>
    /// All getters and setters share storeitems.txt and key each value by its item tag.
    /// </summary>
    public void Save(string item, int itemquantity)
    {
        string tag = "storeitems.txt?tag=" + item;
        ES2.Save(itemquantity, tag, settings);

    }

    public bool LoadBool(string item)
    {
        return ES2.Load<bool>("storeitems.txt?tag=" + item, settings);
    }

    public void SaveBool(string item, bool state)
    {
        string tag = "storeitems.txt?tag=" + item;
        ES2.Save(state, tag, settings);
    }

    public void SaveString(string item, string st)
    {
        string tag = "storeitems.txt?tag=" + item;
        ES2.Save(st, tag, settings);
    }

    public string LoadString(string item)
    {

        return ES2.Load<string>("storeitems.txt?tag=" + item,settings);
           
    }

    /// <summary>
    /// Writes a 10 by 8 grid of fixed text to mySheet.csv.
    /// </summary>
    public void Export()
    {
        ES2Spreadsheet spreadsheet = new ES2Spreadsheet();

        // Just our test loop to add some stuff
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                spreadsheet.SetCell(i, j, "someData");
            }
        }
        // Save out the file we just made to a file in the persistent data path. This will be what's exported.
        spreadsheet.Save("mySheet.csv");
    }

}
