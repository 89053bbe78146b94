/*
 * Walks the player through buying a mill from the shop, loading it and collecting its flour.
 * ShopPointing zooms out and wires the shop button to OnShopClick. That opens shop tab 1, locks
 * the tab buttons and wires the machine button to MachinePlaced. MachinePlaced unlocks the tabs,
 * finds the object named "Mill" and turns on Update's raycast polling. A tap on the mill's first
 * child runs MachineTouched. Before the flour is ready, it starts loading and polls through
 * CheckCooking and Cooking on Invoke timers. Once pick is set, it collects the flour, calls
 * store.itemUsed with Wheatflour and -4, and advances the saved "tutorial" step.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MachineTutorial : MonoBehaviour
{
    private Tutorial tutorial;
    private Vector3 pos;
    /// <summary>
    /// Update raycasts only while start and touch are both true.
    /// </summary>
    public bool start, touch, cooking, pick;
    public GameObject ShopArrow, MachineArrow, Shopbtn, MachineBTN, Placebtn, IngredientArrow,arrow;
    private GameObject machine;
    // Start is called before the first frame update
    void Start()
    {
        tutorial = GetComponent<Tutorial>();
        pos = tutorial.fruitpos;
    }

    // Update is called once per frame
    void Update()
    {
        if (start && touch)
        {
            Touch();
        }
    }

    public void ShopPointing()
    {
        // The shop listener is added only once the zoom to orthographic size 15 ends.
        tutorial.gm.Camera.GetComponent<Camera>().DOOrthoSize(15, .5f).OnComplete(() =>
        {
        tutorial.Message("Now you can buy new thing from shop. Open shop & build a factory.", 0.5f, false);
        ShopArrow.SetActive(true);
        ShopArrow.GetComponent<Animator>().enabled = true;
        Shopbtn.GetComponent<Button>().enabled = true;
        Shopbtn.GetComponent<Button>().onClick.AddListener(OnShopClick);
        });
    }
    public void OnShopClick()
    {
        tutorial.Character.SetActive(false);
        // Each handler removes its own listener, so each button runs its step once.
        Shopbtn.GetComponent<Button>().onClick.RemoveListener(OnShopClick);
        Shopbtn.GetComponent<Button>().enabled = false;
        ShopArrow.SetActive(false);
        ShopArrow.GetComponent<Animator>().enabled = false;
        tutorial.shop.TabBTN(1);
        MachineArrow.SetActive(true);
        MachineArrow.GetComponent<Animator>().enabled = true;
        MachineBTN.GetComponent<Button>().onClick.AddListener(MachinePlaced);
        // Every tab button is disabled so the player stays on tab 1 until MachinePlaced re-enables
        // them.
        for (int i = 0; i < tutorial.shop.tabButtons.Length; i++)
        {
            tutorial.shop.tabButtons[i].GetComponent<Button>().enabled = false;
        }
        tutorial.StopInteraction();
    }
    public void MachinePlaced()
    {
        for (int i = 0; i < tutorial.shop.tabButtons.Length; i++)
        {
            tutorial.shop.tabButtons[i].GetComponent<Button>().enabled = true;
        }
        MachineBTN.GetComponent<Button>().onClick.RemoveListener(MachinePlaced);
        MachineArrow.SetActive(false);
        MachineArrow.GetComponent<Animator>().enabled = false;
        tutorial.Character.SetActive(true);
        tutorial.Message("Tap on Factory", 0.5f, false);
        // Looks the mill up by name when this runs, so an active object named "Mill" must exist
        // then; Touch and every later step read from it.
        machine = GameObject.Find("Mill");
        tutorial.HideCanvas();
        tutorial.StopInteraction();
        arrow.SetActive(true);
        GetComponent<GameManager>().onUI = true;
        touch = true;
         start = true;
    }
    public void Touch()
    {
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
                // Only the mill's first child counts as a hit; the same child carries the Machine
                // component read below.
                if (hit.collider.gameObject == machine.transform.GetChild(0).gameObject)
                {
                    MachineTouched();

                }

            }
        }
    }
    public void MachineTouched()
    {
        arrow.SetActive(false);
        tutorial.Character.SetActive(false);
        tutorial.StopInteraction();
        // With pick set the tap collects; otherwise it starts loading the machine.
        if (machine.transform.GetChild(0).GetComponent<Machine>().pick)
        {
            tutorial.Character.SetActive(true);
            tutorial.Message("Great work! Now you call sell it from orders.",0.5f,false);
            machine.transform.GetChild(0).GetComponent<Machine>().onTouch();
            GetComponent<GameManager>().store.itemUsed(EveryItem.Wheatflour, -4);
            int i = PlayerPrefs.GetInt("tutorial");
            PlayerPrefs.SetInt("tutorial", i + 1);
            start = false;
            tutorial.tutorial();
        }
        else
        {
            IngredientArrow.SetActive(true);
            IngredientArrow.GetComponent<Animator>().enabled = true;
            // Further taps are ignored while cooking is polled; Cooking restores touch once the
            // flour is ready.
            touch = false;
            machine.transform.GetChild(0).GetComponent<Machine>().onTouch();
            Invoke("CheckCooking", 1f);
        }
    }
    /// <summary>
    /// First runs one second after loading, then re-checks every 0.5 seconds until the Machine
    /// reports cooking.
    /// </summary>
    public void CheckCooking()
    {
        tutorial.StopInteraction();
        if (machine.transform.GetChild(0).GetComponent<Machine>().cooking)
        {
            tutorial.Character.SetActive(true);
            tutorial.Message("Use coins to finish grinding quickly",0.5f,false);
            IngredientArrow.SetActive(false);
            IngredientArrow.GetComponent<Animator>().enabled = false;
            tutorial.HideCanvas();
            tutorial.time_arrow.GetComponent<Image>().DOFade(1, .25f).SetDelay(0.5f);
            Invoke("Cooking", 1f);
        }
        else
        {
            Invoke("CheckCooking", 0.5f);
        }
    }
    /// <summary>
    /// Re-checks every 0.5 seconds until the Machine reports pick, setting its timetoshow to 10 on
    /// each miss. When ready, touch is restored so the next tap on the mill takes the collect
    /// branch of MachineTouched.
    /// </summary>
    public void Cooking()
    {
        tutorial.StopInteraction();
        if (machine.transform.GetChild(0).GetComponent<Machine>().pick)
        {
            tutorial.time_arrow.GetComponent<Image>().DOFade(0, .25f).SetDelay(0f);
            tutorial.HideCanvas();
            GetComponent<GameManager>().onUI = true;
            touch = true;
            tutorial.Message("Collect your flour.",0.5f,false);

        }
        else
        {
            Invoke("Cooking", 0.5f);
            machine.transform.GetChild(0).GetComponent<Machine>().timetoshow = 10;
        }
    }
    void OnDestroy()
    {
        
        // Destroys the mill, ingredient and machine arrows together with this component.
        DestroyImmediate(arrow);
        DestroyImmediate(IngredientArrow);
        DestroyImmediate(MachineArrow);
    }
}
