/*
 * Runs the farm scene from one MonoBehaviour that other scripts reach through the static instance.
 * Early on it wipes saved progress when the tutorial step is low, writes the starting store data
 * on a first run, and caches the crop, vegetable, fruit and animal components present at Start.
 * Harvest, watering and plowing put the scene into work mode: they hide the HUD canvases, move the
 * Boundries object onto the target and switch off the camera's physics raycaster. Done undoes this
 * and moves the camera back two seconds later. Panel buttons set onUI and open one canvas each,
 * and DefaultTouch returns everything to the plain gameplay state. The rest drives tweened UI
 * through DOTween: the action buttons above fields, pooled floating messages, progress bars, the
 * field lock marker and a looping gold box reward sign.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using System.Collections;
using System;
using System.Collections.Generic;


public class GameManager : MonoBehaviour
{
    public GameObject Tractor, Harvester, Character, _done, Boundries, smartshop, basket, PlowingDone;
    public GameObject Interaction_canvas, DragMachine, Camera, Icon, MachineOutline, Outline, FruitsOutline, Ads, blackscreen, goldbox, goldcoins, goldboxsign;
    public int Object_Canvas_Height = 5;
    public AudioClip click, popup, slid, camera, fireworks, itemplaced;
    public AudioSource audio;
    public Crops crop;
    public Fruits fruit;
    public Vegetable vegetable;
    public Item _itemEditing;
    public SetPosition camPos;
    public GameObject[] Crops, Vegetables, Fruits;
    public int crop_id;
    public int myOldLandId;
    /// <summary>
    /// Static, so it outlives this component. RewardedVideoSuccess clears it, and while it is true
    /// the gold box loop in AnimateADsign keeps restarting.
    /// </summary>
    public static bool ad = true;
    public Machine machine;
    public Store store;
    /// <summary>
    /// onWork is true from a work action (Harvest, _Watering, _plowing) until Done. onUI is set by
    /// the panel buttons and cleared by DefaultTouch.
    /// </summary>
    public bool testing, machineview, onUI, isEditing, onWork;
    /// <summary>
    /// Counts ShowAd calls and is never reset.
    /// </summary>
    public int showad;
    [HideInInspector] public bool isDraging, isLandChanged;
    [HideInInspector] public GameObject editingLandItem;
    GameObject editingItem;
    /// <summary>
    /// Both editing buttons read the ItemEdit component of this object, so it must be set and still
    /// carry that component when either button is pressed.
    /// </summary>
    public GameObject EditingItem
    { get { return editingItem; } set { editingItem = value; } }


    #region GamePlay UI Related Stuff 
    public Image progressbar, progressbarWater;
    public Text progresstext, progresstextWater;
    [Header("UI Related Canvas")]
    public Canvas Machine_canvas;
    public Canvas closebtn;
    public Canvas Shop;
    public Canvas pnFarmOrders, storecanvas,Setting;
    public Canvas _Gameplay, Exp;
    public GameObject[] Messages;
    public GameObject JoyStick;
    public GameObject Controls; 
    #endregion

    public List<Machine> machines;
    /// <summary>
    /// Filled once in Start by FindObjectsOfType, which skips inactive objects, so objects spawned
    /// or activated later are missing here. ShowTime uses these arrays, while BuyCancel searches
    /// the scene again.
    /// </summary>
    Crops[] crops; Vegetable[] vegetables;  Fruits[] fruits;    Animals[] animals;
    public static bool isloaded;
    public Transform fieldlock;
    #region Button's Total stuff
    public ScrollRectSnap scroll;
    public GameObject Watering, Harvesting, Plowing, time, seeding;
    public GameObject skipTime, Skiptext; 
    #endregion


    /// <summary>
    /// Assigned in every Awake with no check, so if two GameManagers exist the last one to wake
    /// wins.
    /// </summary>
    public static GameManager instance;
    private void Awake()
    {
        instance = this;
        // When the saved tutorial step is below 11, every PlayerPrefs key is deleted, "GM"
        // included. Start runs after Awake, so it then writes the store level and coins again as
        // on a first run.
        if (PlayerPrefs.HasKey("tutorial"))
        {
            int step = PlayerPrefs.GetInt("tutorial");
            if (step < 11)
            {
                PlayerPrefs.DeleteAll();
            }
        }
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
        Handheld.StopActivityIndicator();
    }
    void Start()
    {
        // The "GM" key records that the starting store level and coins were saved through
        // store.file. They are saved from store._store only when the key is missing.
        if (!PlayerPrefs.HasKey("GM"))
        {
            store.file.Save("storelevel", store._store.storelevel);
            store.file.Save("coins", store._store.coins);
            PlayerPrefs.SetInt("GM", 1);
        }
        audio = GetComponent<AudioSource>();
        crops = FindObjectsOfType<Crops>(); vegetables = FindObjectsOfType<Vegetable>();
        fruits = FindObjectsOfType<Fruits>(); animals = FindObjectsOfType<Animals>();
       
        #region Initialize Ui related things
        // The children are taken by index, so the first five children of Interaction_canvas must
        // stay in the order plow, harvest, water, timer, seed. HideObjectCanvas must come after
        // these assignments. A duration of zero puts the buttons in the hidden spot at once
        // instead of animating them.
        Plowing = Interaction_canvas.transform.GetChild(0).gameObject;
        Harvesting = Interaction_canvas.transform.GetChild(1).gameObject;
        Watering = Interaction_canvas.transform.GetChild(2).gameObject;
        time = Interaction_canvas.transform.GetChild(3).gameObject;
        seeding = Interaction_canvas.transform.GetChild(4).gameObject;
        HideObjectCanvas(0f);
        #endregion
        #region Canvas_Disabling
        // The main camera must be named "Main Camera" and carry SetPosition, because every camera
        // move below goes through camPos.
        camPos = GameObject.Find("Main Camera").GetComponent<SetPosition>();
        Shop.enabled = false;
        pnFarmOrders.enabled = false;
        storecanvas.enabled = false;
        closebtn.enabled = false;
        Machine_canvas.enabled = false;
        Setting.enabled = false;
        #endregion
        #region Performance Increasing ++
        // Invoke calls HideVehicles by its string name about 0.01 s later, so renaming that method
        // stops the call without a compile error.
        Invoke("HideVehicles", 0.01f);
        #endregion
        #region AD Stup
        // AdsRelatedThings is also invoked by name, 2 s after Start.
        Invoke("AdsRelatedThings", 2);
        #endregion
    }

    #region Performance_Increasing
    public void HideVehicles()
    {
        Tractor.SetActive(false); Harvester.SetActive(false); Character.SetActive(false);
    }
    #endregion

    #region EditingStuff
    /// <summary>
    /// Confirms an edit. The item's on_Yes runs first. SendMessage then passes the edited item to
    /// "updateLandChange" on the land object, and by default it logs an error if nothing receives
    /// it. Removing ItemEdit stops the item from being editable, and the three edit flags are
    /// cleared.
    /// </summary>
    public void btnEditingDone()
    {
        _itemEditing.on_Yes();
        editingLandItem.SendMessage("updateLandChange", EditingItem);
        Destroy(EditingItem.GetComponent<ItemEdit>());
        isEditing = false;
        isDraging = false;
        isLandChanged = false;
        // Switching the first DragMachine child off and then on lets any OnDisable and OnEnable
        // handlers on it run before the whole DragMachine is hidden.
        DragMachine.transform.GetChild(0).gameObject.SetActive(false);
        DragMachine.transform.GetChild(0).gameObject.SetActive(true);
        DragMachine.SetActive(false);
    }
    /// <summary>
    /// Cancels an edit. on_No runs, then reset is called while the ItemEdit component can still be
    /// found with GetComponent, and only after that is the component destroyed (Destroy takes
    /// effect at the end of the frame).
    /// </summary>
    public void btnEditingCancel()
    {
        _itemEditing.on_No();
        EditingItem.GetComponent<ItemEdit>().reset();
        isEditing = false;
        isDraging = false;
        isLandChanged = false;
        Destroy(EditingItem.GetComponent<ItemEdit>());
        DragMachine.transform.GetChild(0).gameObject.SetActive(false);
        DragMachine.transform.GetChild(0).gameObject.SetActive(true);
        DragMachine.SetActive(false);
    }
    #endregion

#region GamePlay
    public void Seeding()
    {

    }

    public void SeedSlider()
    {

    }

    /// <summary>
    /// Enters harvest mode on the selected crop. It hides the action buttons, aims camPos at the
    /// crop with the harvester as its vehicle, moves the camera through change(), starts
    /// crop.Harvest and shows Controls and the boundary. The PhysicsRaycaster is turned off so that
    /// world taps do not reach scene objects until Done turns it back on.
    /// </summary>
    public void Harvest()
    {
        onWork = true;
        audio.PlayOneShot(click);
     crop.gameObject.SetActive(true); HideObjectCanvas(time_to_show);
        camPos.Positions = crop.gameObject; camPos.old_position = camPos.CropsView;
        camPos.Tractor = Harvester;
        camPos.change();
        audio.PlayOneShot(camera);
        crop.Harvest();  Controls.SetActive(true);Change_canvas();
        Boundries.transform.position=new Vector3 (crop.transform.position.x, crop.transform.position.y, crop.transform.position.z);
        // DOScale with zero duration sets the boundary scale to 1.5 at once, and Done sets it back
        // to one.
        Boundries.transform.DOScale(1.5f, 0f);
        Camera.GetComponent<PhysicsRaycaster>().enabled = false;
    }

    /// <summary>
    /// Watering differs from the other two actions. It does not activate the fruit object, rescale
    /// the boundary or hide the action buttons, and it shows the JoyStick instead of Controls.
    /// </summary>
    public void _Watering()
    {
        ShowAd();
        onWork = true;
        audio.PlayOneShot(click);
        Change_canvas();
        Boundries.transform.position = new Vector3(fruit.transform.position.x, fruit.transform.position.y, fruit.transform.position.z);
        Camera.GetComponent<PhysicsRaycaster>().enabled = false;
        JoyStick.SetActive(true);
        audio.PlayOneShot(camera);
        fruit.Watering();
    }

    /// <summary>
    /// Plowing follows the harvest steps on the selected vegetable plot but does not move the
    /// camera here. vegetable.Plowing runs last, after the boundary is placed and the canvases are
    /// hidden.
    /// </summary>
    public void _plowing()
    {
        ShowAd();
        onWork = true;
        audio.PlayOneShot(click);
        vegetable.gameObject.SetActive(true);
        Boundries.transform.position = new Vector3(vegetable.transform.position.x, vegetable.transform.position.y, vegetable.transform.position.z); 
        Boundries.transform.DOScale(1.5f, 0f);
        Change_canvas(); 
        Controls.SetActive(true);
        Camera.GetComponent<PhysicsRaycaster>().enabled = false;
        audio.PlayOneShot(camera);
        vegetable.Plowing();
    }

    /// <summary>
    /// Hides the gameplay and experience canvases and shows the boundary. All three work actions
    /// use it.
    /// </summary>
    public void Change_canvas()
    {
        _Gameplay.enabled = false;Exp.enabled = false;
        Boundries.SetActive(true);
    }
    /// <summary>
    /// Leaves work mode. Both control sets and the boundary hide at once and the raycaster comes
    /// back on, but the camera only returns when changepos finishes.
    /// </summary>
    public void Done()
    {
        onWork = false;
        audio.PlayOneShot(click);
       
                Boundries.transform.localScale = one;
                Boundries.SetActive(false); Controls.SetActive(false);
        JoyStick.SetActive(false);
        StartCoroutine(changepos());
        Camera.GetComponent<PhysicsRaycaster>().enabled = true;
    }
    IEnumerator wait()
    {
        yield return new WaitForSeconds(2.3f);
    }
    /// <summary>
    /// After 2 s it moves the camera back with camPos.change. It then reactivates each cached
    /// Vegetable and each entry of the public Crops GameObject array, which is a different
    /// collection from the cached crops components.
    /// </summary>
    IEnumerator changepos()
    {
        yield return new WaitForSeconds(2);
        camPos.change();
        audio.PlayOneShot(camera);
        for (int i = 0; i < vegetables.Length; i++)
        {
            vegetables[i].gameObject.SetActive(true);
        }
        for (int i = 0; i < Crops.Length; i++)
        {
            Crops[i].SetActive(true);
        }
    }

    #region AD

    /// <summary>
    /// _Watering and _plowing call this first. showad goes up by one on each call, so calls 5, 10,
    /// 15 and so on pass the showad % 5 test.
    /// </summary>
    public void ShowAd()
    {
        showad++;
        if (showad%5==0)
        {

        }
    } 
    #endregion
    #endregion

    #region ButtonsBehaviour
    /// <summary>
    /// onUI is set true here, but DefaultTouch at the end sets it false again, so closing the
    /// machine view leaves plain touch mode. All listeners on the close button are removed.
    /// </summary>
    public void MachineViewClose()
    {
        onUI = true;
        audio.PlayOneShot(click);
        Machine_canvas.enabled = false;
        camPos.MachineViewClose();
        closebtn.GetComponent<Button>().onClick.RemoveAllListeners();
        machine.Closebtn(); DefaultTouch();
    }

    /// <summary>
    /// Passes the index of the pressed recipe button straight to machine._Recipe.
    /// </summary>
    public void MakeDish(int btn)
    {
        audio.PlayOneShot(slid);
        machine._Recipe(btn);
    }

    public void Shopbtn()
    {
        onUI = true;
        audio.PlayOneShot(click);
        closebtn.enabled = true;
        _Gameplay.enabled = false; Exp.enabled = false;
        Shop.enabled = true;
        // Notification badges are indexed one past the current tab, so with TabBtn at 0 the badge
        // at index 1 is hidden.
        Shop.GetComponent<Shop>().Notification[Shop.GetComponent<Shop>().TabBtn + 1].SetActive(false);
        Camera.GetComponent<TouchCamera>().enabled = false;
        HideObjectCanvas(time_to_show);
    }
    #endregion

    #region GamePlayUI
    /// <summary>
    /// Anchored Y positions for a shown (up) and a hidden (down) action button. SetUp changes only
    /// the shown height.
    /// </summary>
    private float up = 150, down = -150;
    public void SetUp(float height)
    {
        up = height;
    }
    /// <summary>
    /// Seconds for a full show or hide. The show methods hide the other buttons in half this time,
    /// 0.125 s.
    /// </summary>
    float time_to_show = .25f;
    public void HideObjectCanvas(float t)
    {
        HideWatering(t); HideHarvesting(t); HidePlowing(t); HideSeeding(t); HideTime(t);
    }
    public void HideWatering(float t)
    {
        Watering.GetComponent<RectTransform>().DOAnchorPosY(down, t).SetEase(Ease.InBack);
        Watering.GetComponent<Image>().DOFade(0, t).SetEase(Ease.Linear);
    }
    public void HideHarvesting(float t)
    {
        Harvesting.GetComponent<RectTransform>().DOAnchorPosY(down, t).SetEase(Ease.InBack);
        Harvesting.GetComponent<Image>().DOFade(0, t).SetEase(Ease.Linear);
    }
    public void HidePlowing(float t)
    {
        Plowing.GetComponent<RectTransform>().DOAnchorPosY(down, t).SetEase(Ease.InBack);
        Plowing.GetComponent<Image>().DOFade(0, t).SetEase(Ease.Linear);
    }
    public void HideSeeding(float t)
    {
        seeding.GetComponent<RectTransform>().DOAnchorPosY(down, t).SetEase(Ease.InBack);
        seeding.GetComponent<Image>().DOFade(0, t).SetEase(Ease.Linear);
    }
    /// <summary>
    /// The timer fades through a CanvasGroup, so its text child fades with it. The other buttons
    /// fade only their own Image.
    /// </summary>
    public void HideTime(float t)
    {
        time.GetComponent<RectTransform>().DOAnchorPosY(down, t).SetEase(Ease.InBack);
        time.GetComponent<CanvasGroup>().DOFade(0, t).SetEase(Ease.Linear);
    }
    /// <summary>
    /// Each show method hides the other four buttons at half duration and slides its own button up
    /// to the shown height with a Back ease. Calling one while another is visible swaps them.
    /// </summary>
    public void TimeActive()
    {
        HideWatering(time_to_show/2);HideHarvesting(time_to_show/2);HidePlowing(time_to_show/2);HideSeeding(time_to_show/2);
        time.GetComponent<RectTransform>().DOAnchorPosY(up, time_to_show).SetEase(Ease.OutBack);
        time.GetComponent<CanvasGroup>().DOFade(1, time_to_show).SetEase(Ease.Linear);
    }
    /// <summary>
    /// The seed button's first child takes the given sprite at its native size before the button
    /// slides in.
    /// </summary>
    public void Seed(Sprite sprite)
    {
        HideWatering(time_to_show/2);HidePlowing(time_to_show/2); HideHarvesting(time_to_show/2); HideTime(time_to_show/2);
        seeding.transform.GetChild(0).GetComponent<Image>().sprite = sprite;
        seeding.transform.GetChild(0).GetComponent<Image>().SetNativeSize();
        seeding.GetComponent<RectTransform>().DOAnchorPosY(up, time_to_show).SetEase(Ease.OutBack);
        seeding.GetComponent<Image>().DOFade(1, time_to_show).SetEase(Ease.Linear);
    }
    public void HarvestCrop()
    {
        HideWatering(time_to_show/2);HidePlowing(time_to_show/2); HideSeeding(time_to_show/2); HideTime(time_to_show/2);
        Harvesting.GetComponent<RectTransform>().DOAnchorPosY(up, time_to_show).SetEase(Ease.OutBack);
        Harvesting.GetComponent<Image>().DOFade(1, time_to_show).SetEase(Ease.Linear);
    }
    public void PlowField()
    {
        HideWatering(time_to_show/2);HideTime(time_to_show/2);HideHarvesting(time_to_show/2); HideSeeding(time_to_show/2);
        Plowing.GetComponent<RectTransform>().DOAnchorPosY(up, time_to_show).SetEase(Ease.OutBack);
        Plowing.GetComponent<Image>().DOFade(1, time_to_show).SetEase(Ease.Linear);
    }
    public void WaterTrees()
    {
        HideTime(time_to_show/2);HideHarvesting(time_to_show/2);HidePlowing(time_to_show/2); HideSeeding(time_to_show/2);
        Watering.GetComponent<RectTransform>().DOAnchorPosY(up, time_to_show).SetEase(Ease.InBack);
        Watering.GetComponent<Image>().DOFade(1, time_to_show).SetEase(Ease.Linear);
    }

    /// <summary>
    /// Shows only the largest nonzero units. For example, 3725 s gives "1h 2m 5s", 125 s gives "2m
    /// 5s" and 45 s gives "45s". D1 adds no leading zeros, so 3605 s shows "1h 0m 5s".
    /// </summary>
    public void TimeFormat(float t)
    {
        TimeSpan ts = TimeSpan.FromSeconds(t);
        if (ts.Hours > 0)
        {
            time.transform.GetChild(0).GetComponent<Text>().text = string.Format("{0:D1}h {1:D1}m {2:D1}s", ts.Hours, ts.Minutes, ts.Seconds); 
        }
        else if (ts.Minutes > 0)
        {
            time.transform.GetChild(0).GetComponent<Text>().text = string.Format("{0:D1}m {1:D1}s", ts.Minutes, ts.Seconds); 
        }
        else
        {
            time.transform.GetChild(0).GetComponent<Text>().text = string.Format("{0:D1}s",  ts.Seconds); 
        }
        // The cast happens before the multiplication, so the fraction is dropped first: t = 59.9
        // gives 59 * 2 = 118 in Skiptext.
        Skiptext.GetComponent<Text>().text = ((int)t*2).ToString();
    }

    /// <summary>
    /// Opens the storage canvas the same way Shopbtn opens the shop: the close button goes on, the
    /// HUD canvases and camera touch go off, and the action buttons hide. storeFull also calls it.
    /// </summary>
    public void Store()
    {
        onUI = true;
        audio.PlayOneShot(click);
        closebtn.enabled = true;
        _Gameplay.enabled = false; Exp.enabled = false;
        storecanvas.enabled = true;
        Camera.GetComponent<TouchCamera>().enabled = false;
        HideObjectCanvas(time_to_show); 

    }
    /// <summary>
    /// Unlike the other panels, farm orders keeps the Exp canvas on and slides its first two
    /// children to (-650, -300) and (-300, -300) over 0.5 s. DefaultTouch slides them back to (0,
    /// -90) and (-230, -100). The close button is not turned on here.
    /// </summary>
    public void farmOrders()
    {
        onUI = true;
        audio.PlayOneShot(click);
        _Gameplay.enabled = false; Exp.enabled = true;
        Exp.transform.GetChild(0).GetComponent<RectTransform>().DOAnchorPos(new Vector2(-650, -300), .5f);
        Exp.transform.GetChild(1).GetComponent<RectTransform>().DOAnchorPos(new Vector2(-300, -300), .5f);
        pnFarmOrders.enabled = true;
        Camera.GetComponent<TouchCamera>().enabled = false;
        HideObjectCanvas(time_to_show);
    }

    public void SettingsBtn()
    {
        onUI = true;
        audio.PlayOneShot(click);
        Setting.enabled = true;
        _Gameplay.enabled = false;
        Exp.enabled = false;
        closebtn.enabled = true;
        Camera.GetComponent<TouchCamera>().enabled = false;
        HideObjectCanvas(time_to_show);
        print("Calling settings");
    }

    /// <summary>
    /// Returns to plain play. It clears onUI and closes every panel the buttons open, plus the
    /// smart shop. It turns the gameplay and Exp canvases, camera touch and the raycaster back on,
    /// and turns off BuyItems on the camera.
    /// </summary>
    public void DefaultTouch()
    {
        onUI = false;
        Setting.enabled = false;
        closebtn.enabled = false; storecanvas.enabled = false;
        Shop.enabled = false; Shop.GetComponent<Shop>().Cancel.SetActive(false);
        pnFarmOrders.enabled = false; _Gameplay.enabled = true;
       Exp.enabled = true; Exp.transform.GetChild(0).GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, -90), .2f);
        Exp.transform.GetChild(1).GetComponent<RectTransform>().DOAnchorPos(new Vector2(-230, -100), .2f);
        Camera.GetComponent<TouchCamera>().enabled = true; Camera.GetComponent<BuyItems>().enabled = false;
        Camera.GetComponent<PhysicsRaycaster>().enabled = true;
        smartshop.SetActive(false);
        HideObjectCanvas(time_to_show);
    }
    #region BuyingProducts
    /// <summary>
    /// Searches the scene again on each call instead of using the arrays cached at Start, so
    /// objects spawned later also lose their outline. The shop's machine grid renderers are hidden
    /// as well.
    /// </summary>
    public void BuyCancel()
    {
        Fruits[] sceneFruits = FindObjectsOfType<Fruits>();
        for (int i = 0; i < sceneFruits.Length; i++)
        {
            sceneFruits[i].DestroyOutline();
        }
        Crops[] sceneCrops = FindObjectsOfType<Crops>();
        for (int i = 0; i < sceneCrops.Length; i++)
        {
            sceneCrops[i].DestroyOutline();
        }
        Animals[] sceneAnimals = FindObjectsOfType<Animals>();
        for (int i = 0; i < sceneAnimals.Length; i++)
        { sceneAnimals[i].DestroyOutline(); }
        for (int i = 0; i < Shop.GetComponent<Shop>().machineGrid.Length; i++)
        { Shop.GetComponent<Shop>().machineGrid[i].GetComponent<MeshRenderer>().enabled = false; }
        Vegetable[] sceneVegetables = FindObjectsOfType<Vegetable>();
        for (int i = 0; i < sceneVegetables.Length; i++)
        {
            sceneVegetables[i].DestroyOutline();
        }
    } 
    #endregion

    /// <summary>
    /// Clears showtime on each machine in the list and on each crop, vegetable, fruit and animal
    /// cached at Start.
    /// </summary>
    public void ShowTime()
    {
        for (int i = 0; i < machines.Count; i++)
        {
            machines[i].showtime = false;
        }

        for (int i = 0; i < crops.Length; i++)
        {
            crops[i].showtime = false;
        }
        for (int i = 0; i < vegetables.Length; i++)
        {
            vegetables[i].showtime = false;
        }
        for (int i = 0; i < fruits.Length; i++)
        {
            fruits[i].showtime = false;
        }
        for (int i = 0; i < animals.Length; i++)
        {
            animals[i].showtime = false;
        }
    }

    /// <summary>
    /// When store.checkStorefull reports no room for quantity, it shows a red message, opens the
    /// storage panel and returns true. Otherwise it returns false and does nothing else.
    /// </summary>
    public bool storeFull(int quantity)
    {
        if (store.checkStorefull(quantity))
        {
            ShowMessage("Store is full. Discard some Items", Color.red);
            Store();
            return true;
        }
        return false;
    }
    #endregion



    private float screen_width = Screen.width, screen_height = Screen.height;
    private Vector2 msg_size = new Vector2(0, 0);
    /// <summary>
    /// Created on the first ShowMessage call with Messages.Length entries, so the Messages array
    /// must not grow after that.
    /// </summary>
    private Vector2[] msg_base;
    private float per_size;
    /// <summary>
    /// The pool wraps to 0 after the last label, so with 3 labels the fourth message reuses label
    /// 0.
    /// </summary>
    public int msg_index = 0;
    Vector3 zero = Vector3.zero, one = Vector3.one;
    GameObject message;
    /// <summary>
    /// animate marks a bounce in progress or due. call stays true from the start of the loop until
    /// the loop sees ad false, which stops AdsRelatedThings from starting a second loop. Both are
    /// static.
    /// </summary>
    public static bool animate, call;
    Vector3 _pos;

    /// <summary>
    /// The next pooled label starts at (0, -300). Its color and scale are reset because its last
    /// use faded it out, and its outline takes the given color.
    /// </summary>
    public void ShowMessage(string st, Color color)
    {
        message = Messages[msg_index];
        audio.PlayOneShot(popup);
        message.SetActive(true);

        message.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -300);
        if (msg_base == null)
        {
            msg_base = new Vector2[Messages.Length];
            for (int i = 0; i < Messages.Length; i++) msg_base[i] = Messages[i].GetComponent<RectTransform>().sizeDelta;
        }
        msg_size = msg_base[msg_index];
        // Height and width are scaled separately. On a 1920x1080 screen both factors are 100. On a
        // 960x540 screen both are 50, so a 4x1 sizeDelta becomes 200x50. The factor applies to the
        // label's size as first shown, so a reused label keeps its size.
        per_size = (screen_height / 1080) * 100;
        msg_size.y *= per_size;
        per_size = (screen_width / 1920) * 100;
        msg_size.x *= per_size;
        message.GetComponent<RectTransform>().sizeDelta = msg_size;
        message.transform.localScale = Vector3.one;
        message.GetComponent<Text>().color = Color.white;
        message.GetComponent<Outline>().effectColor = color;
        message.GetComponent<Text>().text = st;

        // The label rises 450 units to y = 150 over 3 s. Its text and outline start fading after 1
        // s and would finish at 2.5 s, but destroy deactivates the label at 2 s.
        message.GetComponent<RectTransform>().DOAnchorPos(new Vector2(message.GetComponent<RectTransform>().anchoredPosition.x, message.GetComponent<RectTransform>().anchoredPosition.y + 450), 3).SetEase(Ease.OutCirc);
        StartCoroutine(destroy(message));
        message.GetComponent<Text>().DOFade(0, 1.5f).SetDelay(1);
        message.GetComponent<Outline>().DOFade(0, 1.5f).SetDelay(1);
        msg_index++;
        if (msg_index >= Messages.Length)
        {
            msg_index = 0;
        }
    }
    /// <summary>
    /// Waits in a coroutine before showing, so nothing is shown if this object is deactivated
    /// before the delay ends, since Unity stops its coroutines then.
    /// </summary>
    public void ShowMessage(string st, Color color, float delay)
    {
        StartCoroutine(Delay(st, color, delay));
    }
    IEnumerator Delay(string st, Color color, float time)
    {
        yield return new WaitForSeconds(time);
        ShowMessage(st, color);
    }
    IEnumerator destroy(GameObject g)
    {
        yield return new WaitForSeconds(2);
        g.SetActive(false);
    }
    /// <summary>
    /// Runs DefaultTouch to close all panels, then turns the gameplay and Exp canvases and camera
    /// touch off again.
    /// </summary>
    public void InAPPSTORE()
    {
        
        DefaultTouch(); 
        _Gameplay.enabled = false; Exp.enabled = false;      
        Camera.GetComponent<TouchCamera>().enabled = false;
    }

    public void SmartShopClose()
    {
        smartshop.SetActive(false);
    }

    public void GoldBox()
    {
        Invoke("GoldBox", 5);
    }

    #region REWARDEDVIDEOADS
    /// <summary>
    /// Pays 1000 through FarmOrders.watchANDgetmoney and clears ad, so the gold box loop stops at
    /// its next check. The box's first child goes back to zero rotation, and the sign and coins are
    /// hidden.
    /// </summary>
    public void RewardedVideoSuccess()
    {
        FarmOrders.instance.watchANDgetmoney(1000);
        ad = false;
        goldbox.transform.GetChild(0).transform.localEulerAngles = zero;
        goldboxsign.SetActive(false);goldcoins.SetActive(false);
    }
    #endregion
    /// <summary>
    /// Invoked 2 s after Start: starts the gold box sign while a reward is on offer.
    /// </summary>
    public void AdsRelatedThings()
    {
        if (ad && !call)
        {
            call = true;
            animate = true;
            AnimateADsign();
        }
    }
    /// <summary>
    /// One cycle: the box rises 2.5 units in 0.5 s, the coin particles play, and it drops back with
    /// a bounce after 0.15 s. A 1 s scale tween to 1 on this GameManager's own transform then acts
    /// as a pause. If ad is still true the cycle restarts, about every 2.15 s; otherwise call is
    /// cleared.
    /// </summary>
    public void AnimateADsign()
    {
        goldcoins.SetActive(true);
        if (ad)
        {
            if (animate)
            {
                goldbox.transform.DOLocalMoveY(2.5f, 0.5f).SetEase(Ease.OutCirc).OnComplete(delegate { goldcoins.GetComponent<ParticleSystem>().Play(); goldbox.transform.DOLocalMoveY(0, 0.5f).SetEase(Ease.OutBounce).SetDelay(0.15f).OnComplete(delegate { animate = false; transform.DOScale(1, 1).OnComplete(delegate { if (ad) { animate = true; AnimateADsign(); } else { call = false; } }); }); });
            }
        }
    }

    /// <summary>
    /// Tweens the fill to value over 0.5 s and rewrites the label on each update from the current
    /// fill, so 0.456 shows "45%". Image.fillAmount is clamped to 0..1, so larger values show 100%.
    /// </summary>
    public void Percentage(float value)
    {
        progressbar.DOFillAmount(value, 0.5f).SetEase(Ease.Linear).OnUpdate(delegate { progresstext.text = (int)(progressbar.fillAmount * 100) + "%"; });
    }
    public void PercentageWater(float value)
    {
        progressbarWater.DOFillAmount(value, 0.5f).SetEase(Ease.Linear).OnUpdate(delegate { progresstextWater.text = (int)(progressbarWater.fillAmount * 100) + "%"; });
    }
    /// <summary>
    /// Pops the lock marker 2 units above pos. DOKill stops a running pop, so repeated taps restart
    /// it from scale zero. It grows in 0.5 s, waits 1 s, then shrinks in 0.25 s.
    /// </summary>
    public void ShowLock(Transform pos)
    {
        _pos = pos.position;
        _pos.y += 2;
        fieldlock.DOKill();
        fieldlock.localScale = zero;
        fieldlock.position = _pos;
        fieldlock.DOScale(one, 0.5f).OnComplete(delegate
        {
            fieldlock.DOScale(zero, 0.25f).SetDelay(1);
        });
    }
}
