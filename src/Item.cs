/*
 * Represents a placed machine and runs its move mode. go_editing enters the mode: an outline child
 * appears, the camera glides to the grid view, plot markers show, and camera input stops. It also
 * attaches ItemEdit, frees the plot underneath and records that plot's id. on_Yes and on_No both
 * leave the mode and restore camera input, but only on_Yes also saves the old plot as not bought.
 * Outside move mode, a short tap opens the Machine on this object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class Item : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{

    public string title;
    public int prefId;
    public int cost;
    public Sprite imgSprite;
    GameObject outline;
    public int myOldLandId;
    GameObject cam;
    GameObject grid;
    GameObject[] grids;
    GameManager gameManager;
    Machine machine;
    float delay;
    // Use this for initialization

    void Start()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        cam = GameObject.Find("Main Camera");
        grid = GameObject.Find("GridVeiw");
        machine = GetComponent<Machine>();
        grids = GameObject.FindGameObjectsWithTag("MachineGrid");
    }
    void OnMouseDown()
    {

    }

    void OnMouseUp()
    {
        
    }
    bool editing;
    public void go_editing()
    {
        editing = true;
        // go_editing may run before Start has cached these, so each lookup is repeated here when
        // it is still null.
        if (gameManager == null)
        {
            gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        }
        outline = Instantiate(gameManager.MachineOutline, transform.position, transform.rotation);
        outline.transform.parent = transform;
        outline.transform.localPosition = new Vector3(0, -2.5f, 0);
        outline.transform.localEulerAngles = new Vector3(90, 90, 0);


        if (grid == null)
        {
            grid = GameObject.Find("GridVeiw");

        }
        if (cam == null)
        {
            cam = GameObject.Find("Main Camera");
        }
        // Over half a second the camera moves to the grid view's position and zooms to
        // orthographic size 13.
        cam.GetComponent<Transform>().DOMove(grid.transform.localPosition, 0.5f);
        cam.GetComponent<Camera>().DOOrthoSize(13, 0.5f);

        if (grids == null)
        {
            grids = GameObject.FindGameObjectsWithTag("MachineGrid");
        }
        for (int i = 0; i < grids.Length; i++)
        {
            grids[i].GetComponent<MeshRenderer>().enabled = true;
        }
        editing = true;
        // Turning off TouchCamera and the PhysicsRaycaster stops camera panning and pointer events
        // on 3D objects, so other machines' OnPointerUp cannot fire during the move.
        cam.GetComponent<TouchCamera>().enabled = false;
        cam.GetComponent<PhysicsRaycaster>().enabled = false;
        if (grid == null)
        {
            grid = GameObject.Find("GridVeiw");
        }
        gameManager.DragMachine.SetActive(true);
        gameManager.DragMachine.transform.GetChild(1).gameObject.SetActive(false);
        gameManager.DragMachine.transform.GetChild(0).gameObject.SetActive(true);
        gameManager._Gameplay.enabled = false;
        gameManager.Exp.enabled = false;
        if (cam == null)
        {
            cam = GameObject.Find("Main Camera");
            grid = GameObject.Find("GridVeiw");

        }
        // ItemEdit now moves this object onto free plots as it is dragged.
        gameObject.AddComponent<ItemEdit>();
        gameManager.EditingItem = gameObject;
        gameManager.isEditing = true;
        gameManager.isLandChanged = true;
       
        flag = true;
        isDown = false;
        gameManager._itemEditing = this;
        RaycastHit hit;
        // A downward ray from the machine finds the plot it stands on. Clearing that plot's flag
        // lets ItemEdit move back onto it, and its id is kept both here and in GameManager, where
        // ItemEdit.reset reads it.
        if (Physics.Raycast(transform.position, Vector3.down, out hit))
        {
            if (hit.transform.CompareTag("MachineGrid"))
            {
                myOldLandId = hit.transform.GetComponent<LandItem>().id;
                hit.transform.GetComponent<LandItem>().flag = false;
                gameManager.editingLandItem = hit.transform.gameObject;
                gameManager.myOldLandId = myOldLandId;

            }
        }
    }
    public void on_Yes()
    {
        for (int i = 0; i < grids.Length; i++)
        {
            grids[i].GetComponent<MeshRenderer>().enabled = false;
        }
        LandItem myLand;
        editing = false;
        // Only the first plot with the old id is changed; the saved key matches the one LandItem
        // reads in Start, so that plot loads as free next time.
        foreach (GameObject g in grids)
        {
            myLand = g.GetComponent<LandItem>();
            if (myLand.id == myOldLandId)
            {
                myLand.flag = false;
                myLand.file.SaveBool("MachinesGrid" + myLand.id + "bought", false);
                break;
            }
        }

        cam.GetComponent<TouchCamera>().enabled = true;
        cam.GetComponent<PhysicsRaycaster>().enabled = true;
        gameManager.machineview = false;
        gameManager.onUI = false;
        DestroyImmediate(outline);
        gameManager.DefaultTouch();



    }
    public void on_No()
    {
        for (int i = 0; i < grids.Length; i++)
        {
            grids[i].GetComponent<MeshRenderer>().enabled = false;
        }
        editing = false;
        cam.GetComponent<TouchCamera>().enabled = true;
        cam.GetComponent<PhysicsRaycaster>().enabled = true;
        gameManager.machineview = false;
        gameManager.onUI = false;
        // Unlike on_Yes, no plot flag or saved value changes; the object stays where ItemEdit last
        // put it.
        DestroyImmediate(outline);
        gameManager.DefaultTouch();


    }
    bool flag;
    bool isDown;
    public void OnPointerClick(PointerEventData eventData)
    {
       
    }
    public void OnPointerDown(PointerEventData eventData)
    {
       
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (!editing && !gameManager.machineview)
        {
            // A press shorter than 0.2 seconds counts as a tap, so dragging the camera across a
            // machine does not open it.
            if(gameManager.Camera.GetComponent<TouchCamera>().downtime<0.2f)
            {
            GetComponent<Machine>().onTouch();
            }
        }
    }

    private void OnMouseOver()
    {
        
    }
}
