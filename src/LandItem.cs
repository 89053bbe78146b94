using UnityEngine.EventSystems;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Grid plot data; flag is cleared when a machine is lifted off the plot and set again by
/// ItemEdit.reset.
/// </summary>
public class LandItem : MonoBehaviour
{

    /// <summary>
    /// Matched against Item.myOldLandId and used in the "MachinesGrid&lt;id&gt;bought" save key.
    /// </summary>
    public int id;
    private int m_id;
    public int prefabId;
    public bool flag;
    public int yRot;
    private LandItem landItem;
    public Shop shop;
    private GameManager gm;
    public Storeitems file;
    private GameObject camera;
    public GameObject skipTime;
    public GameObject Skiptext;

    /// <summary>
    /// Takes this plot's entry from the land file, then its saved flag and item where they exist; a
    /// taken plot puts the scene's item with its prefabId onto itself, turned by yRot.
    /// </summary>
    void Start()
    {
        landItem = FindObjectOfType<LandXMLParsing>().readLandItem(id);
        prefabId = landItem.prefabId;
        flag = landItem.flag;
        yRot = landItem.yRot;
        if (ES2.Exists("storeitems.txt?tag=MachinesGrid" + id + "bought"))
        {
            flag = file.LoadBool("MachinesGrid" + id + "bought");
        }
        if (ES2.Exists("storeitems.txt?tag=MachinesGrid" + id + "prefabId"))
        {
            prefabId = file.Load("MachinesGrid" + id + "prefabId");
        }
        foreach (Item item in FindObjectsOfType<Item>())
        {
            if (flag && item.prefId == prefabId)
            {
                updateLandChange(item.gameObject);
                item.transform.eulerAngles = new Vector3(0, yRot, 0);
            }
        }
    }

    /// <summary>
    /// Places the edited machine on this plot and marks the plot taken with that item's prefId; the
    /// mirror of Item.on_Yes.
    /// </summary>
    public void updateLandChange(GameObject item)
    {
        item.transform.position = new Vector3(transform.position.x, item.transform.position.y, transform.position.z);
        flag = true;
        prefabId = item.GetComponent<Item>().prefId;
        file.SaveBool("MachinesGrid" + id + "bought", true);
        file.Save("MachinesGrid" + id + "prefabId", prefabId);
    }
}
