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
}
