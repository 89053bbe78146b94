/*
 * Builds the Loading and Farm scene hierarchies in code through the Kit helpers. It then links the
 * components by assigning their fields and by attaching listeners that name the target method as a
 * string. BuildFarm is one long sequence in which later steps depend on earlier ones: objects are
 * reused through locals, found again by name with GameObject.Find, or reached by child index, so
 * the order of sections and the names and nesting of objects must be kept. The private helpers
 * each build one repeated piece (shop entry, field, pen, machine, recipe, order, pool) and return
 * it for wiring. Items and StartStock are static tables read by the same index.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using static Kit;

/// <summary>
/// The two scenes of the game, built in code as the scene files would hold them: the loading scene
/// and the farm, with every object, component, child order, name, tag, inspector value and button
/// listener that the scripts read.
/// </summary>
public static class FarmScene
{
    /// <summary>
    /// Scene names. BuildLoading hands Farm to the loader both as its level field and as the
    /// argument of the Play button's call.
    /// </summary>
    public const string Loading = "Loading", Farm = "Farm";

    /// <summary>
    /// The loading scene is a canvas with a fill bar and a Play button, plus a root object whose
    /// Loading component gets the bar and the name of the scene to open.
    /// </summary>
    public static void BuildLoading()
    {
        var canvas = Canvas("LoadingCanvas");
        // The bar starts empty (fillAmount 0), and the Loading component receives it as load.
        var bar = Img("Bar", canvas, 0, -300);
        bar.fillAmount = 0;
        // global:: is required because inside this class the name Loading resolves to the string
        // constant, not to the Loading component type.
        var loading = Obj("Loading", null).Add<global::Loading>();
        loading.load = bar;
        loading.level = Farm;
        // Play is wired to the component's OnClick with Farm as its argument, so the scene name
        // reaches the loader twice.
        Btn("Play", canvas, 0, -450).Wire(loading, "OnClick", Farm);
    }

    /// <summary>
    /// Enum.GetValues returns the members sorted by underlying value. This order is the index used
    /// for StartStock, the store's EveryItem array, StoreContent and the store slot layout.
    /// </summary>
    static readonly EveryItem[] Items = (EveryItem[])System.Enum.GetValues(typeof(EveryItem));
    /// <summary>
    /// Starting quantity per item, matched to Items by position: the first two members start with
    /// 10, the third with 5 and the rest with 0. Reordering the enum shifts which item gets which
    /// count.
    /// </summary>
    static readonly int[] StartStock = { 10, 10, 5, 0, 0, 0, 0, 0, 0 };

    /// <summary>
    /// Builds the farm in dependency order. The GameManager object and its machines list must exist
    /// before BuildMill finds it by name. The Interaction canvas with Time/Skip/Price must exist
    /// before any BuildItem call looks up those paths. shop.Content must be set before the first
    /// Price call reads its pages, and Orchard2 must be built before it is found by name.
    /// </summary>
    public static void BuildFarm()
    {
        // ---- save file, land file, prefabs ----
        var save = Obj("SaveFile", null).Add<Storeitems>();
        // Setting name on a component renames its GameObject, so this object ends up called
        // storeitems, not SaveFile.
        save.name = "storeitems";
        Obj("LandXML", null).Add<LandXMLParsing>();
        var prefabs = Obj("Prefabs", null);
        // The holder is inactive, so the templates under it (basket, outlines, harvested cube,
        // build-menu icon, build-menu machines) neither run nor show.
        prefabs.SetActive(false);
        var basket = Obj("Basket", prefabs);
        var slots = Obj("Slots", basket);
        // Forty slot points in 5 rows of 8. x is the column times 0.2 minus 0.7, and z is the row
        // times 0.2 minus 0.4. For i = 13 the column is 5 and the row 1, giving x = 0.3 and z =
        // -0.2. The full spread is -0.7 to 0.7 in x and -0.4 to 0.4 in z.
        for (int i = 0; i < 40; i++) Obj("Slot" + i, slots, new Vector3(i % 8 * 0.2f - 0.7f, 0.5f, i / 8 * 0.2f - 0.4f));
        Obj("Items", basket);
        var outline = Obj("Outline", prefabs);
        outline.Add<MeshRenderer>();
        var machineOutline = Obj("MachineOutline", prefabs);
        machineOutline.Add<MeshRenderer>();
        var cubePrefab = Obj("HarvestedCube", prefabs);
        var cubeChild = Obj("Bale", cubePrefab, new Vector3(0, 1, 0));
        // The harvested cube template has the same shape as each of the 40 bales BuildCrops makes:
        // an outer object holding a child named Bale one unit up, with a renderer and a DOTween
        // animation.
        cubeChild.Add<MeshRenderer>(); cubeChild.Add<DOTweenAnimation>();

        // ---- main camera ----
        var camObj = Obj("Main Camera", null, new Vector3(0, 50, -60));
        // The MainCamera tag makes this the camera that Camera.main returns.
        camObj.tag = "MainCamera";
        // Pitched 45 degrees down from (0, 50, -60), the same angle SetPosition keeps as
        // default_angle.
        camObj.transform.localEulerAngles = new Vector3(45, 0, 0);
        var cam = camObj.Add<Camera>();
        camObj.Add<AudioSource>();
        var touch = camObj.Add<TouchCamera>();
        // DragSpeed 0.05 equals the starting value of the settings slider. bounds is switched on,
        // with limits from (-100, 20, -150) to (100, 80, 100).
        touch.cam = cam; touch.DragSpeed = 0.05f; touch.smooth = 5; touch.bounds = true;
        touch.minCamPos = new Vector3(-100, 20, -150); touch.maxCamPos = new Vector3(100, 80, 100);
        var setPos = camObj.Add<SetPosition>();
        // SetPosition gets three camera offsets: distance, a farther focus_distance and a closer
        // watering_distance. The field and pen views are handed to it once they are built.
        setPos.Camera = camObj; setPos.default_angle = new Vector3(45, 0, 0);
        setPos.distance = new Vector3(0, 20, -20); setPos.focus_distance = new Vector3(0, 50, -50);
        setPos.watering_distance = new Vector3(0, 10, -12);
        var raycaster = camObj.Add<PhysicsRaycaster>();
        var buyItems = camObj.Add<BuyItems>();
        // BuyItems starts disabled, as does RotateAround. BuyItems receives the shop once the shop
        // exists.
        buyItems.enabled = false;
        camObj.Add<RotateAround>().enabled = false;
        camObj.Add<CameraProjectionChange>();
        // CameraView is a separate root marker that copies the camera's starting position and
        // angle at build time. It goes to the order board and TouchCamera as the board view.
        var cameraView = Obj("CameraView", null, camObj.transform.position);
        cameraView.transform.localEulerAngles = new Vector3(45, 0, 0);

        // ---- HUD ----
        var gameplay = Canvas("Gameplay");
        // ShopBtn and SettingsBtn get their listeners only after the GameManager is built. They
        // are also handed to Player and to the tutorials.
        var shopBtn = Btn("ShopBtn", gameplay, 850, -450);
        var settingsBtn = Btn("SettingsBtn", gameplay, 850, 450);
        // The Coins image and its Amount label are given to the store as Coins.
        var coins = Img("Coins", gameplay, 600, 480).gameObject;
        Label("Amount", coins, "0");
        var buildBtn = Btn("BuildBtn", gameplay, 700, -450);
        var exp = Canvas("Exp");
        var levelBar = Panel("LevelBar", exp, 0, -90);
        // The level bar's Slider, its Exp label and the Number label in the badge are handed to
        // Player as playerlevel, exptext and leveltext.
        var levelSlider = levelBar.Add<Slider>();
        var expText = Label("Exp", levelBar);
        var levelBadge = Panel("Level", exp, -230, -100);
        var levelText = Label("Number", levelBadge, "1");
        // The star icon on the Exp canvas and the coin icon beside Coins go to the order board as
        // DStar and DCoin.
        var dStar = Img("StarIcon", exp, -300, -90).gameObject;
        var dCoin = Img("CoinIcon", gameplay, 560, 480).gameObject;

        var messages = Canvas("Messages");
        // Six message panels, each inactive with a Text, an Outline and a sizeDelta of 8 by 1,
        // become gm.Messages.
        var labels = new GameObject[6];
        for (int i = 0; i < labels.Length; i++)
        {
            labels[i] = Panel("Message" + i, messages, 0, -300, false);
            labels[i].Add<Text>(); labels[i].Add<Outline>();
            ((RectTransform)labels[i].transform).sizeDelta = new Vector2(8, 1);
        }

        // ---- action buttons: plow, harvest, water, timer, seed (child order is read) ----
        var interaction = Canvas("Interaction");
        // Plow, Harvest and Water are wired to GameManager's _plowing, Harvest and _Watering once
        // it exists.
        var plowBtn = Btn("Plow", interaction, -300, -150);
        var harvestBtn = Btn("Harvest", interaction, -150, -150);
        var waterBtn = Btn("Water", interaction, 0, -150);
        var timePanel = Panel("Time", interaction, 150, -150);
        // The Time panel starts fully transparent through its CanvasGroup alpha of 0.
        timePanel.Add<CanvasGroup>().alpha = 0;
        Label("Left", timePanel);
        Label("Item", timePanel);
        // BuildItem finds Skip and its Price label again by the paths Interaction/Time/Skip and
        // Interaction/Time/Skip/Price, so renaming or re-nesting them breaks every machine's skip
        // references. The same two objects also go to the GameManager, the fields and the machine
        // plots.
        var skipBtn = Btn("Skip", timePanel, 0, -60);
        var skipText = Label("Price", skipBtn.gameObject);
        var timeArrow = Img("TimeArrow", timePanel, 0, 80);
        // The tutorial arrows start at alpha 0. TimeArrow and SeedArrow go to Tutorial, and
        // WaterArrow goes to FruitTutorial.
        timeArrow.color = new Color(1, 1, 1, 0);
        var seedBtn = Btn("Seed", interaction, 300, -150);
        Img("SeedIcon", seedBtn.gameObject);
        var seedArrow = Img("SeedArrow", seedBtn.gameObject, 0, 80);
        seedArrow.color = new Color(1, 1, 1, 0);
        var waterArrow = Img("WaterArrow", waterBtn.gameObject, 0, 80);
        waterArrow.color = new Color(1, 1, 1, 0);

        var controls = Canvas("Controls");
        // Controls and JoyStick start inactive. Each holds its own Progress image at 0 with a 0%
        // Percent label: one pair is the GameManager's main progress, the other its watering
        // progress.
        controls.SetActive(false);
        var progress = Img("Progress", controls, 0, 450);
        progress.fillAmount = 0;
        var progressText = Label("Percent", progress.gameObject, "0%");
        var joystick = Canvas("JoyStick");
        joystick.SetActive(false);
        var progressWater = Img("Progress", joystick, 0, 450);
        progressWater.fillAmount = 0;
        var progressWaterText = Label("Percent", progressWater.gameObject, "0%");

        // The Close canvas carries its own Button, wired to GameManager.DefaultTouch, and its
        // Canvas is kept as gm.closebtn.
        var closeCanvas = Canvas("Close", false);
        var closeButton = closeCanvas.Add<Button>();
        // DragMachine starts inactive and holds Done, Cancel and a hint. Done and Cancel go to
        // btnEditingDone and btnEditingCancel.
        var dragMachine = Canvas("DragMachine");
        var editButtons = Panel("EditButtons", dragMachine);
        var doneBtn = Btn("Done", editButtons, -100, -400);
        var cancelBtn = Btn("Cancel", editButtons, 100, -400);
        Label("Hint", Panel("DragHint", dragMachine, 0, 400), "Drag the machine to a free plot");
        dragMachine.SetActive(false);

        // ---- the GameManager object ----
        var gmObj = Obj("GameManager", null);
        // Every manager and tutorial component shares this one object, which BuildMill later looks
        // up by the exact name GameManager.
        var gm = gmObj.Add<GameManager>();
        var player = gmObj.Add<Player>();
        var fruitTut = gmObj.Add<FruitTutorial>();
        var orderTut = gmObj.Add<FarmOrderTutorial>();
        var machineTut = gmObj.Add<MachineTutorial>();
        var animalTut = gmObj.Add<AnimalTutorial>();
        var decoTut = gmObj.Add<DecorationTutorial>();
        var tutorial = gmObj.Add<Tutorial>();
        gm.audio = gmObj.Add<AudioSource>();
        // Each clip is loaded by name through Clip and assigned to its GameManager slot.
        gm.click = Clip("click"); gm.popup = Clip("popup"); gm.slid = Clip("slide"); gm.camera = Clip("camera");
        gm.fireworks = Clip("fireworks"); gm.itemplaced = Clip("itemplaced");
        gm.Interaction_canvas = interaction; gm.DragMachine = dragMachine; gm.Camera = camObj;
        // One Outline template serves as both Outline and FruitsOutline, while MachineOutline is
        // separate.
        gm.MachineOutline = machineOutline; gm.Outline = outline; gm.FruitsOutline = outline; gm.basket = basket;
        gm.progressbar = progress; gm.progresstext = progressText; gm.progressbarWater = progressWater; gm.progresstextWater = progressWaterText;
        gm.closebtn = closeCanvas.GetComponent<Canvas>(); gm._Gameplay = gameplay.GetComponent<Canvas>(); gm.Exp = exp.GetComponent<Canvas>();
        gm.Messages = labels; gm.JoyStick = joystick; gm.Controls = controls;
        // The machines list is created empty here and filled by BuildMill, so it must exist before
        // the mill is built.
        gm.skipTime = skipBtn.gameObject; gm.Skiptext = skipText.gameObject; gm.machines = new List<Machine>();
        gm.smartshop = Obj("SmartShop", null); gm.smartshop.SetActive(false);
        // The fade image is black at alpha 0 with raycastTarget off, so while invisible it does
        // not take pointer hits from the UI beneath it.
        gm.blackscreen = Img("Black", Canvas("Fade"), 0, 0).gameObject;
        gm.blackscreen.GetComponent<Image>().color = new Color(0, 0, 0, 0); gm.blackscreen.GetComponent<Image>().raycastTarget = false;
        // The method names are plain strings, so the compiler does not check them against
        // GameManager.
        closeButton.Wire(gm, "DefaultTouch");
        plowBtn.Wire(gm, "_plowing"); harvestBtn.Wire(gm, "Harvest"); waterBtn.Wire(gm, "_Watering");
        doneBtn.Wire(gm, "btnEditingDone"); cancelBtn.Wire(gm, "btnEditingCancel");
        shopBtn.Wire(gm, "Shopbtn"); settingsBtn.Wire(gm, "SettingsBtn");

        // ---- storage barn and its panel ----
        var storeCanvas = Canvas("StoreCanvas", false);
        // The machine view: a header, a scrollable recipe list with Content and Center, ingredient
        // slots, glow, a Detail panel with its dish, a drop zone, and a MachineCenter used as the
        // drag centre.
        var machineCanvas = Canvas("MachineCanvas", false);
        Img("Title", Panel("Header", machineCanvas, 0, 450));
        var recipeList = Panel("RecipeList", machineCanvas, -700, 0);
        recipeList.Add<ScrollRect>();
        var recipeContent = Panel("Content", recipeList);
        var recipeCenter = Panel("Center", recipeList);
        var ingredients = Panel("Ingredients", machineCanvas, -350, 0);
        var glow = Panel("Glow", machineCanvas, 0, 300);
        var detail = Panel("Detail", machineCanvas, 0, 250);
        Img("Dish", detail);
        var dropZone = Img("DropZone", machineCanvas, 600, -300).gameObject;
        dropZone.Add<DropZone>();
        var machineCenter = Panel("MachineCenter", machineCanvas, 300, 0);

        // The barn is a box at (-25, 3, 25), 8 by 6 by 8, carrying the Store component.
        var barn = Box("Store", null, new Vector3(-25, 3, 25), new Vector3(8, 6, 8));
        var store = barn.Add<Store>();
        // Store and GameManager point at each other, and Store reads the save object as file.
        store.file = save; store.time = 0.1f; store.gm = gm; gm.store = store;
        store.Recipebtns = recipeContent; store.RecipeIngredients = ingredients; store.Glow = glow; store.Detail = detail;
        // Four ingredient slots stack at y = 150, 50, -50 and -150. Each adds one icon and one
        // count label to the store's lists, so both lists gain four entries in that order.
        for (int i = 0; i < 4; i++)
        {
            var slot = Panel("Ingredient" + i, ingredients, 0, 150 - i * 100);
            store.ingredientsSprites.Add(Img("Icon", slot));
            store.ingredientsQuantity.Add(Label("Count", slot));
        }
        var capacity = Panel("Capacity", storeCanvas, 0, 400);
        // The capacity slider's max of 100 equals the first expansion value.
        capacity.Add<Slider>().maxValue = 100;
        Panel("Background", capacity); Panel("Fill", capacity); Panel("Handle", capacity);
        Label("Text", capacity, "0/0");
        store.Capacitybar = capacity;
        // Expand calls store_expansion on the store, and its Price label becomes store.Amount.
        var expand = Btn("Expand", storeCanvas, 600, 400, store, "store_expansion");
        store.expandbtn = expand.gameObject;
        store.Amount = Label("Amount", Panel("Price", expand.gameObject)).gameObject;
        store.Capacity = Label("Expansion", storeCanvas, "", 300, 400).gameObject;
        store.Coins = coins;
        store.discardbtns = Panel("Discards", storeCanvas);
        var contents = Panel("Items", storeCanvas);
        // Sized to the enum so every item gets one slot; the loop below fills it in Items order.
        store.StoreContent = new GameObject[Items.Length];
        // The new-game store: 1500 coins, level 0, four expansion steps with their costs, and one
        // entry per item carrying its name, StartStock quantity and sprite.
        store._store = new Store.store
        {
            coins = 1500, storelevel = 0,
            expansion = new[] { 100, 150, 200, 300 }, expansion_cost = new[] { 500, 1000, 2000, 4000 },
            EveryItem = Items.Select((it, i) => new Store.items { name = it.ToString(), item = it, quantity = StartStock[i], sprite = Spr(it.ToString()) }).ToArray(),
        };
        // The category lists are picked from EveryItem by the enum's integer value. They must come
        // after _store exists, and they rely on each member's value equalling its position in
        // Items.
        store._store.crops = Pick(store, EveryItem.Wheat, EveryItem.Corn, EveryItem.Sugarcane);
        store._store.Fruits = Pick(store, EveryItem.Apple);
        store._store.vegetables = Pick(store, EveryItem.Carrot);
        store._store.dairy = Pick(store, EveryItem.Milk, EveryItem.Egg);
        store._store.dishes = Pick(store, EveryItem.Wheatflour, EveryItem.Sugar);
        // One slot per item, side by side at x = -600 + 150 i (item 4 sits at 0). Each has an
        // inactive Full image, a Count label and a Discard button tagged with its item through
        // GetEnum.
        for (int i = 0; i < Items.Length; i++)
        {
            var slot = Panel(Items[i].ToString(), contents, -600 + i * 150, 0, false);
            Img("Full", slot, 0, 50, false);
            Label("Count", slot);
            var discard = Btn("Discard", slot, 0, -60);
            discard.gameObject.Add<GetEnum>().item = Items[i];
            store.StoreContent[i] = slot;
        }
        gm.storecanvas = storeCanvas.GetComponent<Canvas>();
        gm.Machine_canvas = machineCanvas.GetComponent<Canvas>();

        // ---- recipe list of the machine view ----
        var recipeButtons = new List<Button>();
        // Each recipe button calls the snap's Goto with its own index, so button 1 goes to the
        // second recipe.
        var snap = recipeList.Add<ScrollRectSnap>();
        for (int i = 0; i < 2; i++)
        {
            // Recipe buttons stack downward at y = 0 and -200, each with an inactive Lock panel
            // holding a Level label.
            var b = Btn("Recipe" + i, recipeContent, 0, -i * 200, snap, "Goto", i);
            Label("Level", Panel("Lock", b.gameObject, 0, 0, false));
            recipeButtons.Add(b);
        }
        // The snap and the ScrollRect share the same content transform, and Center is passed as
        // the snap's center.
        snap.Content = (RectTransform)recipeContent.transform; snap.center = (RectTransform)recipeCenter.transform; snap.bttn = recipeButtons.ToArray();
        recipeList.GetComponent<ScrollRect>().content = snap.Content;
        gm.scroll = snap;
        // Drag start and end reach the snap through EventTrigger entries that call StartDrag and
        // EndDrag by name.
        var trigger = recipeList.Add<EventTrigger>();
        var begin = new EventTrigger.Entry { eventID = EventTriggerType.BeginDrag };
        begin.callback.AddPersistentListener(snap, "StartDrag");
        var end = new EventTrigger.Entry { eventID = EventTriggerType.EndDrag };
        end.callback.AddPersistentListener(snap, "EndDrag");
        trigger.triggers.Add(begin); trigger.triggers.Add(end);
        // The ingredients panel gets a Draggable with speed 10, radius 150, and MachineCenter as
        // its centre.
        var drag = ingredients.Add<Draggable>();
        drag.speed = 10; drag.raduis = 150; drag.center = machineCenter.transform;

        // ---- settings ----
        var settingsCanvas = Canvas("SettingsCanvas", false);
        // Settings sits on its own canvas and gets the Music audio source, the save object, the
        // TouchCamera, and the on and off sprites.
        var settings = settingsCanvas.Add<Settings>();
        var music = Obj("Music", null).Add<AudioSource>();
        settings._music = music; settings.file = save; settings.camera = touch; settings.on = Spr("on"); settings.off = Spr("off");
        settings.Music = Btn("MusicBtn", settingsCanvas, -200, 200, settings, "musicbtn").gameObject;
        settings.SoundEffects = Btn("SoundBtn", settingsCanvas, 200, 200, settings, "sfxbtn").gameObject;
        var speed = Panel("DragSpeed", settingsCanvas, 0, 50).Add<Slider>();
        // Drag sensitivity runs from 0.01 to 0.2 and starts at 0.05, the same as
        // TouchCamera.DragSpeed. Each change calls MovementSentivity.
        speed.minValue = 0.01f; speed.maxValue = 0.2f; speed.value = 0.05f;
        speed.onValueChanged.AddPersistentListener(settings, "MovementSentivity");
        settings.slider = speed;
        // Three quality buttons at x = -200, 0 and 200 call _QualitySettings with 0 for High, 1
        // for Medium and 2 for Low.
        settings.quality_buttons = new[] { "High", "Medium", "Low" }.Select((q, i) => Btn(q, settingsCanvas, -200 + i * 200, -100, settings, "_QualitySettings", i)).ToArray();
        Btn("RateBtn", settingsCanvas, -200, -300, settings, "RateUs");
        Btn("MoreBtn", settingsCanvas, 200, -300, settings, "MoreFun");
        gm.Setting = settingsCanvas.GetComponent<Canvas>();
        // FPSCounter gets both the settings and the GameManager.
        var fps = Obj("FPS", null).Add<FPSCounter>();
        fps.setting = settings; fps.gamemanager = gm;

        // ---- shop ----
        var shopCanvas = Canvas("Shop", false);
        var shop = shopCanvas.Add<Shop>();
        // The shop reaches the store, the player, SetPosition as its camera, the GameManager and
        // the save. BuyItems on the camera gets the shop back.
        shop.store = store; shop.player = player; shop.camera = setPos; shop.gm = gm; shop.file = save; shop.New = Spr("new");
        buyItems.shop = shop;
        gm.Shop = shopCanvas.GetComponent<Canvas>();
        // The order of these names is the tab index used throughout: Price takes it as the child
        // index of Content (0 Fruits, 1 Machines, 2 Crops, 3 Vegetables, 4 Decorations, 5
        // Animals), and AnimalsGrid is child 5.
        var tabNames = new[] { "Fruits", "Machines", "Crops", "Vegetables", "Decorations", "Animals" };
        var tabs = Panel("Tabs", shopCanvas, 0, 400);
        var content = Panel("Content", shopCanvas);
        shop.tabButtons = new GameObject[6];
        // Notification starts with the badge on the HUD shop button, then adds one badge per tab,
        // seven in all, so entry i + 1 belongs to tab i.
        var badges = new List<GameObject> { Img("Badge", shopBtn.gameObject, 40, 40).gameObject };
        for (int i = 0; i < 6; i++)
        {
            // Tabs sit at x = -750 + 300 i, from -750 to 750, and each calls TabBTN with its
            // index.
            var tab = Btn(tabNames[i], tabs, -750 + i * 300, 0, shop, "TabBTN", i);
            shop.tabButtons[i] = tab.gameObject;
            badges.Add(Img("Badge", tab.gameObject, 60, 40).gameObject);
            // Each page takes its tab's name and starts inactive.
            Panel(tabNames[i], content, 0, 0, false);
        }
        shop.Notification = badges.ToArray();
        shop.Content = content;
        shop.BackGround = Panel("BackGround", shopCanvas); shop.ForeGround = Panel("ForeGround", shopCanvas);
        // Child 5 is the Animals page made in the loop above.
        shop.AnimalsGrid = content.transform.GetChild(5).gameObject;
        // Placing mode hides the HUD, so its Cancel button sits on a canvas of its own.
        shop.Cancel = Btn("CancelPlacing", Canvas("Placing"), 0, -450, gm, "BuyCancel").gameObject;
        // The Cancel button carries two GameManager listeners, BuyCancel from Btn and DefaultTouch
        // added here. It starts hidden.
        shop.Cancel.GetComponent<Button>().Wire(gm, "DefaultTouch");
        shop.Cancel.SetActive(false);

        // Apple trees: 60 to grow, 4 fruit, level 1, price tiers 100 and 200. The button is entry
        // 0 on page 0.
        shop.fruits = new[] { new Shop.Fruit { Name = EveryItem.Apple, fruitColor = Color.red, TimeToGrow = 60, Quantity = 4, leveltounlock = 1, price = Price(shop, 0, 0, "fruitsBtn", "Apple Trees", 100, 200) } };
        // GridVeiw at (25, 40, -50) parents the mill and the machine plots. Their local y of -40
        // brings them down to ground height.
        var grid = Obj("GridVeiw", null, new Vector3(25, 40, -50));
        // BuildMill needs the GameManager object and its machines list built above.
        var mill = BuildMill(grid, save);
        shop.machines = new[] { new Shop.Machines { Name = "Mill", machine = new[] { mill }, leveltounlock = 1, price = Price(shop, 1, 0, "machineBtn", "Flour Mill", 300) } };
        // Wheat gets two plant sets with colliders, quantity 10, level 1, and tiers 150 and 250 as
        // entry 0 on page 2.
        shop.crops = new[] { new Shop.Crop { Name = EveryItem.Wheat, crop = new[] { Plants(prefabs, "WheatPlants", "Wheat", true), Plants(prefabs, "WheatPlants2", "Wheat", true) }, quantity = 10, seed = Spr("WheatSeed"), Ripe = Tex("WheatRipe"), unRipe = Tex("WheatUnripe"), pick = Tex("WheatPick"), TimeToGrow = 90, leveltounlock = 1, scale = 0.1f, price = Price(shop, 2, 0, "cropsBtn", "Wheat Field", 150, 250) } };
        // Carrot plant sets are built without colliders, and the entry is placed on page 3.
        shop.vegetables = new[] { new Shop.Vegetables { Name = "Carrot", item = EveryItem.Carrot, vegetable = new[] { Plants(prefabs, "CarrotPlants", "Carrot", false), Plants(prefabs, "CarrotPlants2", "Carrot", false) }, seed = Spr("CarrotSeed"), Ripe = Tex("CarrotRipe"), unRipe = Tex("CarrotUnripe"), pick = Tex("CarrotPick"), TimeToGrow = 120, Quantity = 8, leveltounlock = 1, scale = 0.1f, LocalAngle = new Vector3(0, 0, 0), price = Price(shop, 3, 0, "vegetablesBtn", "Carrot Field", 200, 300) } };
        var flowers = Obj("Flowers", null, new Vector3(-15, 0, -8));
        flowers.SetActive(false);
        // The flower bed starts inactive and is the single decoration, priced 100 on page 4.
        shop.Decoration = new[] { new Shop.Docrations { DecorationItems = flowers, leveltounlock = 1, price = Price(shop, 4, 0, "decorationsBtn", "Flowers", 100) } };
        // Each animal names its product and its feed. A hen gives Egg, eats 2 Corn and unlocks at
        // level 2. A cow gives Milk, eats 3 Wheat and unlocks at level 1. They are entries 0 and 1
        // on page 5.
        shop.animal = new[]
        {
            new Shop.Animal { Name = "Hen", item = EveryItem.Egg, timetogive = 60, seed = Spr("Corn Feed"), _seed = EveryItem.Corn, seedquantity = 2, Icon = Spr("Egg"), quantity = 2, leveltounlock = 2, BtnSprites = new[] { Spr("Hen1"), Spr("Hen2") }, price = Price(shop, 5, 0, "animalsBtn", "Hen", 150, 250) },
            new Shop.Animal { Name = "Cow", item = EveryItem.Milk, timetogive = 90, seed = Spr("Wheat Feed"), _seed = EveryItem.Wheat, seedquantity = 3, Icon = Spr("Milk"), quantity = 2, leveltounlock = 1, BtnSprites = new[] { Spr("Cow1"), Spr("Cow2") }, price = Price(shop, 5, 1, "animalsBtn", "Cow", 200, 300) },
        };

        // ---- order board ----
        var ordersCanvas = Canvas("Orders", false);
        // The board's tag FarmOrders must stay equal to FarmOrderTutorial's Boardtag string set
        // below.
        var board = Box("FarmOrders", null, new Vector3(0, 3, 25), new Vector3(10, 6, 1), "FarmOrders");
        var orders = board.Add<FarmOrders>();
        // The board's view is the CameraView marker, not the live camera.
        orders.gm = gm; orders.file = save; orders.player = player; orders.camera = camObj; orders.view = cameraView; orders.Board = board;
        orders.active = Spr("active"); orders.deactive = Spr("deactive"); orders.timeback = Spr("timeback"); orders.offertext = Spr("offer");
        orders.selltext = Spr("sell"); orders.time = Spr("time"); orders.CoinSprite = Spr("coin"); orders.StarSprite = Spr("star");
        orders.tick = Tex("tick"); orders.untick = Tex("untick");
        var scroll = Panel("Scroll", ordersCanvas);
        var scrollRect = scroll.Add<ScrollRect>();
        var slotParent = Panel("Content", scroll);
        scrollRect.content = (RectTransform)slotParent.transform;
        orders.snaping = scroll.Add<HorizontalScrollSnap>();
        orders.snaping._scroll_rect = scrollRect;
        // All four per-slot arrays hold 8 entries and are filled together in the loop, so index i
        // names the same slot in each.
        orders.Slots = new GameObject[8]; orders.Deletebtn = new GameObject[8]; orders.timertext = new FarmOrders.timer[8]; orders.TickMarks = new GameObject[8];
        for (int i = 0; i < 8; i++)
        {
            // Slots are buttons at x = 300 i, from 0 to 2100, calling OrderComplete with their
            // index. Each has a Sell image, Star, Coin and Count values, and a Timer label that
            // starts hidden.
            var slot = Btn("Slot" + i, slotParent, i * 300, 0, orders, "OrderComplete", i).gameObject;
            Img("Sell", slot, 0, 100);
            var info = Panel("Info", slot);
            Label("Value", Img("Star", info, -60, 0).gameObject);
            Label("Value", Img("Coin", info, 60, 0).gameObject);
            Label("Count", info, "", 0, -60);
            var timer = Label("Timer", slot, "");
            timer.gameObject.SetActive(false);
            // Delete calls deletebtn with the same index as its slot.
            orders.Deletebtn[i] = Btn("Delete", slot, 100, 100, orders, "deletebtn", i).gameObject;
            orders.Slots[i] = slot;
            orders.timertext[i] = new FarmOrders.timer { timertext = timer.gameObject };
            // Tick marks are small boxes on the board, stepping 0.11 from x = -0.4 (slot 7 lands
            // at 0.37), with their colliders off.
            orders.TickMarks[i] = Box("Tick" + i, board, new Vector3(-0.4f + i * 0.11f, -0.4f, -0.6f), new Vector3(0.05f, 0.05f, 0.05f));
            orders.TickMarks[i].GetComponent<BoxCollider>().enabled = false;
        }
        Btn("CloseOrders", ordersCanvas, 850, 450, orders, "closeBTN");
        // Each Order gives a name, the item, an unlock level and variants of {quantity, coins,
        // stars}. Apple's first variant asks for 4 and pays 40 coins and 10 stars.
        orders.orders = new[]
        {
            Order("Apple", EveryItem.Apple, 1, new[] { 4, 40, 10 }, new[] { 3, 30, 8 }),
            Order("Wheatflour", EveryItem.Wheatflour, 1, new[] { 4, 80, 15 }, new[] { 3, 60, 12 }),
            Order("Milk", EveryItem.Milk, 1, new[] { 4, 90, 15 }, new[] { 3, 70, 12 }),
            Order("Wheat", EveryItem.Wheat, 1, new[] { 5, 30, 5 }, new[] { 8, 45, 8 }),
            Order("Corn", EveryItem.Corn, 2, new[] { 5, 35, 6 }, new[] { 6, 40, 7 }),
            Order("Carrot", EveryItem.Carrot, 3, new[] { 6, 60, 10 }, new[] { 8, 80, 12 }),
            Order("Egg", EveryItem.Egg, 4, new[] { 2, 50, 8 }, new[] { 3, 70, 10 }),
            Order("Sugar", EveryItem.Sugar, 5, new[] { 1, 90, 15 }, new[] { 2, 150, 20 }),
        };
        // Twenty stars and twenty coins are pooled under the gameplay canvas, and the first of
        // each also serves as Star and Coin.
        orders.stars = Pool("Star", gameplay, 20); orders.coins = Pool("Coin", gameplay, 20);
        orders.Star = orders.stars[0].gameObject; orders.Coin = orders.coins[0].gameObject;
        orders.Destination = gameplay; orders.DStar = dStar; orders.DCoin = dCoin;
        store.farmorders = orders;
        gm.pnFarmOrders = ordersCanvas.GetComponent<Canvas>();
        // TouchCamera gets the GameManager, the order board and the board view.
        touch.gm = gm; touch.farmorders = orders; touch.farmordersview = cameraView;
        // A TouchPad panel on the HUD carries the Ihandler given to TouchCamera.
        touch.ihandler = Panel("TouchPad", gameplay).Add<Ihandler>();

        // ---- player level ----
        player._player = new Player.player { currentlevel = 1, currentStars = 0, stars = new[] { 20, 40, 60, 80, 100, 120, 150, 180, 220, 260 }, level = new Player.level[10] };
        player.playerlevel = levelBar; player.leveltext = levelText; player.exptext = expText; player.camera = camObj; player.farmorders = orders;
        player.Shop = shopBtn.gameObject; player.Setting = settingsBtn.gameObject; player.MainCanvas = gameplay; player.file = save;
        var levelUp = Canvas("LevelUp");
        // Three level-up stars at x = -200, 0 and 200, with the middle one set higher.
        player.stars = new[] { Img("Star1", levelUp, -200, 100), Img("Star2", levelUp, 0, 150), Img("Star3", levelUp, 200, 100) };
        Label("Title", levelUp, "Level Up!", 0, 300);
        player.particles = new[] { Particles("Fireworks", levelUp) };
        // NewLevel calls Player.destroy, and the tutorial also keeps this button.
        var newLevel = Btn("NewLevel", levelUp, 0, -300, player, "destroy");
        levelUp.SetActive(false);
        // levelupcamera and levelupscreen are the same LevelUp canvas, which starts inactive.
        player.levelupcamera = levelUp; player.levelupscreen = levelUp;
        var rate = Canvas("RatePanel");
        Img("Girl", rate, -500, 0);
        player.rateus = Label("Bubble", rate, "", 0, 100);
        var rateBtns = Panel("RateButtons", rate, 0, -200, false);
        // RateNow has two listeners: Player.RateNow from Btn and Settings.RateUs added by Wire.
        Btn("RateNow", rateBtns, -150, 0, player, "RateNow").Wire(settings, "RateUs");
        Btn("Later", rateBtns, 150, 0, player, "RateUsLater");
        rate.SetActive(false);
        // The rate panel goes to Player as tutorial, and its inactive button row goes as ratebtn.
        player.tutorial = rate; player.ratebtn = rateBtns;

        // ---- fields ----
        var vegetable = BuildVegetable(gm, shop, setPos, save);
        // BuildCrops receives the harvested cube template from the prefabs holder.
        var crops = BuildCrops(gm, shop, save, cubePrefab);
        // Orchard1 (id 1, x 10) is built planted and kept. Orchard2 (id 2, x 25) starts unplanted.
        var orchard1 = BuildOrchard("Orchard1", 1, new Vector3(10, 0.05f, 0), gm, shop, save, basket, true);
        BuildOrchard("Orchard2", 2, new Vector3(25, 0.05f, 0), gm, shop, save, basket, false);
        // Orchard2 was not kept in a variable, so it is found by name. Find only sees active
        // objects, so that root must be active here.
        gm.Vegetables = new[] { vegetable }; gm.Crops = new[] { crops }; gm.Fruits = new[] { orchard1.gameObject, GameObject.Find("Orchard2") };
        // SetPosition gets each view: the vegetable field, the crops field, the first orchard and
        // the machine grid.
        setPos.VegetablesView = vegetable; setPos.CropsView = crops; setPos.FruitsView = orchard1.gameObject; setPos.Machineview = grid;

        // ---- vehicles and the watering character ----
        var tractor = Box("Tractor", null, new Vector3(-25, 1, -8), new Vector3(3, 3, 4));
        // Tractor and harvester each carry an RCC car controller, and the tractor adds Plower.
        tractor.Add<RCC_CarControllerV3>(); tractor.Add<Plower>();
        var harvester = Box("Harvester", null, new Vector3(-10, 1, -8), new Vector3(4, 3, 4));
        harvester.Add<RCC_CarControllerV3>();
        var harvesterScript = harvester.Add<Harvester>();
        harvesterScript.harvesting = Particles("Chaff", harvester);
        // The harvester copies its wheat colour (0.9, 0.8, 0.3) from the crops field's Crops
        // component. Corn and sugarcane use the same yellow and green set there.
        harvesterScript.wheat = crops.GetComponent<Crops>().wheat; harvesterScript.corn = Color.yellow; harvesterScript.sugarcane = Color.green;
        var character = Box("Character", null, new Vector3(10, 1, -5), new Vector3(1, 2, 1));
        var water = Obj("Hose", character, new Vector3(0, 0.5f, 0.5f));
        water.Add<ParticleSystem>();
        var waterScript = water.Add<Water>();
        // Water reuses orchard1's before and after colours, which are the values the tree bases
        // start with.
        waterScript.gm = gm; waterScript.before = orchard1.before; waterScript.after = orchard1.after; waterScript.WetGround = Mat("WetGround"); waterScript.Ground = Mat("Ground");
        gm.Tractor = tractor; gm.Harvester = harvester; gm.Character = character; setPos.Tractor = tractor;
        // Boundries starts inactive and is shared by GameManager and SetPosition.
        var boundries = Obj("Boundries", null);
        boundries.SetActive(false);
        gm.Boundries = boundries; setPos.Boundries = boundries;
        // The ground is a 200 by 200 box centred at y = -0.5 with a height of 1, so its top lies
        // at y = 0.
        var ground = Box("Ground", null, new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200));
        ground.Add<GroundTouch>();
        var fieldLock = Obj("FieldLock", null);
        // FieldLock starts at zero scale.
        fieldLock.transform.localScale = Vector3.zero;
        gm.fieldlock = fieldLock.transform;

        // ---- animals ----
        var henPen = BuildPen("HenPen", new Vector3(-25, 0, -20), 1, shop, save, "Hen");
        var cowPen = BuildPen("CowPen", new Vector3(-5, 0, -20), 3, shop, save, "Cow");
        setPos.HenView = henPen; setPos.CowView = cowPen;

        // ---- machine plots and the build menu ----
        for (int i = 1; i <= 3; i++)
        {
            // MachineGrid plots 1 to 3 sit at local x = -10, 0 and 10 under GridVeiw, which is
            // world x 15, 25 and 35. Their renderers are hidden, and each LandItem gets id i.
            var plot = Box("MachineGrid" + i, grid, new Vector3(-20 + i * 10, -40, 30), new Vector3(8, 0.1f, 8), "MachineGrid");
            plot.GetComponent<MeshRenderer>().enabled = false;
            var land = plot.Add<LandItem>();
            land.id = i; land.file = save; land.shop = shop; land.skipTime = skipBtn.gameObject; land.Skiptext = skipText.gameObject;
        }
        // The mill's local position equals MachineGrid1's (i = 1 gives -20 + 10 = -10), so it
        // stands on the first plot.
        mill.transform.localPosition = new Vector3(-10, -40, 30);
        // Three gridPart tiles at x = -8, 0 and 8, with z = -36.
        for (int i = 0; i < 3; i++) Box("Tile" + i, null, new Vector3(-8 + i * 8, 0.02f, -36), new Vector3(8, 0.1f, 8), "gridPart");
        var buildMenu = Canvas("BuildMenu", false);
        var all = buildMenu.Add<AllItems>();
        // The Icon button is a template under the inactive prefabs holder. It has a Text label, an
        // InventoryItem called through onSelect, and an AudioSource, and AllItems gets it as
        // imgPrefab.
        var icon = Btn("Icon", prefabs, 0, 0);
        Label("Text", icon.gameObject);
        var inventory = icon.gameObject.Add<InventoryItem>();
        icon.gameObject.Add<AudioSource>();
        icon.Wire(inventory, "onSelect");
        all.imgPrefab = icon.gameObject;
        all.lstRoads = Panel("Roads", buildMenu, -300, -440); all.lstBuildings = Panel("Buildings", buildMenu, 0, -440); all.lstServices = Panel("Services", buildMenu, 300, -440);
        // Each of the three lists gets a HorizontalLayoutGroup.
        foreach (var list in new[] { all.lstRoads, all.lstBuildings, all.lstServices }) list.Add<HorizontalLayoutGroup>();
        // The Well (id 10, cost 0) and the Bakery (id 11, cost 250) are built as machines under
        // the prefabs holder, each with two recipes, and listed as a building and a service.
        all.famBuildings.Add(BuildItem(prefabs, "Well", "Well", 10, 0, Recipe(EveryItem.Sugar, EveryItem.Sugarcane, 2, 20, 1), Recipe(EveryItem.Wheatflour, EveryItem.Wheat, 2, 20, 1)));
        all.famServices.Add(BuildItem(prefabs, "Bakery", "Bakery", 11, 250, Recipe(EveryItem.Wheatflour, EveryItem.Wheat, 4, 45, 1), Recipe(EveryItem.Sugar, EveryItem.Sugarcane, 4, 90, 2)));
        // set_enabled is the Canvas.enabled setter called by name. BuildBtn passes true and
        // CloseMenu passes false.
        buildBtn.Wire(buildMenu.GetComponent<Canvas>(), "set_enabled", true);
        Btn("CloseMenu", buildMenu, 850, -300, buildMenu.GetComponent<Canvas>(), "set_enabled", false);

        // ---- gold box, pond, href text ----
        var goldbox = Box("GoldBox", null, new Vector3(35, 1, 20), new Vector3(3, 2, 3));
        Obj("Lid", goldbox);
        goldbox.Add<GoldBoxTouch>();
        // A successful rewarded video calls RewardedVideoSuccess on the GameManager.
        goldbox.Add<RewardedVideoAd>().onReward.AddPersistentListener(gm, "RewardedVideoSuccess");
        // The gold coin particles sit two units above the box and start inactive, and the sign
        // floats at y = 5.
        gm.goldbox = goldbox; gm.goldcoins = Particles("GoldCoins", null, new Vector3(35, 3, 20)).gameObject; gm.goldboxsign = Obj("GoldBoxSign", null, new Vector3(35, 5, 20));
        gm.goldcoins.SetActive(false);
        Box("Pond", null, new Vector3(-40, 0, 25), new Vector3(10, 1, 10)).Add<Floating>();
        var duck = Box("Duck", null, new Vector3(-40, 1, 38), new Vector3(1, 1, 1));
        duck.Add<Rigidbody>().useGravity = false;
        var hrefCanvas = Canvas("About");
        var href = Panel("Href", hrefCanvas, -700, -480);
        // The About text carries an inline link marked with an a tag, and a testHref component
        // sits beside it.
        href.Add<TextPic>().text = "Made with love, visit <a href=farm>our farm</a>";
        href.Add<testHref>();

        // ---- tutorial ----
        var tutCanvas = Canvas("Tutorial");
        // The tutorial character starts inactive with a Speech label, and the Tap prompt also
        // starts hidden.
        var tutCharacter = Panel("Character", tutCanvas, -600, -300, false);
        Label("Speech", tutCharacter);
        var tap = Label("Tap", tutCanvas, "Tap to continue", 0, -450);
        tap.gameObject.SetActive(false);
        tutorial.gm = gm; tutorial.shop = shop; tutorial.touch = camObj; tutorial.Character = tutCharacter; tutorial.Tap = tap.gameObject;
        tutorial.time_arrow = timeArrow.gameObject; tutorial.seed_arrow = seedArrow.gameObject; tutorial.NewLevel = newLevel.gameObject;
        // The board and orchard positions are copied at build time.
        tutorial.farmordersboard = board; tutorial.Farmorderspos = board.transform.position;
        tutorial.fruit = orchard1; tutorial.fruitpos = orchard1.transform.position;
        fruitTut.waterbtn = waterBtn.gameObject; fruitTut.watertbnArrow = waterArrow.gameObject;
        // Arrow markers float six units above the object they point at.
        fruitTut.arrow = Arrow("FruitArrow", orchard1.gameObject);
        orderTut.arrow = Arrow("BoardArrow", board); orderTut.Boardtag = "FarmOrders"; orderTut.canvas = ordersCanvas; orderTut.farmorders = orders;
        orderTut.UI_arrow = Img("SlotArrow", ordersCanvas, 0, 150, false).transform; orderTut.scroll = orders.snaping;
        // The mill arrow hangs from the mill's shop entry button, so shop.machines must already be
        // built.
        machineTut.ShopArrow = AnimArrow("ShopArrow", shopBtn.gameObject); machineTut.MachineArrow = AnimArrow("MillArrow", shop.machines[0].price.btn.gameObject);
        machineTut.IngredientArrow = AnimArrow("IngredientArrow", machineCanvas); machineTut.arrow = Arrow("MachineArrow", mill);
        machineTut.Shopbtn = shopBtn.gameObject; machineTut.MachineBTN = shop.machines[0].price.btn.gameObject;
        // The animal tutorial takes the Animals component of the first cow, Cow1, reading it from
        // the cart before the next line swaps the variable.
        animalTut.animal = cowPen.GetComponent<AnimalsCart>().Animals[0].GetComponent<Animals>();
        // From here on cowPen is the CowPen root, the cart's parent, and that is what the tutorial
        // gets as AnimalPlace and what its arrow hovers over.
        cowPen = cowPen.transform.parent.gameObject;
        animalTut.CowBTN = shop.animal[1].price.btn.gameObject; animalTut.AnimalPlace = cowPen; animalTut.Shopbtn = shopBtn.gameObject;
        animalTut.ShopArrow = AnimArrow("CowShopArrow", shopBtn.gameObject); animalTut.BtnArrow = AnimArrow("CowArrow", animalTut.CowBTN);
        animalTut.arrow = Arrow("AnimalArrow", cowPen);
        decoTut.Shopbtn = shopBtn.gameObject; decoTut.Decorationtbn = shop.Decoration[0].price.btn.gameObject; decoTut.farmorder = orders;
        decoTut.ShopArrow = AnimArrow("DecoShopArrow", shopBtn.gameObject); decoTut.BtnArrow = AnimArrow("DecoArrow", decoTut.Decorationtbn);
        // The fence and its placement marker are root objects one unit apart in z.
        decoTut.Vegepos = vegetable; decoTut.Fence = Obj("Fence", null, new Vector3(-25, 0, 8)); decoTut.fencepos = Obj("FencePlace", null, new Vector3(-25, 0, 9));
        var type1 = Obj("FenceType1", null, new Vector3(-25, 0, 8)); var type2 = Obj("FenceType2", null, new Vector3(-25, 0, 8));
        type1.SetActive(false); type2.SetActive(false);
        // Three posts and three rails start in inactive holders. Their target spots under
        // FencePlace sit at x = -3, 0 and 3, posts at height 0 and rails at height 1.
        decoTut.type1 = Enumerable.Range(0, 3).Select(i => Obj("Post" + i, type1).transform).ToArray();
        decoTut.type2 = Enumerable.Range(0, 3).Select(i => Obj("Rail" + i, type2).transform).ToArray();
        decoTut.type1pos = Enumerable.Range(0, 3).Select(i => Obj("PostPlace" + i, decoTut.fencepos, new Vector3(i * 3 - 3, 0, 0)).transform).ToArray();
        decoTut.type2pos = Enumerable.Range(0, 3).Select(i => Obj("RailPlace" + i, decoTut.fencepos, new Vector3(i * 3 - 3, 1, 0)).transform).ToArray();
    }

    /// <summary>
    /// Looks up each requested item in the store's EveryItem by the enum's integer value, so
    /// store._store must already hold one entry per member.
    /// </summary>
    static Store.items[] Pick(Store store, params EveryItem[] items) { return items.Select(i => store._store.EveryItem[(int)i]).ToArray(); }

    /// <summary>
    /// Each variant is one array read as quantity, coins, stars, so every array needs at least
    /// three values.
    /// </summary>
    static FarmOrders.Orders Order(string name, EveryItem item, int level, params int[][] variants)
    {
        return new FarmOrders.Orders
        {
            name = name, Name = item, sprite = Spr(name), leveltounlock = level,
            requiments = variants.Select(v => new FarmOrders.Requiments { quatites = v[0], coins = v[1], stars = v[2] }).ToArray(),
        };
    }

    /// <summary>
    /// Makes n inactive UI objects sharing one name, each with an Image and a StarsAndCoins, and
    /// returns their transforms in creation order.
    /// </summary>
    static Transform[] Pool(string name, GameObject parent, int n)
    {
        var pool = new Transform[n];
        for (int i = 0; i < n; i++)
        {
            var go = Panel(name, parent, 0, 0, false);
            go.Add<Image>(); go.Add<StarsAndCoins>();
            pool[i] = go.transform;
        }
        return pool;
    }

    /// <summary>A shop entry: its button (icon, price, lock, new badge, sold mark) on tab page tab.</summary>
    static Shop.Price Price(Shop shop, int tab, int index, string method, string title, params int[] tiers)
    {
        // The page is the tab-th child of shop.Content, so Content and its pages must exist before
        // any entry is made.
        var page = shop.Content.transform.GetChild(tab).gameObject;
        // The button is named after the title with spaces removed (Apple Trees gives AppleTrees).
        // It sits at x = -600 + 300 index and calls the shop method with the index.
        var b = Btn(title.Replace(" ", ""), page, -600 + index * 300, 0, shop, method, index);
        Img("Icon", b.gameObject);
        var price = Panel("Price", b.gameObject, 0, -80);
        // Only the first tier is printed, so tiers needs at least one value.
        Img("Coin", price, -40, 0); Label("Title", price, title, 0, 40); Label("Amount", price, tiers[0].ToString());
        // The Lock panel, the New badge and the Sold out label all start hidden.
        var lockPanel = Panel("Lock", b.gameObject, 0, 0, false);
        Img("Padlock", lockPanel); Label("Level", lockPanel);
        Img("New", b.gameObject, 80, 80, false);
        Label("Sold", b.gameObject, "Sold out").gameObject.SetActive(false);
        // The entry keeps the full tiers array, with buy starting at 0.
        return new Shop.Price { Name = title, btn = b, price = tiers, buy = 0 };
    }

    /// <summary>One growing set: 40 plants (5 by 8) named after the crop, as the fields lay them out.</summary>
    static GameObject Plants(GameObject parent, string name, string plant, bool colliders)
    {
        // The set is an inactive root object whose 40 children all share the plant name.
        var set = Obj(name, null);
        set.SetActive(false);
        for (int i = 0; i < 40; i++)
        {
            var p = Obj(plant, set);
            p.Add<MeshRenderer>();
            // When colliders are requested, they start disabled.
            if (colliders) p.Add<BoxCollider>().enabled = false;
        }
        return set;
    }

    static GameObject Arrow(string name, GameObject over)
    {
        // The position is read once, six units above the target. The arrow is a root object, so it
        // does not follow the target, and it starts inactive.
        var a = Obj(name, null, over.transform.position + new Vector3(0, 6, 0));
        a.SetActive(false);
        return a;
    }
    static GameObject AnimArrow(string name, GameObject over)
    {
        // Unlike Arrow, this is a UI image parented to the target, 90 units above it, inactive and
        // with its Animator off.
        var a = Img(name, over, 0, 90, false).gameObject;
        a.Add<Animator>().enabled = false;
        return a;
    }

    static GameObject BuildVegetable(GameManager gm, Shop shop, SetPosition setPos, Storeitems save)
    {
        // The vegetable plot is 10 wide at (-25, 0.05, 0) with the tag Vegetable.
        var field = Plot("Vegetable", new Vector3(-25, 0.05f, 0), 10, "Vegetable");
        Obj("CameraPos", field, new Vector3(0, -1, -2));
        var sign = Obj("SignBoard", field, new Vector3(0.45f, 0.45f, -0.1f));
        Obj("Sign", sign).Add<MeshRenderer>();
        var quads = Obj("PlowQuads", field);
        quads.SetActive(false);
        var veg = field.Add<Vegetable>();
        // Vegetable and Seeding share the field object.
        field.Add<Seeding>();
        veg.id = 1; veg.camPos = setPos; veg.shop = shop; veg.file = save;
        veg.particle = Particles("Ripe", field); veg.seedParticle = Particles("Seeds", field);
        veg.Plowed = Mat("Plowed"); veg.Unplowed = Mat("Unplowed"); veg.plowed_texture = Tex("PlowedGround"); veg.plain = Tex("Plain");
        veg.skipTime = gm.skipTime; veg.Skiptext = gm.Skiptext;
        // With a quad size of 0.25, the range -0.375 to 0.375 gives four centres per axis (-0.375,
        // -0.125, 0.125, 0.375), and four by four matches the 16 quads built below.
        veg.size = new Vector3(0.25f, 0.25f, 1); veg.POXS = -0.375f; veg.POXE = 0.375f; veg.POYS = -0.375f; veg.POSYE = 0.375f;
        veg.plowing_quads = new GameObject[16];
        for (int i = 0; i < 16; i++)
        {
            var q = Obj("Quad" + i, quads);
            // Each quad has a 1 by 1 by 0.5 collider and a renderer, and the PlowQuads holder
            // starts inactive.
            q.Add<BoxCollider>().size = new Vector3(1, 1, 0.5f);
            q.Add<MeshRenderer>();
            veg.plowing_quads[i] = q;
        }
        return field;
    }

    static GameObject BuildCrops(GameManager gm, Shop shop, Storeitems save, GameObject cubePrefab)
    {
        // The crops plot is 10 wide at (-10, 0.05, 0) with the tag Crops.
        var field = Plot("Crops", new Vector3(-10, 0.05f, 0), 10, "Crops");
        Obj("WayPoint", field, new Vector3(0, -1, -2)).Add<WayPointItem>();
        Obj("CropsParent", field);
        var sign = Obj("SignBoard", field, new Vector3(0.45f, 0.45f, -0.1f));
        Obj("Sign", sign).Add<MeshRenderer>();
        // Bales is a root object placed at the field's position, not a child of the field.
        var bales = Obj("Bales", null, field.transform.position);
        var crops = field.Add<Crops>();
        var seeding = field.Add<Seeding>();
        crops.id = 1; crops.shop = shop; crops.file = save; crops.skipTime = gm.skipTime; crops.Skiptext = gm.Skiptext;
        crops.particle = Particles("Ripe", field); crops.seedParticle = Particles("Seeds", field);
        crops.harvestedcube = cubePrefab; crops.wheat = new Color(0.9f, 0.8f, 0.3f); crops.corn = Color.yellow; crops.sugarcane = Color.green;
        // Forty bales, one per plant in a set, each an inactive outer object holding a Bale child
        // with a renderer and a tween.
        crops.harvested = new GameObject[40];
        for (int i = 0; i < 40; i++)
        {
            var cube = Obj("Bale" + i, bales);
            var inner = Obj("Bale", cube, new Vector3(0, 1, 0));
            inner.Add<MeshRenderer>(); inner.Add<DOTweenAnimation>();
            cube.SetActive(false);
            crops.harvested[i] = cube;
        }
        // The slide-to-seed slider is on the sign board, shown while the bought field waits for seed.
        var sliderCanvas = Canvas("SeedSlider", true, sign);
        // Changes to the slider's value call Seeding.onvalue, and Seeding keeps the slider object.
        var slider = Panel("Slider", sliderCanvas).Add<Slider>();
        slider.onValueChanged.AddPersistentListener(seeding, "onvalue");
        seeding.slider = slider.gameObject;
        return field;
    }

    static Fruits BuildOrchard(string name, int id, Vector3 pos, GameManager gm, Shop shop, Storeitems save, GameObject basketPrefab, bool planted)
    {
        // Each orchard is a TreeFields plot 10 wide.
        var field = Plot(name, pos, 10, "TreeFields");
        var trees = Obj("Trees", field);
        var f = field.Add<Fruits>();
        f.id = id; f.shop = shop; f.file = save; f.skipTime = gm.skipTime; f.Skiptext = gm.Skiptext;
        // before and after are the two brown tones of the tree bases, and the bases start at
        // before.
        f.before = new Color(0.6f, 0.4f, 0.2f); f.after = new Color(0.3f, 0.2f, 0.1f);
        f.particle = Particles("Ripe", field);
        f.trees = new GameObject[4]; f.treebase = new GameObject[4]; f.fruits = new GameObject[4]; f.particles = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // Four trees on a 2 by 2 grid: i = 0 at (-0.3, -0.3), 1 at (0.3, -0.3), 2 at (-0.3,
            // 0.3) and 3 at (0.3, 0.3).
            var p = new Vector3(i % 2 == 0 ? -0.3f : 0.3f, i < 2 ? -0.3f : 0.3f, 0);
            var tree = Obj("Tree" + i, trees, p);
            // Trees in an unplanted orchard are scaled to zero.
            tree.transform.localScale = planted ? Vector3.one : Vector3.zero;
            var trunk = Obj("Trunk", tree);
            var capsule = trunk.Add<CapsuleCollider>();
            // Trunk capsules start disabled.
            capsule.radius = 0.05f; capsule.height = 0.1f; capsule.enabled = false;
            // Each base sits 0.01 in front of its tree in z, tagged Fruit, with its collider off.
            var treebase = Box("Base" + i, trees, p + new Vector3(0, 0, -0.01f), new Vector3(0.12f, 0.12f, 0.02f), "Fruit");
            treebase.GetComponent<BoxCollider>().enabled = false;
            treebase.GetComponent<MeshRenderer>().material.color = f.before;
            var apples = Obj("Apples" + i, tree, new Vector3(0, 0, -0.3f));
            // Three red apples spaced 0.03 apart, 0.3 in front of the tree.
            for (int j = 0; j < 3; j++) Obj("Apple", apples, new Vector3(j * 0.03f, 0, 0)).Add<MeshRenderer>().material.color = Color.red;
            f.trees[i] = tree; f.treebase[i] = treebase; f.fruits[i] = apples; f.particles[i] = Particles("Leaves", tree).gameObject;
        }
        // The Trees holder is active only for a planted orchard.
        trees.SetActive(planted);
        if (planted)
        {
            // The tutorial's orchard stands planted and waiting for water in a new game.
            f.bought = true; f.watering = true;
            // Uses the same apple data as the shop's fruit entry: 60 to grow and 4 fruit.
            f.fruit = new Fruits.Fruit { Name = EveryItem.Apple, fruitColor = Color.red, TimeToGrow = 60, Quantity = 4 };
            // The basket is a copy of the template from the prefabs holder, shrunk to zero scale.
            f.basket = Object.Instantiate(basketPrefab);
            f.basket.transform.localScale = Vector3.zero;
            foreach (var apple in f.fruits) apple.transform.localScale = Vector3.one;
        }
        return f;
    }

    static GameObject BuildPen(string name, Vector3 pos, int firstId, Shop shop, Storeitems save, string kind)
    {
        // The pen root sits at pos and has a 12 by 10 floor.
        var pen = Obj(name, null, pos);
        Box("Floor", pen, Vector3.zero, new Vector3(12, 0.2f, 10));
        var animals = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // Two animals named kind1 and kind2 sit at local x = -3 and 3. Each has Animation, a
            // disabled NavMeshAgent, a gravity-free Rigidbody and both AI components.
            var animal = Box(kind + (i + 1), pen, new Vector3(-3 + i * 6, 1, 0), new Vector3(1.8f, 2, 2));
            animal.Add<Animation>();
            animal.Add<NavMeshAgent>().enabled = false;
            animal.Add<Rigidbody>().useGravity = false;
            animal.Add<Emerald_Animal_AI>();
            var a = animal.Add<Animals>();
            a.id = firstId + i; a.shop = shop; a.file = save;
            // Each feeder is a root object at pos + (-4 + 8 i, 0, -4), so the first is at x -4
            // from the pen and the second at x 4.
            var feeder = Obj(kind + (i + 1) + "Feed", null, pos + new Vector3(-4 + i * 8, 0, -4));
            var ai = feeder.Add<AnimalAI>();
            var food = Obj("FoodBasket", feeder, new Vector3(0, 2, 0));
            ai.basket = food.transform; ai.drop_pos = Obj("Trough", feeder).transform; ai.water_pos = Obj("Water", feeder, new Vector3(3, 0, 0)).transform;
            // Three feed objects in the food basket, and three feed spots at x = -1, 0 and 1 along
            // the feeder.
            ai.objects = Enumerable.Range(0, 3).Select(k => Obj("Feed" + k, food).transform).ToArray();
            ai.positions = Enumerable.Range(0, 3).Select(k => Obj("FeedSpot" + k, feeder, new Vector3(k - 1, 0, 0)).transform).ToArray();
            ai.animal = animal.transform; ai.animals = a; ai.particle = Particles("Produce", feeder);
            ai.walk_animation = "walk"; ai.eat_animation = "eat"; ai.idle_animation = "idle"; ai.distance = new Vector3(0, 1, 0);
            var pickBasket = Obj("PickBasket", feeder, new Vector3(0, 1, -2));
            a.basket = pickBasket.transform; a.drop_parent = pickBasket.transform;
            var produce = Obj("Produce", feeder);
            produce.SetActive(false);
            a.pickableparent = produce.transform;
            // Two pickable items sit under the inactive Produce holder, with two slots in the pick
            // basket half a unit apart.
            a.pickable = Enumerable.Range(0, 2).Select(k => Obj("Item" + k, produce).transform).ToArray();
            a.pickable_pos = Enumerable.Range(0, 2).Select(k => Obj("ItemSlot" + k, pickBasket, new Vector3(k * 0.5f, 0.3f, 0)).transform).ToArray();
            // The Animal record ties the animal body to its feeder AI.
            a.animal = new Animals.Animal { animal1 = animal, feed1 = ai };
            animals[i] = animal;
        }
        // The cart comes after the animals, so each animal starts before the cart hides it.
        var cart = Obj("Cart", pen).Add<AnimalsCart>();
        // The cart's id is the kind string (Hen or Cow) and it holds both animals. The cart
        // object, not the pen, is returned.
        cart.id = kind; cart.shop = shop; cart.file = save; cart.Animals = animals;
        return cart.gameObject;
    }

    static GameObject BuildMill(GameObject grid, Storeitems save)
    {
        // The mill holder starts inactive under the grid.
        var mill = Obj("Mill", grid);
        mill.SetActive(false);
        // Mill recipes are Wheatflour from 3 Wheat in 30 at level 1, and Sugar from 3 Sugarcane in
        // 60 at level 3. The machine id is 1 and the cost 300.
        var item = BuildItem(mill, "Machine", "Mill", 1, 300,
            Recipe(EveryItem.Wheatflour, EveryItem.Wheat, 3, 30, 1), Recipe(EveryItem.Sugar, EveryItem.Sugarcane, 3, 60, 3));
        // A MoveCanvas under the mill carries a Move button six units up that calls go_editing on
        // the mill's Item.
        Btn("Move", Canvas("MoveCanvas", true, mill), 0, 6, item, "go_editing");
        // The mill's Machine is registered by finding the GameManager object by name, so that
        // object and its machines list must already exist.
        GameObject.Find("GameManager").GetComponent<GameManager>().machines.Add(item.GetComponent<Machine>());
        return mill;
    }

    /// <summary>A placed machine (the mill, the build menu's items): its body with the camera anchor,
    /// dish and fill bar, a Machine with the recipes and the Item that moves it.</summary>
    static Item BuildItem(GameObject parent, string name, string title, int prefId, int cost, params Machine.Recipe[] recipes)
    {
        // The body is a 5 by 4 by 5 box centred 2.5 up, with a CameraPos two up and three back.
        var body = Box(name, parent, new Vector3(0, 2.5f, 0), new Vector3(5, 4, 5));
        Obj("CameraPos", body, new Vector3(0, 2, -3));
        var canvas = Canvas("Canvas", true, body);
        // The dish carries an Animator, and the fill under FillBack starts at 0.
        var dish = Img("Dish", canvas, 0, 0.8f);
        dish.gameObject.Add<Animator>();
        Img("Fill", Img("FillBack", canvas, 0, 0.5f).gameObject).fillAmount = 0;
        var machine = body.Add<Machine>();
        var item = body.Add<Item>();
        // o_id is 1 for every machine built here, while id is the prefId passed in.
        machine.id = prefId; machine.o_id = 1; machine.name = Spr(title + "Title"); machine.particle = Particles("Smoke", body);
        // Skip and its Price are found by path, so the Interaction canvas must already be built
        // and active.
        machine.skipTime = GameObject.Find("Interaction/Time/Skip"); machine.Skiptext = GameObject.Find("Interaction/Time/Skip/Price");
        machine.Recipes = recipes;
        // The Item gets the same prefId as the Machine, along with the title, the cost and a
        // sprite named after the title.
        item.title = title; item.prefId = prefId; item.cost = cost; item.imgSprite = Spr(title);
        return item;
    }

    static Machine.Recipe Recipe(EveryItem dish, EveryItem ingredient, int quantity, float time, int level)
    {
        // Each recipe has exactly one ingredient in the Crops category. Its sprites are looked up
        // by the dish name, the name plus Detail, and the name plus Bag.
        return new Machine.Recipe { Name = dish.ToString(), item = dish, DishSprite = Spr(dish.ToString()), Detail = Spr(dish + "Detail"), DishSprite_Pick = Spr(dish + "Bag"), Time = time, leveltounlock = level,
            ingredients = new[] { new Machine.Ingredients { ingredientsprite = Spr(ingredient.ToString()), item = ingredient, catagory = Catagory.Crops, quantity = quantity } } };
    }
}
