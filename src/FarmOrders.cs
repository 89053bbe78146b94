/*
 * Runs a board of farm orders in which each visible slot asks for a quantity of one store item in
 * return for stars and coins, with more slots unlocking as the player's level rises. Start either
 * restores slot orders, priorities and discard timers from the save file or writes fresh defaults.
 * It then calls placingOrders, which fills empty unlocked slots through changeOrder, and
 * changeOrder picks each new order with PriorityBasedOrder. checkOrders colours each slot's stock
 * count and enables its button when the store holds enough. OrderComplete spends the items, flies
 * pooled star and coin icons through Particles and swaps in a new order, while deletebtn discards
 * an order behind a 300 s countdown that Update runs and TimerExpire ends. orders holds the master
 * entries and SlotOrders holds struct copies per slot, so placed has to be kept in step on both.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class FarmOrders : MonoBehaviour , IPointerClickHandler
{
    /// <summary>
    /// Taken from GameManager in Awake; OrderComplete fetches it again if it is missing.
    /// </summary>
    private Store store;

    public GameManager gm;

    public GameObject[] Slots;

    public GameObject[] Deletebtn;

    public GameObject camera;

    public GameObject view;

    public Sprite active;

    public Sprite deactive;

    public Sprite timeback;

    public Sprite offertext;

    public Sprite selltext;

    public Sprite time;

    public Sprite CoinSprite;

    public Sprite StarSprite;

    public Storeitems file;

    public GameObject Board;

    public GameObject Star;

    public GameObject Coin;

    public GameObject Destination;

    public GameObject DStar;

    public GameObject DCoin;

    public Transform[] stars;

    public Transform[] coins;

    public HorizontalScrollSnap snaping;

    /// <summary>
    /// Set in Awake to the latest instance that woke.
    /// </summary>
    public static FarmOrders instance;

    /// <summary>
    /// Scale captured at Start; OnPointerClick returns to it after the shake.
    /// </summary>
    private Vector3 scale;

    /// <summary>
    /// One countdown per slot, indexed like Slots.
    /// </summary>
    public timer[] timertext;

    /// <summary>
    /// Master order list; the index into it is what is saved for each slot.
    /// </summary>
    public Orders[] orders;

    /// <summary>
    /// Orders whose unlock level the player has reached, rebuilt by checkUnlocked and
    /// PriorityBasedOrder; its count sets how many slots are shown.
    /// </summary>
    private List<Orders> UnLockeditems = new List<Orders>();

    public GameObject[] TickMarks;

    public Texture tick;

    public Texture untick;

    public Player player;

    /// <summary>
    /// True for one second after each changeOrder call, cleared by the changingOrder coroutine.
    /// </summary>
    public bool changingorder;

    /// <summary>
    /// Struct copies of the orders currently in slots. An entry that was never filled has a null
    /// name, which checkOrders and changeOrder test.
    /// </summary>
    private Orders[] SlotOrders = new Orders[8];

    /// <summary>
    /// Working values shared by Start, checkOrders, OrderComplete and changeOrder; each method sets
    /// them before reading them.
    /// </summary>
    private int order;

    private int orderNo;

    private int storequan;

    private int orderquan;

    private int orderplaced;

    private Vector3 one = Vector3.one;

    private Vector3 zero = Vector3.zero;

    public GameObject Starwithvalue;

    /// <summary>
    /// Next index into the stars pool, advanced by Particles through its ref argument; coinscount
    /// does the same for coins.
    /// </summary>
    private int starscount;

    private int coinscount;

    [Serializable]
    public struct Orders
    {
        /// <summary>
        /// Compared by value to match a slot copy back to its entry in orders; null marks an empty
        /// slot.
        /// </summary>
        public string name;

        /// <summary>
        /// Item type passed to the store to look up and consume stock.
        /// </summary>
        public EveryItem Name;

        public Sprite sprite;

        /// <summary>
        /// Alternative requirement sets for the same order; order_no picks one of them.
        /// </summary>
        public Requiments[] requiments;

        /// <summary>
        /// Index into requiments, drawn at random in changeOrder and saved for each slot.
        /// </summary>
        public int order_no;

        /// <summary>
        /// True while the order sits in a slot; PriorityBasedOrder skips placed orders.
        /// </summary>
        public bool placed;

        public int leveltounlock;

        /// <summary>
        /// Rises by one on each PriorityBasedOrder call while the order is unlocked and unplaced,
        /// so the order left out longest is chosen first.
        /// </summary>
        public int priority;
    }

    [Serializable]
    public struct Requiments
    {
        public int quatites;

        public int coins;

        public int stars;
    }

    [Serializable]
    public struct timer
    {
        /// <summary>
        /// Seconds left on the discard countdown. It can go below zero after a long absence, and
        /// Update then expires the slot.
        /// </summary>
        public float time;

        public GameObject timertext;

        /// <summary>
        /// True while the countdown runs, mirrored in the save under "btn" plus the slot index.
        /// </summary>
        public bool start;

        public TimeSpan datetime;
    }

    private void Awake()
    {
        // The lookup is by object name, so a GameObject named "GameManager" with that component
        // must exist when Awake runs.
        this.gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        this.store = this.gm.store;
        FarmOrders.instance = this;
    }

    private void Start()
    {
        this.scale = base.transform.localScale;
        if (PlayerPrefs.HasKey("FarmOrders"))
        {
            // Slot count saved by placingOrders; slots from this index on stay hidden.
            int unlocked = this.file.Load("Unlocked");
            for (int j = unlocked; j < this.Slots.Length; j++)
            {
                this.Slots[j].gameObject.SetActive(false);
            }
            for (int k = 0; k < this.orders.Length; k++)
            {
                this.orders[k].priority = this.file.Load("order " + k + " priority");
            }
            for (int i = 0; i < unlocked; i++)
            {
                // The saved count can be larger than the 8 slot copies, and only the first 8 are
                // restored.
                if (i >= this.SlotOrders.Length)
                {
                    break;
                }
                this.checkUnlocked();
                this.order = this.file.Load(i + "Order");
                // The saved requirement variant goes back into the master entry before its
                // quantities are read.
                this.orders[this.order].order_no = this.file.Load(i + "OrderNo");
                this.storequan = this.store.getQuantity(this.orders[this.order].Name);
                this.orderquan = this.orders[this.order].requiments[this.orders[this.order].order_no].quatites;
                this.Slots[i].GetComponent<Image>().sprite = this.orders[this.order].sprite;
                // A slot's child 1 holds the reward panel: its children 0 and 1 carry the star and
                // coin texts and its child 2 the stock count. The slot's own child 0 is the sell
                // or offer label.
                this.Slots[i].transform.GetChild(1).transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = this.orders[this.order].requiments[this.orders[this.order].order_no].stars.ToString();
                this.Slots[i].transform.GetChild(1).transform.GetChild(1).transform.GetChild(0).GetComponent<Text>().text = this.orders[this.order].requiments[this.orders[this.order].order_no].coins.ToString();
                this.Slots[i].transform.GetChild(0).GetComponent<Image>().sprite = this.selltext;
                this.Slots[i].transform.GetChild(0).GetComponent<Image>().SetNativeSize();
                // A short stock shows in red, e.g. 3 held for 5 needed shows 3/5, and the label
                // and button are turned off.
                if (this.storequan < this.orderquan)
                {
                    this.Slots[i].transform.GetChild(1).GetChild(2).GetComponent<Text>().text = string.Concat(new object[]
                    {
                        "<color=red>",
                        this.storequan,
                        "</color>/",
                        this.orderquan
                    });
                    this.Slots[i].transform.GetChild(0).GetComponent<Image>().enabled = false;
                    this.Slots[i].GetComponent<Button>().interactable = false;
                }
                else
                {
                    this.Slots[i].transform.GetChild(1).GetChild(2).GetComponent<Text>().text = string.Concat(new object[]
                    {
                        "<color=lime>",
                        this.storequan,
                        "</color>/",
                        this.orderquan
                    });
                    this.Slots[i].transform.GetChild(0).GetComponent<Image>().enabled = true;
                    this.Slots[i].GetComponent<Button>().interactable = true;
                }
                // Marked placed before copying, so the slot copy also carries placed = true.
                this.orders[this.order].placed = true;
                this.SlotOrders[i] = this.orders[this.order];
            }
            this.checkOrders();
            // Timers are restored only for unlocked slots that have a timer entry.
            for (int l = 0; l < unlocked && l < this.timertext.Length; l++)
            {
                this.timertext[l].start = this.file.LoadBool("btn" + l);
                if (this.timertext[l].start)
                {
                    this.Slots[l].transform.GetChild(0).GetComponent<Image>().sprite = this.offertext;
                    this.Slots[l].transform.GetChild(0).GetComponent<Image>().SetNativeSize();
                    this.Slots[l].transform.GetChild(0).GetComponent<Image>().enabled = true;
                    this.Slots[l].transform.GetChild(1).gameObject.SetActive(false);
                    this.Slots[l].transform.GetChild(2).gameObject.SetActive(true);
                    this.Slots[l].GetComponent<Image>().sprite = this.timeback;
                    // deletebtn saved the discard's start time as a string under this key.
                    DateTime d = DateTime.Parse(this.file.LoadString("btn" + l + "time"));
                    TimeSpan value = TimeSpan.FromSeconds(300.0);
                    // Once 300 s have passed since the discard, the countdown is over and the slot
                    // gets a new order straight away.
                    if (DateTime.Now.CompareTo(d.Add(value)) >= 0)
                    {
                        this.timertext[l].start = false;
                        this.file.SaveBool("btn" + l, false);
                        this.timertext[l].time = 0f;
                        this.TimerExpire(l);
                    }
                    else
                    {
                        // Remaining time from the saved start. For example, a start at 10:00:00
                        // checked at 10:02:00 gives 300 - 120 = 180 s, also across midnight.
                        this.timertext[l].time = (float)d.Add(value).Subtract(DateTime.Now).TotalSeconds;
                    }
                }
                else if (!this.SlotOrders[l].placed)
                {
                    // A slot with no running countdown and no placed order is handed a new order.
                    this.TimerExpire(l);
                }
            }
        }
        else
        {
            // First run: marks the save as created and writes default timer and priority entries
            // for Start to read next time.
            PlayerPrefs.SetInt("FarmOrders", 1);
            for (int m = 0; m < this.timertext.Length; m++)
            {
                this.file.SaveBool("btn" + m, false);
                this.file.SaveString("btn" + m + "time", string.Empty);
            }
            for (int n = 0; n < this.orders.Length; n++)
            {
                this.file.Save("order " + n + " priority", 0);
            }
            this.checkOrders();
        }
        // Runs on both paths to size the visible slot list and fill empty unlocked slots.
        this.placingOrders();
    }

    public void TimerExpire(int i)
    {
        this.timertext[i].start = false;
        this.file.SaveBool("btn" + i, false);
        // Hides the countdown text and brings back the reward panel before a new order is chosen.
        this.timertext[i].timertext.SetActive(false);
        this.Slots[i].transform.GetChild(1).gameObject.SetActive(true);
        this.Slots[i].transform.GetChild(0).GetComponent<Image>().sprite = this.selltext;
        this.Slots[i].transform.GetChild(0).GetComponent<Image>().SetNativeSize();
        // changeOrder frees the slot's old order and installs a new one; checkOrders then
        // refreshes every slot.
        this.changeOrder(i);
        this.checkOrders();
    }

    private void Update()
    {
        for (int i = 0; i < this.timertext.Length; i++)
        {
            if (this.timertext[i].start)
            {
                this.timertext[i].time -= Time.deltaTime;
                // 125 s left reads "IN 2m 5s", and 45 s reads "IN 45s".
                TimeSpan timeSpan = TimeSpan.FromSeconds(this.timertext[i].time);
                if (timeSpan.Minutes > 0)
                {
                    this.timertext[i].timertext.GetComponent<Text>().text = string.Format("IN {0:D1}m {1:D1}s", timeSpan.Minutes, timeSpan.Seconds);
                }
                else
                {
                    this.timertext[i].timertext.GetComponent<Text>().text = string.Format("IN {0:D1}s", timeSpan.Seconds);
                }
                // When the countdown reaches zero, the slot is reset and refilled.
                if (this.timertext[i].time <= 0f)
                {
                    this.TimerExpire(i);
                }
            }
        }
    }

    public void deletebtn(int btn)
    {
        this.Slots[btn].transform.GetChild(1).gameObject.SetActive(false);
        this.Slots[btn].transform.GetChild(2).gameObject.SetActive(true);
        // Swaps the slot into its waiting look: the offer label and time background show, the
        // reward panel hides, and the button locks.
        this.Slots[btn].transform.GetChild(0).GetComponent<Image>().sprite = this.offertext;
        this.Slots[btn].transform.GetChild(0).GetComponent<Image>().SetNativeSize();
        this.Slots[btn].transform.GetChild(0).GetComponent<Image>().enabled = true;
        this.Slots[btn].GetComponent<Image>().sprite = this.timeback;
        this.Slots[btn].GetComponent<Button>().interactable = false;
        // Only the slot copy is cleared here. The master entry stays placed until changeOrder
        // frees it, so PriorityBasedOrder cannot put the discarded order in another slot during
        // the countdown.
        this.SlotOrders[btn].placed = false;
        this.timertext[btn].start = true;
        this.file.SaveBool("btn" + btn, true);
        // The wall-clock start is saved so Start and CaluclateTime can rebuild the remaining time
        // later.
        this.file.SaveString("btn" + btn + "time", DateTime.Now.ToString());
        if(gm.testing)
        {
            // Testing mode shortens the countdown to under two seconds.
            this.timertext[btn].time = 1.9f;
        }
        else
        {
            this.timertext[btn].time = 300f;
        }
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        // hasFocus is not read, so this runs on both gaining and losing focus, but only once
        // GameManager reports that loading is done.
        if (GameManager.isloaded)
        {
            for (int i = 0; i < this.timertext.Length; i++)
            {
                // The saved flag, not timertext.start, decides which countdowns are recomputed.
                if (this.file.LoadBool("btn" + i))
                {
                    this.CaluclateTime(i);
                }
            }
        }
    }

    /// <summary>
    /// Sets the remaining seconds from the saved start plus 300 s, as Start does.
    /// </summary>
    public void CaluclateTime(int btn)
    {
        TimeSpan value = TimeSpan.FromSeconds(300.0);
        DateTime dateTime = DateTime.Parse(this.file.LoadString("btn" + btn + "time"));
        // More than 300 s after the start this is negative, and Update expires the slot on its
        // next frame if the countdown is running.
        this.timertext[btn].time = (float)dateTime.Add(value).Subtract(DateTime.Now).TotalSeconds;
    }

    public void checkOrders()
    {
        int count = 0;
        // With fewer than 8 unlocked orders only that many slots are refreshed, e.g. 5 unlocked
        // covers slots 0 to 4; from 8 on, every slot is.
        if (this.UnLockeditems.Count < 8)
        {
            count = this.UnLockeditems.Count;
        }
        else
        {
            count = this.Slots.Length;
        }
        for (int i = 0; i < count; i++)
        {
            // A slot is judged only when its countdown is idle and it holds an order.
            if (!this.timertext[i].start && this.SlotOrders[i].name != null)
            {
                this.storequan = this.store.getQuantity(this.SlotOrders[i].Name);
                this.orderquan = this.SlotOrders[i].requiments[this.SlotOrders[i].order_no].quatites;
                if (this.storequan >= this.orderquan)
                {
                    this.Slots[i].transform.GetChild(1).transform.GetChild(2).GetComponent<Text>().text = string.Concat(new object[]
                    {
                        "<color=lime>",
                        this.storequan,
                        "</color>/",
                        this.orderquan
                    });
                    this.Slots[i].transform.GetChild(0).GetComponent<Image>().enabled = true;
                    this.Slots[i].GetComponent<Button>().interactable = true;
                    // The tick mark's texture mirrors the same ready or short state as the slot
                    // button.
                    this.TickMarks[i].GetComponent<Renderer>().materials[0].SetTexture("_MainTex", this.tick);
                }
                else
                {
                    this.Slots[i].transform.GetChild(1).transform.GetChild(2).GetComponent<Text>().text = string.Concat(new object[]
                    {
                        "<color=red>",
                        this.storequan,
                        "</color>/",
                        this.orderquan
                    });
                    this.Slots[i].transform.GetChild(0).GetComponent<Image>().enabled = false;
                    this.Slots[i].GetComponent<Button>().interactable = false;
                    this.TickMarks[i].GetComponent<Renderer>().materials[0].SetTexture("_MainTex", this.untick);
                }
            }
            else if (this.timertext[i].start)
            {
                // While a countdown runs, the button stays locked whatever the stock.
                this.Slots[i].GetComponent<Button>().interactable = false;
            }
        }
    }

    public void OrderComplete(int btn)
    {
        // Unity's null check, so a destroyed Store is replaced as well.
        if (!this.store)
        {
            this.store = this.gm.store;
        }
        this.storequan = this.store.getQuantity(this.SlotOrders[btn].Name);
        this.orderquan = this.SlotOrders[btn].requiments[this.SlotOrders[btn].order_no].quatites;
        // Nothing happens when the stock falls short.
        if (this.storequan >= this.orderquan)
        {
            // A chained bounce: scale 0.75, then 1.25, then back to 1, each step taking 0.5 s.
            this.Slots[btn].GetComponent<RectTransform>().DOScale(0.75f, 0.5f).OnComplete(delegate
            {
                this.Slots[btn].GetComponent<RectTransform>().DOScale(1.25f, 0.5f).OnComplete(delegate
                {
                    this.Slots[btn].GetComponent<RectTransform>().DOScale(1f, 0.5f);
                });
            });
            int coins = this.SlotOrders[btn].requiments[this.SlotOrders[btn].order_no].coins;
            int stars = this.SlotOrders[btn].requiments[this.SlotOrders[btn].order_no].stars;
            // The same counter is passed as the start and by ref, so the next burst picks up the
            // pool where this one stopped.
            this.Particles(this.Slots[btn], this.Star, this.DStar, stars, this.Destination, this.StarSprite, this.stars, this.starscount, ref this.starscount);
            this.Particles(this.Slots[btn], this.Coin, this.DCoin, coins, this.Destination, this.CoinSprite, this.coins, this.coinscount, ref this.coinscount);
            // The items are consumed before changeOrder, so the replacement order's stock count
            // reflects what was spent.
            this.store.itemUsed(this.SlotOrders[btn].Name, this.orderquan);
            this.checkOrders();
            this.changeOrder(btn);
            // enable locks every slot button for 2 s while the animations play.
            base.StartCoroutine(this.enable(btn));
        }
    }

    private IEnumerator enable(int btn)
    {
        for (int i = 0; i < this.SlotOrders.Length; i++)
        {
            // The loop runs over the 8 slot copies, so Slots needs at least 8 entries.
            this.Slots[i].GetComponent<Button>().interactable = false;
        }
        yield return new WaitForSeconds(2f);
        for (int j = 0; j < this.SlotOrders.Length; j++)
        {
            this.Slots[j].GetComponent<Button>().interactable = true;
        }
        // Slots that are waiting after a discard, or short of stock, are locked again.
        this.checkOrders();
        yield break;
    }

    public void watchANDgetmoney(int amount)
    {
        // The gameplay object serves as the position the coins fly from.
        this.Particles(this.gm._Gameplay.gameObject, this.Coin, this.DCoin, amount, this.Destination, this.CoinSprite, this.coins, this.coinscount, ref this.coinscount);
        this.gm.DefaultTouch();
    }

    public void ADDEXP(int exp)
    {
        this.Particles(this.gm._Gameplay.gameObject, this.Star, this.DStar, exp, this.Destination, this.StarSprite, this.stars, this.starscount, ref this.starscount);
    }

    /// <summary>
    /// Fires a burst of 20 icons from the object_array pool, starting at index start, placed at g
    /// and sent toward destination. The pool index where the burst ends is written back through
    /// next.
    /// </summary>
    public void Particles(GameObject g, GameObject prefab, GameObject destination, int add, GameObject parent, Sprite sprite, Transform[] object_array, int start, ref int next)
    {
        float delay = 0f;
        int index = start;
        for (int i = 0; i < 20; i++)
        {
            GameObject icon = object_array[index].gameObject;
            icon.transform.position = g.transform.position;
            icon.SetActive(true);
            icon.GetComponent<Image>().sprite = sprite;
            icon.transform.localScale = Vector3.one;
            // Each icon is sized to 90% of the destination's size.
            icon.GetComponent<RectTransform>().sizeDelta = destination.GetComponent<RectTransform>().sizeDelta * 0.9f;
            icon.GetComponent<StarsAndCoins>().add = 0;
            // Only the first icon carries the amount; the other 19 add 0, so the total is credited
            // once.
            if (i == 0)
            {
                icon.GetComponent<StarsAndCoins>().add = add;
                // Starwithvalue keeps the carrying icon when its name is exactly "Star".
                if (icon.name == "Star")
                {
                    this.Starwithvalue = icon;
                }
                print("Farmorders");

            }
            icon.GetComponent<StarsAndCoins>().player = gm.GetComponent<Player>();
            icon.GetComponent<StarsAndCoins>().store = this.store;
            icon.GetComponent<StarsAndCoins>().destination = destination;
            icon.GetComponent<StarsAndCoins>().destination1 = g;
            // Icons start 0.025 s apart, so the delays added run 0, 0.025, ... up to 0.475 s for
            // the last one.
            icon.GetComponent<StarsAndCoins>().time += delay;
            icon.GetComponent<StarsAndCoins>().gm = this.gm;
            delay += 0.025f;
            icon.GetComponent<StarsAndCoins>().start();
            index++;
            // Indexes wrap around the pool: a pool of 30 starting at 15 ends the burst with next =
            // 5.
            if (index >= object_array.Length)
            {
                index = 0;
            }
        }
        next = index;
    }

    private IEnumerator wait()
    {
        // Refreshes every slot after 2 s.
        yield return new WaitForSeconds(2f);
        this.checkOrders();
        yield break;
    }

    private void changeOrder(int btn)
    {
        this.changingorder = true;
        base.StartCoroutine(this.changingOrder());
        // Because SlotOrders holds copies, the old order is freed in orders by matching its name.
        if (this.SlotOrders[btn].name != null)
        {
            for (int i = 0; i < this.orders.Length; i++)
            {
                if (this.orders[i].name == this.SlotOrders[btn].name)
                {
                    this.orders[i].placed = false;
                    break;
                }
            }
        }
        // The freed order is eligible too, so it can come straight back if its priority is
        // highest.
        this.order = this.PriorityBasedOrder();
        if (!this.orders[this.order].placed)
        {
            // Each placement draws a fresh requirement variant at random.
            this.orders[this.order].order_no = UnityEngine.Random.Range(0, this.orders[this.order].requiments.Length);
            this.storequan = this.store.getQuantity(this.orders[this.order].Name);
            this.orderquan = this.orders[this.order].requiments[this.orders[this.order].order_no].quatites;
            this.Slots[btn].GetComponent<Image>().sprite = this.orders[this.order].sprite;
            this.Slots[btn].transform.GetChild(1).transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = this.orders[this.order].requiments[this.orders[this.order].order_no].stars.ToString();
            this.Slots[btn].transform.GetChild(1).transform.GetChild(1).transform.GetChild(0).GetComponent<Text>().text = this.orders[this.order].requiments[this.orders[this.order].order_no].coins.ToString();
            if (this.storequan < this.orderquan)
            {
                this.Slots[btn].transform.GetChild(1).transform.GetChild(2).GetComponent<Text>().text = string.Concat(new object[]
                {
                    "<color=red>",
                    this.storequan,
                    "</color>/",
                    this.orderquan
                });
                this.Slots[btn].transform.GetChild(0).GetComponent<Image>().enabled = false;
                this.Slots[btn].GetComponent<Button>().interactable = false;
            }
            else
            {
                this.Slots[btn].transform.GetChild(1).transform.GetChild(2).GetComponent<Text>().text = string.Concat(new object[]
                {
                    "<color=lime>",
                    this.storequan,
                    "</color>/",
                    this.orderquan
                });
                // The sell label is hidden here even when the stock is enough; the checkOrders
                // call at the end turns it back on for slots whose countdown is idle.
                this.Slots[btn].transform.GetChild(0).GetComponent<Image>().enabled = false;
                this.Slots[btn].GetComponent<Button>().interactable = true;
            }
            this.orders[this.order].placed = true;
            // Priority restarts from 0 once the order is placed.
            this.orders[this.order].priority = 0;
            this.SlotOrders[btn] = this.orders[this.order];
            // These are the keys Start reads back as i + "Order" and i + "OrderNo".
            this.file.Save(btn + "Order", this.order);
            this.file.Save(btn + "OrderNo", this.orders[this.order].order_no);
        }
        else
        {
            // If the chosen order is already placed, the whole step runs again for the same slot.
            this.changeOrder(btn);
        }
        this.checkOrders();
    }

    private IEnumerator changingOrder()
    {
        yield return new WaitForSeconds(1f);
        this.changingorder = false;
        yield break;
    }

    /// <summary>
    /// Returns the index of the unlocked, unplaced order with the highest priority, after ageing
    /// every priority by one call.
    /// </summary>
    public int PriorityBasedOrder()
    {
        int currentlevel = this.player._player.currentlevel;
        for (int i = 0; i < this.orders.Length; i++)
        {
            if (this.orders[i].leveltounlock <= currentlevel && !this.orders[i].placed)
            {
                // For example, unplaced A at 1 and B at 2, with C placed, become A 2, B 3 and C 0,
                // and then B is chosen.
                this.orders[i].priority++;
                this.file.Save("order " + i + " priority", this.orders[i].priority);
            }
            else if (this.orders[i].leveltounlock <= currentlevel && this.orders[i].placed)
            {
                this.orders[i].priority = 0;
                this.file.Save("order " + i + " priority", this.orders[i].priority);
            }
        }
        // The unlocked list is rebuilt here as well, so checkOrders sees the current count.
        this.UnLockeditems.Clear();
        for (int j = 0; j < this.orders.Length; j++)
        {
            if (this.orders[j].leveltounlock <= currentlevel)
            {
                this.UnLockeditems.Add(this.orders[j]);
            }
        }
        int result = 0;
        int highest = 0;
        for (int k = 0; k < this.orders.Length; k++)
        {
            if (this.orders[k].leveltounlock <= currentlevel && !orders[k].placed)
            {
                // With <=, a tie goes to the later index: two orders at 3, at indexes 1 and 6,
                // pick 6.
                if (highest <= this.orders[k].priority)
                {
                    highest = this.orders[k].priority;
                    result = k;
                }
            }
        }
        // If no order qualifies, 0 is returned.
        return result;
    }

    /// <summary>
    /// Returns an order index tied to the player's exact level, or a random unlocked, unplaced
    /// order when the slots already hold 2 or more level matches or fewer than 2 orders unlock at
    /// this level.
    /// </summary>
    public int CurrentLevelOrder()
    {
        int currentlevel = this.player._player.currentlevel;
        bool pickRandom = false;
        int matches = 0;
        for (int i = 0; i < this.orders.Length; i++)
        {
            for (int j = 0; j < this.SlotOrders.Length; j++)
            {
                if (this.orders[i].leveltounlock == currentlevel && this.SlotOrders[j].placed && this.SlotOrders[j].name == this.orders[i].name)
                {
                    // matches is not reset per order, so counts across different orders add up.
                    matches++;
                }
            }
            if (matches >= 2)
            {
                pickRandom = true;
                break;
            }
        }
        int result = 0;
        // result is first used as a count of orders that unlock at exactly this level.
        if (!pickRandom)
        {
            for (int k = 0; k < this.orders.Length; k++)
            {
                if (this.orders[k].leveltounlock == currentlevel)
                {
                    result++;
                }
            }
            if (result < 2)
            {
                pickRandom = true;
            }
        }
        if (pickRandom)
        {
            // The random draw repeats until it lands on an unlocked order that is not placed.
            do
            {
                result = UnityEngine.Random.Range(0, this.orders.Length);
            }
            while (this.orders[result].leveltounlock > currentlevel || this.orders[result].placed);
        }
        else
        {
            // The scan overwrites result, so the last unplaced order of this level wins.
            for (int l = 0; l < this.orders.Length; l++)
            {
                if (this.orders[l].leveltounlock == currentlevel && !this.orders[l].placed)
                {
                    result = l;
                }
            }
        }
        return result;
    }

    public void checkUnlocked()
    {
        UnLockeditems.Clear();
        int currentLevel = player._player.currentlevel;
        for (int i = 0; i < orders.Length; i++)
        {
            if (orders[i].leveltounlock <= currentLevel)
            {
                UnLockeditems.Add(orders[i]);
            }
        }

        // Slots beyond the unlocked count are hidden: with 5 unlocked and 8 slots, slots 5 to 7
        // go.
        for (int i = UnLockeditems.Count; i < Slots.Length; i++)
        {
            Slots[i].gameObject.SetActive(false);
            // Moved out of the scroll content, so the snap layout counts only visible slots.
            Slots[i].transform.SetParent(snaping._scroll_rect.transform);
            TickMarks[i].SetActive(false);
        }
    }

    public void placingOrders()
    {
        // All slots are reset first so slots newly unlocked by a level-up reappear before
        // checkUnlocked hides the rest.
        for (int i = 0; i < Slots.Length; i++)
        {
            Slots[i].gameObject.SetActive(true);
            Slots[i].transform.SetParent(snaping._scroll_rect.content.transform);
            TickMarks[i].SetActive(true);
        }
        checkUnlocked();

        // Rebuilds the snap pages after slots change parent.
        snaping.UpdateLayout();
        // Start reads this count back to decide how many slots to restore.
        file.Save("Unlocked", UnLockeditems.Count);
        for (int i = 0; i < this.UnLockeditems.Count; i++)
        {
            if (i >= this.SlotOrders.Length)
            {
                break;
            }
            // Only slots without a placed order get a new one.
            if (!this.SlotOrders[i].placed)
            {
                this.changeOrder(i);
            }
        }
    }

    /// <summary>
    /// Re-sorts the slots between scroll content and scroll rect from the current unlocked count,
    /// without changing whether they are active.
    /// </summary>
    public void UpdateList()
    {
        for (int i = 0; i < Slots.Length; i++)
        {
            Slots[i].transform.SetParent(snaping._scroll_rect.content.transform);
        }
        for (int i = UnLockeditems.Count; i < Slots.Length; i++)
        {
            Slots[i].transform.SetParent(snaping._scroll_rect.transform);
        }
        snaping.UpdateLayout();
    }

    public void closeBTN()
    {
        // Returns the camera to the view's position and rotation over 0.5 s.
        camera.transform.DOMove(this.view.transform.position, 0.5f);
        camera.transform.DORotate(this.view.transform.eulerAngles, 0.5f);
        camera.GetComponent<CameraProjectionChange>().ChangeProjection = true;
        this.gm.DefaultTouch();
    }

    /// <summary>
    /// Returns the first slot whose order has the given name, or -1 if none does.
    /// </summary>
    public int getSlotNo(string name)
    {
        for (int i = 0; i < this.SlotOrders.Length; i++)
        {
            if (i >= this.SlotOrders.Length)
            {
                break;
            }
            if (this.SlotOrders[i].name == name)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// False while a slot's discard countdown runs, because deletebtn clears this copy.
    /// </summary>
    public bool SlotOrderPlaced(int no)
    {
        return this.SlotOrders[no].placed;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Reacts only to a short press, under 0.2 s, as reported by TouchCamera.
        if (this.gm.Camera.GetComponent<TouchCamera>().downtime < 0.2f)
        {
            // Shakes for 0.3 s at strength 0.3 with vibrato 5, then opens the orders view and
            // restores the scale saved in Start.
            this.transform.DOShakeScale(0.3f, 0.3f, 5, 90f).OnComplete(delegate
            {
                this.gm.farmOrders();
                this.transform.DOScale(this.scale, 0.1f);
            });
            // Camera touch and physics raycasts are turned off at once, so the scene stops
            // reacting while the view opens.
            this.gm.Camera.GetComponent<TouchCamera>().enabled = false;
            this.gm.Camera.GetComponent<PhysicsRaycaster>().enabled = false;
        }
    }
}
