/*
 * Runs the cow step of the tutorial. ShopPointing zooms the camera and arms the shop button.
 * OnShopClick opens shop tab 5, locks every tab button and arms the cow button. OnBUYAnimal
 * charges the cow's price, focuses the camera on `animal` and sets start and touch. From then on,
 * Update works as a small state machine over the touch, giving and pick flags, waiting each time
 * on the animal's own flags. When a ready animal is tapped, the "tutorial" PlayerPrefs counter is
 * advanced and control returns to Tutorial.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class AnimalTutorial : MonoBehaviour {
    public Animals animal;
    private Vector3 pos;
    private Tutorial tutorial;
    public GameObject CowBTN;
    public GameObject AnimalPlace;
    public GameObject ShopArrow;
    public GameObject BtnArrow;
    public GameObject Shopbtn;
    public GameObject arrow;
    /// <summary>
    /// start gates all of Update. touch, giving and pick choose which step Update is waiting on.
    /// feed is set and cleared in this class but is not read here.
    /// </summary>
    public bool start, touch, feed, giving, pick;
    GameManager gm;
    Shop shop;
    /// <summary>
    /// Reads tutorial.gm, so a Tutorial must sit on the same GameObject and have gm set by the time
    /// this Start runs; otherwise gm.Shop throws.
    /// </summary>
    void Start () {
        tutorial = GetComponent<Tutorial>();
        gm = tutorial.gm;
        shop = gm.Shop.GetComponent<Shop>();
	}

    private void Update()
    {
        // The else-if chain handles at most one step per frame, and touch takes priority over
        // giving and pick.
        if (start)
        {
            if (touch)
            {
                Touch();
            }
            else if (giving && animal.giving)
            {
                feed = false;
                giving = false;
                pick = true;
                tutorial.StopInteraction();
                tutorial.Message("Tap to get milk instantly", 0.5f, false);
                tutorial.time_arrow.GetComponent<Image>().DOFade(1, 0.25f).SetDelay(0.5f);
            }
            else if (pick && animal.pick)
            {
                pick = false;
                arrow.SetActive(true);
                tutorial.HideCanvas();
                tutorial.StopInteraction();
                touch = true;
                tutorial.Message("Your milk is read! Sell it.", 0.5f, false);
            }
        }
    }

    public void Touch()
    {
       // touchCount > 0 stays true on every frame a finger is down, while the mouse test fires
       // only on release. When both hold, the mouse position is used.
       if(Input.GetMouseButtonUp(0) || Input.touchCount > 0)
        {
            Ray ray;
            if (Input.GetMouseButtonUp(0))
            {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            }
            else ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);

            RaycastHit hit;

            if (Physics.Raycast(ray, out hit))
            {
                // A hit on any collider carrying Animals counts. AnimalTouched then checks the
                // state of the `animal` field, not of the object that was hit.
                if(hit.collider.GetComponent<Animals>())
                    AnimalTouched();
            }
                 
        }
    }

    public void AnimalTouched()
    {
        arrow.SetActive(false);
        // If the animal is neither seeding nor ready to pick, only the arrow is hidden. touch
        // stays true, so the next tap tries again.
        if (animal.seeding)
        {
            tutorial.seed_arrow.GetComponent<Image>().DOFade(1, 0.25f).SetDelay(0.5f);
            tutorial.StopInteraction();
            animal.OnTouch();
            tutorial.HideCanvas();
            touch = false;
            feed = true;
            giving = true;
            // The feed button's listener is added here and removed inside KeepTimeShown once the
            // animal is giving.
            tutorial.seed_arrow.transform.parent.GetComponent<Button>().onClick.AddListener(KeepTimeShown);

        }
        else if (animal.pick)
        {
            tutorial.time_arrow.GetComponent<Image>().DOFade(0, 0.25f).SetDelay(0f);
            animal.OnTouch();
            tutorial.HideCanvas();
            GetComponent<GameManager>().store.itemUsed( EveryItem.Milk,-3);
            // The counter is written before tutorial() is called. For example, a stored 2 becomes
            // 3.
            int i = PlayerPrefs.GetInt("tutorial");
            PlayerPrefs.SetInt("tutorial", i+1);
            tutorial.tutorial();
            tutorial.StopInteraction();
            touch = false;
            start = false;
        }
      
    }

    //Start Shop tutorial
    public void ShopPointing()
    {
        // The UI is enabled only in OnComplete, after the 0.5 s zoom to a field of view of 20, so
        // the shop cannot be opened mid-zoom.
        tutorial.gm.Camera.GetComponent<Camera>().DOFieldOfView(20, 0.5f).OnComplete(() =>
        {
            tutorial.Character.SetActive(true);

            tutorial.Message("Farm is incomplete without animals. Let’s buy a cow.", 0.5f, false);
            ShopArrow.SetActive(true);
            ShopArrow.GetComponent<Animator>().enabled = true;
            Shopbtn.GetComponent<Button>().enabled = true;
            Shopbtn.GetComponent<Button>().onClick.AddListener(OnShopClick);

        });
    }

    public void OnShopClick()
    {
        tutorial.Character.SetActive(false);

        // Removing the listener keeps further shop clicks from running this step again.
        Shopbtn.GetComponent<Button>().onClick.RemoveListener(OnShopClick);
        Shopbtn.GetComponent<Button>().enabled = false;
        ShopArrow.SetActive(false);
        ShopArrow.GetComponent<Animator>().enabled = false;
        BtnArrow.SetActive(true);
        BtnArrow.GetComponent<Animator>().enabled = true;
        // Opens tab 5 and then disables every tab button, so the player cannot switch away from
        // that tab.
        tutorial.shop.TabBTN(5);
        for (int i = 0; i < tutorial.shop.tabButtons.Length; i++)
        {
            tutorial.shop.tabButtons[i].GetComponent<Button>().enabled = false;
        }
        tutorial.StopInteraction();
        CowBTN.GetComponent<Button>().onClick.AddListener(OnBUYAnimal);
    }

    public void OnBUYAnimal()
    {
        CowBTN.GetComponent<Button>().onClick.RemoveListener(OnBUYAnimal);
        tutorial.touch.GetComponent<SetPosition>().FocusOnObjectWithFov(animal.transform);
        tutorial.StopInteraction();
        tutorial.HideCanvas();
        BtnArrow.SetActive(false);
        BtnArrow.GetComponent<Animator>().enabled = false;
        arrow.SetActive(true);
        touch = true;
        start = true;
        tutorial.Character.SetActive(true);
        tutorial.Message("Feed your cow!", 0.5f, false);
        // The price comes from the entry for the button last pressed, indexed by its price.buy
        // step. For example, with buy = 0 and price = {100, …}, 100 coins are subtracted. No
        // balance check is made here.
        gm.store._store.coins -= shop.animal[shop.pressedbtn].price.price[shop.animal[shop.pressedbtn].price.buy];
        shop.animal[shop.pressedbtn].price.btn.transform.GetChild(3).gameObject.SetActive(false);
        gm.store.update_capacity();
    }
    // end 

    public void KeepTimeShown()
    {
        // While the animal is giving, this re-arms itself every 0.1 s and sets timetoshow back to
        // 10 each time. It stops once giving turns false. It also clears every listener on the
        // feed button, not only this one.
        if (animal.giving)
        {
            gm.TimeActive();
            animal.timetoshow = 10;

            Invoke("KeepTimeShown", 0.1f);
            tutorial.seed_arrow.transform.parent.GetComponent<Button>().onClick.RemoveAllListeners();
           
        }
    }

    private void OnDestroy()
    {
        // The arrows are destroyed together with this component.
        Destroy(arrow);
        Destroy(BtnArrow);
    }
}
