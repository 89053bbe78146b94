/*
 * Runs an in-game shop over six item categories: fruits, machines, crops, vegetables, animals and
 * decorations. Each category is an inspector array of serializable structs that share a Price
 * record. Start either writes first-run defaults or restores per-item purchase counts and badge
 * flags through the `file` store, with keys such as "Crops"+index+"Price". It then scales the
 * panel in, opens tab 0 and calls NewUnlocks a quarter second later. Purchase handlers check the
 * player's level and coins against price[buy], and the *Unlock methods redraw each item button
 * from those values and raise the tab badges that CheckNotification summarises.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Shop : MonoBehaviour
{

    /// <summary>
    /// Indexed in step with Content's children in TabBTN, so it must have at least as many entries
    /// as Content has children.
    /// </summary>
    public GameObject[] tabButtons;

    [Header("Notification")]
    public GameObject[] Notification;

    [Header("GameObjects")]
    public GameObject BackGround;
    public GameObject ForeGround;
    /// <summary>
    /// Its children are the tab pages; TabBTN activates exactly one of them.
    /// </summary>
    public GameObject Content;
    public GameObject AnimalsGrid;
    /// <summary>
    /// Activated when fruit, crop or vegetable placement begins.
    /// </summary>
    public GameObject Cancel;

    [Header("Sprites")]
    public Sprite[] BtnFront;

    [Header("Classes")]
    public Store store;
    public Player player;
    /// <summary>
    /// The object behind this reference also carries the BuyItems, PhysicsRaycaster and TouchCamera
    /// components that the buy handlers toggle through GetComponent.
    /// </summary>
    public SetPosition camera;
    public GameManager gm;

    [Header("Check")]
    public int pressedbtn;
    /// <summary>
    /// Index of the open tab, as last passed to TabBTN.
    /// </summary>
    public int TabBtn;
    /// <summary>
    /// Persistence object used with int Save/Load and bool SaveBool/LoadBool, keyed by strings
    /// built from category, index and suffix.
    /// </summary>
    public Storeitems file;

    [Header("Machine")]
    public GameObject[] machineGrid;
    public Sprite New;

    [Header("Buy Items Struct")]

    public Fruit[] fruits;
    public Crop[] crops;
    public Vegetables[] vegetables;
    public Machines[] machines;
    public Animal[] animal;
    public Docrations[] Decoration;


    /// <summary>
    /// Of these fields, this class reads only leveltounlock and price.
    /// </summary>
    [System.Serializable]
    public struct Fruit
    {
        public EveryItem Name;
        public Color fruitColor;
        public float TimeToGrow;
        public int Quantity;
        public int leveltounlock;

        public Price price;
    }

    /// <summary>
    /// machine is paired index-for-index with price.price: buying tier n activates machine[n], and
    /// Start re-activates the first one or two entries from the saved count.
    /// </summary>
    [System.Serializable]
    public struct Machines
    {
        public string Name;
        public GameObject[] machine;
        public int leveltounlock;
        public Price price;
    }

    /// <summary>
    /// price lists one cost per tier, and buy is both the number of tiers bought and the index of
    /// the next cost. For example, with price {50,120}, buy 0 shows 50, buy 1 shows 120, and buy 2
    /// (equal to Length) selects the sold-out layout in the *Unlock methods. btn is the shop button
    /// whose children those methods toggle.
    /// </summary>
    [System.Serializable]
    public struct Price
    {
        public string Name;
        public Button btn;
        public int[] price;
        public int buy;

    }

    /// <summary>
    /// Of these fields, this class reads only leveltounlock and price.
    /// </summary>
    [System.Serializable]
    public struct Crop
    {
        public EveryItem Name;
        public GameObject[] crop;
        public int quantity;
        public Sprite seed;
        public Texture Ripe;
        public Texture unRipe;
        public Texture pick;
        public float TimeToGrow;
        public int leveltounlock;
        public Price price;
        public float scale;
    }

    /// <summary>
    /// Of these fields, this class reads only leveltounlock and price.
    /// </summary>
    [System.Serializable]
    public struct Vegetables
    {
        public string Name;
        public EveryItem item;
        public GameObject[] vegetable;
        public Sprite seed;
        public Texture Ripe;
        public Texture unRipe;
        public Texture pick;
        public float TimeToGrow;
        public int Quantity;
        public int leveltounlock;
        public Price price;
        public float scale;
        public Vector3 LocalAngle;
    }

    /// <summary>
    /// Of these fields, this class reads leveltounlock, price and BtnSprites.
    /// </summary>
    [System.Serializable]
    public struct Animal
    {
        public string Name;
        public EveryItem item;
        public GameObject animal;
        public float timetogive;
        public Sprite seed;
        public EveryItem _seed;
        public int seedquantity;
        public Sprite Icon;
        public int quantity;
        public int leveltounlock;
        public Price price;
        /// <summary>
        /// One sprite per purchase count; AnimalsUnlock puts BtnSprites[buy] on the button's child
        /// 0 Image while buy is below this array's length.
        /// </summary>
        public Sprite[] BtnSprites;

    }

    /// <summary>
    /// Decorations are tracked by the bought flag rather than by a persisted buy count.
    /// </summary>
    [System.Serializable]
    public struct Docrations
    {
        public GameObject DecorationItems;
        public int leveltounlock;
        public Price price;

        /// <summary>
        /// Persisted under "Decoration"+index+"bought"; it decides which branch DecorationsUnlock
        /// takes and whether Start activates DecorationItems.
        /// </summary>
        public bool bought;
    }

    void Awake()
    {
        // Replaces the inspector array with the active objects tagged "MachineGrid" at load time.
        machineGrid = GameObject.FindGameObjectsWithTag("MachineGrid");
    }

    // Start is called before the first frame update
    public void Start()
    {

        // The "Shop" key lives directly in PlayerPrefs and marks whether defaults have been
        // written. When it is absent, every per-item count and flag is reset; when it is present,
        // they are restored.
        if (!PlayerPrefs.HasKey("Shop"))
        {
            PlayerPrefs.SetInt("Shop",1);
        
            for (int x = 0; x < fruits.Length; x++)
            {
                // A count of 0 means nothing is bought yet, so the *Unlock methods will show the
                // first tier price once the level allows it.
                file.Save("Fruits" + x + "Price",0);
                // Writes the bare unlock level into the text under child 2 then child 1. For items
                // still above the player's level, FruitsUnlock later overwrites it with "Level N".
                fruits[x].price.btn.transform.GetChild(2).GetChild(1).GetComponent<Text>().text =  fruits[x].leveltounlock.ToString();
            }

            for (int x = 0; x < machines.Length; x++)
            {
                file.Save("Machines" + x + "Price", 0);
                machines[x].price.btn.transform.GetChild(2).GetChild(1).GetComponent<Text>().text = machines[x].leveltounlock.ToString();
            }

            for (int x = 0; x < crops.Length; x++)
            {
                file.Save("Crops" + x + "Price",0);
                crops[x].price.btn.transform.GetChild(2).GetChild(1).GetComponent<Text>().text = crops[x].leveltounlock.ToString();
            }

            for (int x = 0; x < vegetables.Length; x++)
            {
                file.Save("Vegetables" + x + "Price", 0);
                vegetables[x].price.btn.transform.GetChild(2).GetChild(1).GetComponent<Text>().text = vegetables[x].leveltounlock.ToString();
            }

            for (int x = 0; x < Decoration.Length; x++)
            {
                // Decorations store a bool instead of a tier count, and the in-memory flag is
                // cleared to match.
                file.SaveBool("Decoration" + x + "bought",false);
                Decoration[x].price.btn.transform.GetChild(2).GetChild(1).GetComponent<Text>().text = Decoration[x].leveltounlock.ToString();
                Decoration[x].bought = false; 
            }

            for (int x = 0; x < animal.Length; x++)
            {
                file.Save("Animals" + x + "Price",0);
                animal[x].price.btn.transform.GetChild(2).GetChild(1).GetComponent<Text>().text = animal[x].leveltounlock.ToString();
            }

            // All badges, including the summary at index 0, start hidden and saved as false.
            for (int x = 0; x < Notification.Length; x++)
            {
                file.SaveBool("Notification" + x,false);
                Notification[x].SetActive(false);
            }




        }
        else
        {
            for (int x = 0; x < fruits.Length; x++)
            {

                // Restored counts drive both the next price shown and which button children the
                // unlock methods display.
                fruits[x].price.buy = file.Load("Fruits" + x + "Price");

            }

            for (int x = 0; x < machines.Length; x++)
            {

                machines[x].price.buy = file.Load("Machines" + x + "Price");

                 // Replays machine purchases in the scene: a count of 1 activates machine[0], and
                 // a count of 2 activates machine[0] and machine[1]. Other counts activate nothing
                 // here.
                 if(machines[x].price.buy == 1)
                    {
                        machines[x].machine[0].SetActive(true);
                    }
                 else
                     if(machines[x].price.buy == 2)
                    {
                        machines[x].machine[0].SetActive(true);
                        machines[x].machine[1].SetActive(true);
                    }

            }


            for (int x = 0; x < crops.Length; x++)
            {

                crops[x].price.buy = file.Load("Crops" + x + "Price");

            }

            for (int x = 0; x < vegetables.Length; x++)
            {

                vegetables[x].price.buy = file.Load("Vegetables" + x + "Price");

            }

            for (int x = 0; x < Decoration.Length; x++)
            {

                Decoration[x].bought = file.LoadBool("Decoration" + x + "bought");

                // An unbought decoration gets its level text, while a bought one has its scene
                // object switched on again.
                if(Decoration[x].bought == false)
                {
                    Decoration[x].price.btn.transform.GetChild(2).GetChild(1).GetComponent<Text>().text = Decoration[x].leveltounlock.ToString();
                }
                else
                {
                    Decoration[x].DecorationItems.SetActive(true);
                }
                
            }

            for (int x = 0; x < animal.Length; x++)
            {

                animal[x].price.buy = file.Load("Animals" + x + "Price");

            }

            for (int x = 0; x < Notification.Length; x++)
            {
                // Badge visibility is restored exactly as saved; CheckNotification below then
                // recomputes the summary badge.
                Notification[x].SetActive(file.LoadBool("Notification" + x));
            }


        }


        // Tweens the panel to scale 1 over 0.25 s and, on completion, opens tab 0. That call plays
        // the click sound and clears Notification[1].
        transform.DOScale(1f, 0.25f).OnComplete(() => TabBTN(0));

        // Invoke looks the method up by its string name, so renaming NewUnlocks breaks this call
        // without a compile error. The 0.25 s delay matches the opening tween.
        Invoke("NewUnlocks",0.25f);

        // Runs before the delayed NewUnlocks, so the summary reflects saved badges. NewUnlocks
        // itself does not recompute Notification[0].
        CheckNotification();
        
    }

    /// <summary>
    /// Tab n clears badge n+1 and persists that, then recomputes the summary. For example, btn 2
    /// clears Notification[3], the badge CropsUnlock raises.
    /// </summary>
    public void TabBTN(int btn)
    {
        TabBtn = btn;
        Notification[btn+1].SetActive(false);

        file.SaveBool("Notification" + (btn + 1), false);

        CheckNotification();

        gm.audio.PlayOneShot(gm.click);

        // Hides every page and shrinks every tab button back to scale 1 before the chosen page is
        // shown. This keeps exactly one page visible and one button enlarged.
        for (int i = 0; i < Content.transform.childCount; i++)
        {
            Content.transform.GetChild(i).gameObject.SetActive(false);
            tabButtons[i].transform.DOScale(1f, 0.25f);
        }

        Content.transform.GetChild(btn).gameObject.SetActive(true);
        // The selected tab button grows to 1.5 over 0.5 s, twice the reset tween's duration.
        tabButtons[btn].transform.DOScale(1.5f, 0.5f);

    }


    /// <summary>
    /// Checks the level first, then the coin cost at price[buy]; both comparisons pass on equality.
    /// On success no coins are spent here. Instead the shop enters placement mode: Cancel is shown,
    /// the SetPosition camera component, the close button and the Shop component are disabled,
    /// BuyItems is enabled, and the physics raycaster is switched off.
    /// </summary>
    public void fruitsBtn(int btn)
    {
        gm.audio.PlayOneShot(gm.click);

        if(fruits[btn].leveltounlock <= player._player.currentlevel)
        {
            // The cost is the next tier's price. For example, with buy 1 and price {40,90}, 90
            // coins are needed.
            if (fruits[btn].price.price[fruits[btn].price.buy] <= store._store.coins)
            {
                Cancel.SetActive(true);
                gm.ShowMessage("Place it on the Fruit's Field",Color.blue);
                pressedbtn = btn;
                camera.enabled = false;
                GameManager.instance.closebtn.enabled = false;
                // Hands control to the camera's fruit placement, with pressedbtn already set to
                // identify the item.
                camera.BuyFruits();
                camera.GetComponent<BuyItems>().enabled = true;
                camera.GetComponent<UnityEngine.EventSystems.PhysicsRaycaster>().enabled = false;
                GameManager.instance.Shop.enabled = false;
            }
            else
            {
                gm.ShowMessage("Dont have enough coins", Color.red);
            }

        }
        else
        {
            gm.ShowMessage("Required level: "+fruits[btn].leveltounlock,Color.red);
        }
        
    }

    /// <summary>
    /// Unlike the placement handlers, this one completes the purchase immediately and plays no
    /// click sound. The cost, the activated object and the camera focus all use the pre-increment
    /// buy. For example, with buy 0 and price {100,250}, it activates machine[0], spends 100,
    /// stores 1, and MachineUnlock then shows 250 on the button.
    /// </summary>
    public void machineBtn(int btn)
    {
       
        if (machines[btn].leveltounlock <= player._player.currentlevel)
        {
            if (machines[btn].price.price[machines[btn].price.buy] <= store._store.coins)
            {
                machines[btn].machine[machines[btn].price.buy].SetActive(true);
                camera.FocusOnObject(machines[btn].machine[machines[btn].price.buy].transform, 15);
                // Coins are removed by passing the negated tier cost to addMoney.
                gm.store.addMoney(-machines[btn].price.price[machines[btn].price.buy]);
                machines[btn].price.buy++;
                // This saved count is what Start replays to re-activate machines on the next load.
                file.Save("Machines" + btn + "Price",machines[btn].price.buy);
                gm.ShowMessage(machines[btn].Name + " is bought", Color.green);
                pressedbtn = btn;

                camera.enabled = false;
                GameManager.instance.closebtn.enabled = false;
                gm.DefaultTouch();
                // Redraws every machine button so the bought item shows its next tier price or the
                // sold-out layout.
                MachineUnlock();
                gm.audio.PlayOneShot(gm.itemplaced);
            }
            else
            {
                gm.ShowMessage("Dont have enough coins", Color.red);
            }

        }
        else
        {
            gm.ShowMessage("Required level: " + machines[btn].leveltounlock, Color.red);
        }
    }

    /// <summary>
    /// Follows the same level and coin checks and placement hand-off as fruitsBtn, but also hides
    /// the object canvas over 0.25 s and starts crop placement.
    /// </summary>
    public void cropsBtn(int btn)
    {
        gm.audio.PlayOneShot(gm.click);

        if (crops[btn].leveltounlock <= player._player.currentlevel)
        {
            if (crops[btn].price.price[crops[btn].price.buy] <= store._store.coins)
            {
                gm.HideObjectCanvas(0.25f);
                Cancel.SetActive(true);
                gm.ShowMessage("Place it on the Crop's Field", Color.blue);
                pressedbtn = btn;
                camera.enabled = false;
                GameManager.instance.closebtn.enabled = false;
                camera.BuyCrops();
                camera.GetComponent<BuyItems>().enabled = true;
                camera.GetComponent<UnityEngine.EventSystems.PhysicsRaycaster>().enabled = false;
                GameManager.instance.Shop.enabled = false;
            }
            else
            {
                gm.ShowMessage("Dont have enough coins", Color.red);
            }

        }
        else
        {
            gm.ShowMessage("Required level: " + crops[btn].leveltounlock, Color.red);
        }
    }
    /// <summary>
    /// Follows the same flow as cropsBtn, handing off to the camera's vegetable placement.
    /// </summary>
    public void vegetablesBtn(int btn)
    {
        gm.audio.PlayOneShot(gm.click);

        if (vegetables[btn].leveltounlock <= player._player.currentlevel)
        {
            if (vegetables[btn].price.price[vegetables[btn].price.buy] <= store._store.coins)
            {
                gm.HideObjectCanvas(0.25f);
                Cancel.SetActive(true);
                gm.ShowMessage("Place it on the Vegetable's Field", Color.blue);
                pressedbtn = btn;
                camera.enabled = false;
                GameManager.instance.closebtn.enabled = false;
                camera.BuyVegetables();
                camera.GetComponent<BuyItems>().enabled = true;
                camera.GetComponent<UnityEngine.EventSystems.PhysicsRaycaster>().enabled = false;
                GameManager.instance.Shop.enabled = false;
            }
            else
            {
                gm.ShowMessage("Dont have enough coins", Color.red);
            }

        }
        else
        {
            gm.ShowMessage("Required level: " + vegetables[btn].leveltounlock, Color.red);
        }
    }
    /// <summary>
    /// Buys a decoration on the spot: it activates its scene object, spends price[buy], disables
    /// the button and hides its child 3. The bought flag is set in memory and saved, and
    /// DecorationsUnlock is then called to show the sold-out layout.
    /// </summary>
    public void decorationsBtn(int btn)
    {
        gm.audio.PlayOneShot(gm.click);

        if (Decoration[btn].leveltounlock <= player._player.currentlevel)
        {
            if (Decoration[btn].price.price[Decoration[btn].price.buy] <= store._store.coins)
            {
                gm.HideObjectCanvas(0.25f);
                
                gm.ShowMessage(Decoration[btn].DecorationItems.name + " is Bought", Color.green);
                Decoration[btn].DecorationItems.SetActive(true);
                gm.store.addMoney(-Decoration[btn].price.price[Decoration[btn].price.buy]);
                // Advancing buy after reading the cost keeps price[buy] pointing at the next
                // entry.
                Decoration[btn].price.buy++;
                Decoration[btn].price.btn.enabled = false;
                Decoration[btn].price.btn.transform.GetChild(3).gameObject.SetActive(false);
                file.SaveBool("Decoration" + btn + "bought",true);
                Decoration[btn].bought = true;

                GameManager.instance.Shop.enabled = false;

                // Clears the decorations badge and its saved flag after a purchase.
                Notification[5].SetActive(false);
                file.SaveBool("Notification" + 5, false);

                gm.DefaultTouch();
                DecorationsUnlock();

            }
            else
            {
                gm.ShowMessage("Dont have enough coins", Color.red);
            }
        }
        else
        {
            gm.ShowMessage("Required level: " + Decoration[btn].leveltounlock, Color.red);
        }
    }

    /// <summary>
    /// Differs from the other placement handlers: it disables the TouchCamera component rather than
    /// the SetPosition one, and it does not show Cancel or enable BuyItems before starting animal
    /// placement.
    /// </summary>
    public void animalsBtn(int btn)
    {
        gm.audio.PlayOneShot(gm.click);

        if (animal[btn].leveltounlock <= player._player.currentlevel)
        {
            if (animal[btn].price.price[animal[btn].price.buy] <= store._store.coins)
            {
                gm.HideObjectCanvas(0.25f);
                pressedbtn = btn;
                camera.GetComponent<TouchCamera>().enabled = false;
                GameManager.instance.closebtn.enabled = false;
                camera.BuyAnimals();
                GameManager.instance.Shop.enabled = false;
            }
            else
            {
                gm.ShowMessage("Dont have enough coins", Color.red);
            }
        }
        else
        {
            gm.ShowMessage("Required level: " + animal[btn].leveltounlock, Color.red);
        }
    }

    /// <summary>
    /// Shows the summary badge first, then hides it and saves false only when no badge from index 1
    /// upward is active in the hierarchy. A badge whose parent is inactive therefore counts as off.
    /// When the summary stays on, its saved flag is not updated here.
    /// </summary>
    public void CheckNotification()
    {
        bool check = false;

        Notification[0].SetActive(true);

        for (int x = 1; x < Notification.Length; x++)
        {
            
            if (Notification[x].activeInHierarchy)
            {
                check = true;
                break;
            }
        }

        if(!check)
        {
            Notification[0].SetActive(false);
            file.SaveBool("Notification" + 0,false);
        }

    }


    /// <summary>
    /// Refreshes every category's buttons and badges. Start calls it after its delay, and
    /// MachineUnlock and DecorationsUnlock are also called individually after purchases.
    /// </summary>
    public void NewUnlocks()
    {
        FruitsUnlock();
        MachineUnlock();
        CropsUnlock();
        VegetablesUnlock();
        AnimalsUnlock();
        DecorationsUnlock();
    }

    /// <summary>
    /// Picks one layout per fruit button from level and buy. Child 1 holds the price text, child 2
    /// is the level lock panel, child 3 marks an item that is unlocked but never bought, and child
    /// 4 marks an item whose tiers are all bought. For example, with price {40,90} and the level
    /// met: buy 0 takes the first branch, buy 1 shows 90, and buy 2 shows child 4.
    /// </summary>
    public void FruitsUnlock()
    {

        for (int i = 0; i < fruits.Length; i++)
        {

            // This branch raises and saves badge 1 on every call while any unlocked fruit still
            // has buy 0, even if TabBTN cleared it earlier.
            if (fruits[i].leveltounlock <= player._player.currentlevel && fruits[i].price.buy < 1)
            {

                fruits[i].price.btn.GetComponent<Button>().enabled = true;
                fruits[i].price.btn.transform.GetChild(4).gameObject.SetActive(false);
                fruits[i].price.btn.transform.GetChild(3).gameObject.SetActive(true);
                fruits[i].price.btn.transform.GetChild(2).gameObject.SetActive(false);
                Notification[1].SetActive(true);
                file.SaveBool("Notification" + 1,true);
                fruits[i].price.btn.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = fruits[i].price.price[fruits[i].price.buy].ToString();
                Notification[1].SetActive(true);
            }
            else
            {
                // While the level is not yet reached, the button is disabled, only the lock panel
                // is shown, and its text becomes "Level N" regardless of buy.
                if (fruits[i].leveltounlock > player._player.currentlevel)
                {

                    fruits[i].price.btn.GetComponent<Button>().enabled = false;
                    fruits[i].price.btn.transform.GetChild(3).gameObject.SetActive(false);
                    fruits[i].price.btn.transform.GetChild(4).gameObject.SetActive(false);
                    fruits[i].price.btn.transform.GetChild(2).gameObject.SetActive(true);
                    fruits[i].price.btn.transform.GetChild(2).GetChild(1).GetComponent<Text>().text = "Level " + fruits[i].leveltounlock;
                }
                else if (fruits[i].price.buy > 0 && fruits[i].price.buy < fruits[i].price.price.Length)
                {

                    // This is a partially bought item with tiers remaining: it is clickable and
                    // shows the next tier's price without the child 3 marker.
                    fruits[i].price.btn.GetComponent<Button>().enabled = true;
                    fruits[i].price.btn.transform.GetChild(2).gameObject.SetActive(false);
                    fruits[i].price.btn.transform.GetChild(3).gameObject.SetActive(false);
                    fruits[i].price.btn.transform.GetChild(4).gameObject.SetActive(false);
                    fruits[i].price.btn.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = fruits[i].price.price[fruits[i].price.buy].ToString();
                }
                else if (fruits[i].price.buy >= fruits[i].price.price.Length)
                {
                    // Once buy reaches the number of tiers, the price text is hidden, child 4
                    // alone is shown and clicks are disabled.
                    fruits[i].price.btn.GetComponent<Button>().enabled = false;
                    fruits[i].price.btn.transform.GetChild(1).gameObject.SetActive(false);
                    fruits[i].price.btn.transform.GetChild(2).gameObject.SetActive(false);
                    fruits[i].price.btn.transform.GetChild(3).gameObject.SetActive(false);
                    fruits[i].price.btn.transform.GetChild(4).gameObject.SetActive(true);

                }
            }
        }

    }

    /// <summary>
    /// Uses the same layout rules as FruitsUnlock for crop buttons, raising badge 3 for unlocked
    /// crops with buy 0.
    /// </summary>
    public void CropsUnlock()
    {

        for (int i = 0; i < crops.Length; i++)
        {

            if (crops[i].leveltounlock <= player._player.currentlevel && crops[i].price.buy < 1)
            {

                crops[i].price.btn.GetComponent<Button>().enabled = true;
                crops[i].price.btn.transform.GetChild(4).gameObject.SetActive(false);
                crops[i].price.btn.transform.GetChild(3).gameObject.SetActive(true);
                crops[i].price.btn.transform.GetChild(2).gameObject.SetActive(false);
                Notification[3].SetActive(true);
                file.SaveBool("Notification" + 3, true);
                crops[i].price.btn.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = crops[i].price.price[crops[i].price.buy].ToString();

                Notification[3].SetActive(true);
            }
            else
            {
                if (crops[i].leveltounlock > player._player.currentlevel)
                {

                    crops[i].price.btn.GetComponent<Button>().enabled = false;
                    crops[i].price.btn.transform.GetChild(3).gameObject.SetActive(false);
                    crops[i].price.btn.transform.GetChild(4).gameObject.SetActive(false);
                    crops[i].price.btn.transform.GetChild(2).gameObject.SetActive(true);
                    crops[i].price.btn.transform.GetChild(2).GetChild(1).GetComponent<Text>().text = "Level " + crops[i].leveltounlock;
                }
                else if (crops[i].price.buy > 0 && crops[i].price.buy < crops[i].price.price.Length)
                {

                    crops[i].price.btn.GetComponent<Button>().enabled = true;
                    crops[i].price.btn.transform.GetChild(2).gameObject.SetActive(false);
                    crops[i].price.btn.transform.GetChild(3).gameObject.SetActive(false);
                    crops[i].price.btn.transform.GetChild(4).gameObject.SetActive(false);
                    crops[i].price.btn.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = crops[i].price.price[crops[i].price.buy].ToString();
                }
                else if (crops[i].price.buy >= crops[i].price.price.Length)
                {
                    crops[i].price.btn.GetComponent<Button>().enabled = false;
                    crops[i].price.btn.transform.GetChild(1).gameObject.SetActive(false);
                    crops[i].price.btn.transform.GetChild(2).gameObject.SetActive(false);
                    crops[i].price.btn.transform.GetChild(3).gameObject.SetActive(false);
                    crops[i].price.btn.transform.GetChild(4).gameObject.SetActive(true);

                }
            }
        }

    }

    /// <summary>
    /// Uses the same layout rules as FruitsUnlock for machine buttons, raising badge 2. machineBtn
    /// calls this after each purchase so the next tier price or the sold-out state appears.
    /// </summary>
    public void MachineUnlock()
    {

        for (int i = 0; i < machines.Length; i++)
        {

            if (machines[i].leveltounlock <= player._player.currentlevel && machines[i].price.buy < 1)
            {

                machines[i].price.btn.GetComponent<Button>().enabled = true;
                machines[i].price.btn.transform.GetChild(4).gameObject.SetActive(false);
                machines[i].price.btn.transform.GetChild(3).gameObject.SetActive(true);
                machines[i].price.btn.transform.GetChild(2).gameObject.SetActive(false);
                Notification[2].SetActive(true);
                file.SaveBool("Notification" + 2, true);
                machines[i].price.btn.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = machines[i].price.price[machines[i].price.buy].ToString();

                Notification[2].SetActive(true);
            }
            else
            {
                if (machines[i].leveltounlock > player._player.currentlevel)
                {

                    machines[i].price.btn.GetComponent<Button>().enabled = false;
                    machines[i].price.btn.transform.GetChild(3).gameObject.SetActive(false);
                    machines[i].price.btn.transform.GetChild(4).gameObject.SetActive(false);
                    machines[i].price.btn.transform.GetChild(2).gameObject.SetActive(true);
                    machines[i].price.btn.transform.GetChild(2).GetChild(1).GetComponent<Text>().text = "Level " + machines[i].leveltounlock;
                }
                else if (machines[i].price.buy > 0 && machines[i].price.buy < machines[i].price.price.Length)
                {

                    machines[i].price.btn.GetComponent<Button>().enabled = true;
                    machines[i].price.btn.transform.GetChild(2).gameObject.SetActive(false);
                    machines[i].price.btn.transform.GetChild(3).gameObject.SetActive(false);
                    machines[i].price.btn.transform.GetChild(4).gameObject.SetActive(false);
                    machines[i].price.btn.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = machines[i].price.price[machines[i].price.buy].ToString();
                }
                else if (machines[i].price.buy >= machines[i].price.price.Length)
                {
                    machines[i].price.btn.GetComponent<Button>().enabled = false;
                    machines[i].price.btn.transform.GetChild(1).gameObject.SetActive(false);
                    machines[i].price.btn.transform.GetChild(2).gameObject.SetActive(false);
                    machines[i].price.btn.transform.GetChild(3).gameObject.SetActive(false);
                    machines[i].price.btn.transform.GetChild(4).gameObject.SetActive(true);

                }
            }
        }

    }

    /// <summary>
    /// Uses the same layout rules as FruitsUnlock for vegetable buttons, raising badge 4.
    /// </summary>
    public void VegetablesUnlock()
    {

        for (int i = 0; i < vegetables.Length; i++)
        {

            if (vegetables[i].leveltounlock <= player._player.currentlevel && vegetables[i].price.buy < 1)
            {

                vegetables[i].price.btn.GetComponent<Button>().enabled = true;
                vegetables[i].price.btn.transform.GetChild(4).gameObject.SetActive(false);
                vegetables[i].price.btn.transform.GetChild(3).gameObject.SetActive(true);
                vegetables[i].price.btn.transform.GetChild(2).gameObject.SetActive(false);
                Notification[4].SetActive(true);
                file.SaveBool("Notification" + 4, true);
                vegetables[i].price.btn.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = vegetables[i].price.price[vegetables[i].price.buy].ToString();

                Notification[4].SetActive(true);
            }
            else
            {
                if (vegetables[i].leveltounlock > player._player.currentlevel)
                {

                    vegetables[i].price.btn.GetComponent<Button>().enabled = false;
                    vegetables[i].price.btn.transform.GetChild(3).gameObject.SetActive(false);
                    vegetables[i].price.btn.transform.GetChild(4).gameObject.SetActive(false);
                    vegetables[i].price.btn.transform.GetChild(2).gameObject.SetActive(true);
                    vegetables[i].price.btn.transform.GetChild(2).GetChild(1).GetComponent<Text>().text = "Level " + vegetables[i].leveltounlock;
                }
                else if (vegetables[i].price.buy > 0 && vegetables[i].price.buy < vegetables[i].price.price.Length)
                {

                    vegetables[i].price.btn.GetComponent<Button>().enabled = true;
                    vegetables[i].price.btn.transform.GetChild(2).gameObject.SetActive(false);
                    vegetables[i].price.btn.transform.GetChild(3).gameObject.SetActive(false);
                    vegetables[i].price.btn.transform.GetChild(4).gameObject.SetActive(false);
                    vegetables[i].price.btn.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = vegetables[i].price.price[vegetables[i].price.buy].ToString();
                }
                else if (vegetables[i].price.buy >= vegetables[i].price.price.Length)
                {
                    vegetables[i].price.btn.GetComponent<Button>().enabled = false;
                    vegetables[i].price.btn.transform.GetChild(1).gameObject.SetActive(false);
                    vegetables[i].price.btn.transform.GetChild(2).gameObject.SetActive(false);
                    vegetables[i].price.btn.transform.GetChild(3).gameObject.SetActive(false);
                    vegetables[i].price.btn.transform.GetChild(4).gameObject.SetActive(true);

                }
            }
        }

    }

    /// <summary>
    /// Decorations have one tier, so the branch depends on the bought flag rather than buy, and no
    /// price text is written here. Unlocked and unbought items raise badge 5, locked and unbought
    /// ones show "Level N", and bought ones show child 4.
    /// </summary>
    public void DecorationsUnlock()
    {

        for (int i = 0; i < Decoration.Length; i++)
        {

            // Runs on each call for every unlocked, unbought decoration, so badge 5 returns after
            // TabBTN or decorationsBtn clear it while such items remain.
            if (Decoration[i].leveltounlock <= player._player.currentlevel && Decoration[i].bought == false)
            {

                Decoration[i].price.btn.GetComponent<Button>().enabled = true;
                Decoration[i].price.btn.transform.GetChild(4).gameObject.SetActive(false);
                Decoration[i].price.btn.transform.GetChild(3).gameObject.SetActive(true);
                Decoration[i].price.btn.transform.GetChild(2).gameObject.SetActive(false);
                Notification[5].SetActive(true);
                file.SaveBool("Notification" + 5, true);

                Notification[5].SetActive(true);
            }
            else if(Decoration[i].leveltounlock > player._player.currentlevel && Decoration[i].bought == false)
                {

                    Decoration[i].price.btn.GetComponent<Button>().enabled = false;
                    Decoration[i].price.btn.transform.GetChild(3).gameObject.SetActive(false);
                    Decoration[i].price.btn.transform.GetChild(4).gameObject.SetActive(false);
                    Decoration[i].price.btn.transform.GetChild(2).gameObject.SetActive(true);
                    Decoration[i].price.btn.transform.GetChild(2).GetChild(1).GetComponent<Text>().text = "Level " + Decoration[i].leveltounlock;
                }
            else if(Decoration[i].bought == true)
            {
                Decoration[i].price.btn.GetComponent<Button>().enabled = false;
                Decoration[i].price.btn.transform.GetChild(1).gameObject.SetActive(false);
                Decoration[i].price.btn.transform.GetChild(2).gameObject.SetActive(false);
                Decoration[i].price.btn.transform.GetChild(3).gameObject.SetActive(false);
                Decoration[i].price.btn.transform.GetChild(4).gameObject.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Uses the same layout rules as FruitsUnlock for animal buttons, raising badge 6, after first
    /// swapping the icon to match the purchase count.
    /// </summary>
    public void AnimalsUnlock()
    {

        for (int i = 0; i < animal.Length; i++)
        {

            // When buy is at or beyond BtnSprites.Length, the Image keeps whatever sprite it
            // already has.
            if (animal[i].price.buy < animal[i].BtnSprites.Length)
            {
                animal[i].price.btn.transform.GetChild(0).GetComponent<Image>().sprite = animal[i].BtnSprites[animal[i].price.buy];
            }

                if (animal[i].leveltounlock <= player._player.currentlevel && animal[i].price.buy < 1)
            {

                animal[i].price.btn.GetComponent<Button>().enabled = true;
                animal[i].price.btn.transform.GetChild(4).gameObject.SetActive(false);
                animal[i].price.btn.transform.GetChild(3).gameObject.SetActive(true);
                animal[i].price.btn.transform.GetChild(2).gameObject.SetActive(false);
                Notification[6].SetActive(true);
                file.SaveBool("Notification" + 6, true);
                animal[i].price.btn.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = animal[i].price.price[animal[i].price.buy].ToString();

                Notification[6].SetActive(true);
            }
            else
            {
                // A locked animal still gets its BtnSprites icon from the step above, because that
                // step runs before any level check.
                if (animal[i].leveltounlock > player._player.currentlevel)
                {

                    animal[i].price.btn.GetComponent<Button>().enabled = false;
                    animal[i].price.btn.transform.GetChild(3).gameObject.SetActive(false);
                    animal[i].price.btn.transform.GetChild(4).gameObject.SetActive(false);
                    animal[i].price.btn.transform.GetChild(2).gameObject.SetActive(true);
                    animal[i].price.btn.transform.GetChild(2).GetChild(1).GetComponent<Text>().text = "Level " + animal[i].leveltounlock;
                }
                else if (animal[i].price.buy > 0 && animal[i].price.buy < animal[i].price.price.Length)
                {

                    animal[i].price.btn.GetComponent<Button>().enabled = true;
                    animal[i].price.btn.transform.GetChild(2).gameObject.SetActive(false);
                    animal[i].price.btn.transform.GetChild(3).gameObject.SetActive(false);
                    animal[i].price.btn.transform.GetChild(4).gameObject.SetActive(false);
                    animal[i].price.btn.transform.GetChild(1).GetChild(2).GetComponent<Text>().text = animal[i].price.price[animal[i].price.buy].ToString();

                }
                else if (animal[i].price.buy >= animal[i].price.price.Length)
                {
                    animal[i].price.btn.GetComponent<Button>().enabled = false;
                    animal[i].price.btn.transform.GetChild(1).gameObject.SetActive(false);
                    animal[i].price.btn.transform.GetChild(2).gameObject.SetActive(false);
                    animal[i].price.btn.transform.GetChild(3).gameObject.SetActive(false);
                    animal[i].price.btn.transform.GetChild(4).gameObject.SetActive(true);
                }
            }
        }

    }

}
