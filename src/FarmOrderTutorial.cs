/*
 * Runs the farm-orders step of the tutorial. GO_TO_BoardPosition zooms the camera onto the orders
 * board. When that tween ends, it shows an arrow and turns on raycast polling in Update. A tap on
 * a collider tagged Boardtag runs Farmorders_Is_Touched, which shakes the board, opens the orders
 * panel and leaves only the slot for the chosen item clickable, with a UI arrow on it. Clicking
 * that slot runs TaskOnClick, which starts wait to close the tutorial and advance the saved
 * "tutorial" step. ordercompleted carries the chosen slot index between these calls.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
public class FarmOrderTutorial : MonoBehaviour
{
    /// <summary>
    /// Index of the highlighted order slot, or -1 when none is chosen; set in Farmorders_Is_Touched
    /// and reset to -1 at the end of wait.
    /// </summary>
    private int ordercompleted = -1;
    public bool start;
    public GameObject Board;
    public GameObject arrow;
    public string Boardtag;
    public Tutorial tutorial;
    public Vector3 pos;
    public GameManager gm;
    public GameObject canvas;
    public FarmOrders farmorders;
    public Transform UI_arrow;
    public HorizontalScrollSnap scroll;
    private string itemtosell;
    private bool touch;
    private Vector3 arrow_pos;
    /// <summary>
    /// Reads GameManager and Tutorial from this same GameObject, so both components must be
    /// attached alongside this one.
    /// </summary>
    void Start()
    {
        gm = GetComponent<GameManager>();
        Board = GetComponent<Tutorial>().farmordersboard;
        tutorial = GetComponent<Tutorial>();
        pos = tutorial.Farmorderspos;
    }
    void Update()
    {
        // Polling runs only after going sets both flags; clearing touch alone is enough to stop
        // it.
        if (start && touch)
        {
            Touch();
        }
    }
    public void Touch()
    {
        // Mouse-up is true for one frame per click, but touchCount > 0 holds on every frame a
        // finger stays down, so a held touch raycasts each frame.
        if (Input.GetMouseButtonUp(0) || Input.touchCount > 0)
        {
            Ray ray;
            if (Input.GetMouseButtonUp(0))
            {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            }
            else
            {
                ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
            }
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                // Only the nearest collider hit is checked, so another collider in front of the
                // board swallows the tap.
                if (hit.collider.CompareTag(Boardtag))
                {
                    Farmorders_Is_Touched();
                }

            }
        }
    }
    /// <summary>
    /// Disables every slot and delete button so nothing can be clicked during the two-second pause;
    /// Deletebtn is indexed with the Slots count, so it needs at least as many entries.
    /// </summary>
    IEnumerator wait()
    {
        print("in Wait");
        for (int i = 0; i < farmorders.Slots.Length; i++)
        {
            farmorders.Slots[i].GetComponent<Button>().enabled = false;
            farmorders.Deletebtn[i].GetComponent<Button>().enabled = false;
        }
        yield return new WaitForSeconds(2);
        tutorial.Close();
        // Advances the saved tutorial step by one, e.g. 5 becomes 6.
        int step = PlayerPrefs.GetInt("tutorial");
        PlayerPrefs.SetInt("tutorial", step + 1);
        ordercompleted = -1;
    }
    public void GO_TO_BoardPosition(string item)
    {
        // Starts a half-second zoom to field of view 20 and, in the same frame, the going
        // coroutine.
        ShortcutExtensions.DOFieldOfView(tutorial.gm.Camera.GetComponent<Camera>(), 20f, 0.5f);
        StartCoroutine(going(item));
    }
    IEnumerator going(string item)
    {
        tutorial.touch.GetComponent<SetPosition>().FocusOnObject(farmorders.transform, 15f);
        // A zero-second wait pushes the rest to the next frame, after FocusOnObject has run.
        yield return new WaitForSeconds(0);
        tutorial.StopInteraction();

        // The arrow, the stored item and the polling flags are set only when the zoom to 15
        // finishes, so taps during the zoom are ignored.
        ShortcutExtensions.DOFieldOfView(tutorial.gm.Camera.GetComponent<Camera>(), 15f, .5f).OnComplete(() =>
        {
            tutorial.StopInteraction();
            arrow.SetActive(true);
            itemtosell = item;
            start = touch = true;
            tutorial.StopInteraction();
        });
    }
    public void Farmorders_Is_Touched()
    {
        // Clears touch first so a finger held on the board, or a later tap, starts no second shake.
        touch = false;
        tutorial.Character.SetActive(false);
        arrow.SetActive(false);
        // The panel opens only after the 0.3-second shake completes, while HideCanvas below runs
        // immediately.
        ShortcutExtensions.DOShakeScale(Board.transform, 0.3f, 0.3f, 5, 90).OnComplete(() =>
        {
            gm.farmOrders();
            ShortcutExtensions.DOScale(Board.transform, new Vector3(1.18f, 1.18f, 1.18f), 0.1f);
            // The slot number for the stored item is used directly as an index into Slots.
            ordercompleted = farmorders.getSlotNo(itemtosell);
            for (int i = 0; i < farmorders.Slots.Length; i++)
            {
                farmorders.Slots[i].GetComponent<Button>().enabled = false;
                farmorders.Deletebtn[i].GetComponent<Button>().enabled = false;
            }
            farmorders.Slots[ordercompleted].GetComponent<Button>().enabled = true;
            // Clearing existing listeners before adding TaskOnClick leaves the tutorial handler as
            // the slot's only click action.
            farmorders.Slots[ordercompleted].GetComponent<Button>().onClick.RemoveAllListeners();
            farmorders.Slots[ordercompleted].GetComponent<Button>().onClick.AddListener(TaskOnClick);
            UI_arrow.SetParent(farmorders.Slots[ordercompleted].transform);
            // A zero-duration tween sets the arrow's anchored x to 0 at once, lining it up with
            // the slot it was just parented to.
            UI_arrow.GetComponent<RectTransform>().DOAnchorPosX(0, 0);
            UI_arrow.gameObject.SetActive(true);
            tutorial.StopInteraction();
        });
        tutorial.HideCanvas();
    }
    public void TaskOnClick()
    {
        UI_arrow.gameObject.SetActive(false);
        // The star reward is set to the level slider's maximum, cast to int.
        FarmOrders.instance.Starwithvalue.GetComponent<StarsAndCoins>().add = (int)GetComponent<Player>().playerlevel.GetComponent<Slider>().maxValue;
        print("Tutorial");
        // Removes the listener and disables the slot so TaskOnClick cannot fire a second time.
        FarmOrders.instance.Slots[ordercompleted].GetComponent<Button>().onClick.RemoveAllListeners();
        FarmOrders.instance.Slots[ordercompleted].GetComponent<Button>().enabled = false;
        StartCoroutine(wait());
        tutorial.StopInteraction();
        tutorial.HideCanvas();
        // Puts the scroll snap on the page whose index equals the slot index.
        scroll._currentPage = ordercompleted;
         // At player level 4, the NewLevel button's listeners are replaced with RateUs.
         if (GetComponent<Player>()._player.currentlevel ==4)
          {
              tutorial.NewLevel.GetComponent<Button>().onClick.RemoveAllListeners();
              tutorial.NewLevel.GetComponent<Button>().onClick.AddListener(GetComponent<Player>().RateUs);
         }
    }

    /// <summary>
    /// Destroys both arrows together with this component.
    /// </summary>
    void OnDestroy()
    {
        DestroyImmediate(arrow);
        DestroyImmediate(UI_arrow.gameObject);
    }
}
