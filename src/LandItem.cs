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
    /// Takes this plot's entry from the land file, then its saved flag where one exists.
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
    }

    /// <summary>
    /// Places the edited machine on this plot and marks the plot taken; the mirror of Item.on_Yes.
    /// </summary>
    public void updateLandChange(GameObject item)
    {
        item.transform.position = new Vector3(transform.position.x, item.transform.position.y, transform.position.z);
        flag = true;
        file.SaveBool("MachinesGrid" + id + "bought", true);
    }
}
