/*
 * Keeps item stock, coins and store level for the store building, holding items only in five
 * category arrays looked up by name, and shows them on a capacity slider, a coin label and the
 * children of StoreContent. Those children's names are the save keys: loadFromFile reads a count
 * for each child name, and update_capacity writes each child's current count back, so that refresh
 * is where item counts are persisted. setQuantity, itemUsed and discardbtn schedule
 * update_capacity after time seconds, and each refresh ends with farmorders.checkOrders. Name
 * lookups search Fruits, vegetables, crops, dairy, dishes in order and report a hit through the
 * shared found and decreased flags, while getQuantity with a Catagory indexes one array by enum
 * value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
public class StoreOptimized : MonoBehaviour ,IPointerClickHandler
{
    [HideInInspector]
    public List<Image> ingredientsSprites = new List<Image>();
    [HideInInspector]
    public List<Text> ingredientsQuantity = new List<Text>();
    
    public Sprite[] expansion;
    public GameObject Recipebtns;
   
    public GameObject RecipeIngredients;
    public GameObject Glow, Detail;
    public GameObject Capacitybar;
    public GameObject expandbtn, Amount, Capacity;
    public GameObject discardbtns;
    public GameObject Coins;
    /// <summary>
    /// Parent of the item slots; each child's name must equal an item name, and the child's own
    /// child 1 holds the count text.
    /// </summary>
    public GameObject StoreContent;
    public FarmOrders farmorders;
    public Storeitems file;
    /// <summary>
    /// Delay in seconds before a scheduled update_capacity runs.
    /// </summary>
    public float time;
    public bool load;
    public store _store;
    /// <summary>
    /// Set by get and set on a name match so later categories are skipped; reset by each public
    /// lookup.
    /// </summary>
    bool found;
    GameManager gm;
    int oldCoins;
    /// <summary>
    /// Set by useIt on a match so itemUsed(string) stops after that category.
    /// </summary>
    bool decreased;
    Fruits fruits;
    [System.Serializable]
    public struct items
    {
        /// <summary>
        /// Matched against StoreContent child names, which double as save keys.
        /// </summary>
        public string name;
        public int quantity;
        public Sprite sprite;
    }
    [System.Serializable]
    public struct store
    {
        public int Capacity, cost, storelevel, coins;
        /// <summary>
        /// expansion is the capacity per level and expansion_cost[n] the price of reaching level n.
        /// </summary>
        public int[] expansion, expansion_cost;
        public items[] Fruits, vegetables, dishes, dairy, crops;
    }
    void Start()
    {
        gm = FindObjectOfType<GameManager>();
        Ingredients_Disabel();
        if (PlayerPrefs.HasKey("Store"))
        {
          
            // Must run before the slot lists are filled and the refresh below, so counts and level
            // are in place.
            loadFromFile();
            int num = RecipeIngredients.transform.childCount;
            // Assigning by index needs both lists to already hold at least childCount entries.
            for (int i = 0;i < num;i++)
            {
                ingredientsSprites[i] = RecipeIngredients.transform.GetChild(i).transform.GetChild(0).GetComponent<Image>();
                ingredientsQuantity[i] = RecipeIngredients.transform.GetChild(i).transform.GetChild(1).GetComponent<Text>();

            }
            // Refreshes now, on top of the deferred refreshes loadFromFile scheduled.
            update_capacity();
        }else
        {

            // Storelevel(0) sets maxValue first, so the total is not clamped to the slider's old
            // maximum.
            Storelevel(0);
            update_capacity();
            PlayerPrefs.SetInt("Store", 1);
            // Test mode sets every category entry to 999 and refreshes, which also saves those
            // counts.
            if (gm.testing)
            {
                Testing(_store.Fruits);
                Testing(_store.crops);
                Testing(_store.vegetables);
                Testing(_store.dishes);
                Testing(_store.dairy);
                update_capacity();
            }
        }
        
    }
    /// <summary>
    /// Acts only when the camera's downtime is under 0.2, disabling camera touch and raycasts at
    /// once and opening the store when the shake ends.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (gm.Camera.GetComponent<TouchCamera>().downtime<0.2f)
    {
            transform.DOShakeScale(0.8f, 4, 10, 90).OnComplete(() =>
            {
                gm.Store();
                // Returns to a fixed scale after the shake rather than one read at start.
                gameObject.transform.DOScale(new Vector3(16.59958f, 16.59958f, 16.59958f), 0.1f);
            });
            gm.Camera.GetComponent<TouchCamera>().enabled = false;
            gm.Camera.GetComponent<PhysicsRaycaster>().enabled = false;
        }
    }

    public void Testing(items[] item)
    {
        for (int i = 0; i < item.Length; i++) {
                item[i].quantity = 999;
        }
    }
    /// <summary>
    /// Indexes the chosen category array by the EveryItem value, so each array must be ordered to
    /// match the enum for its items; a category not listed returns 0.
    /// </summary>
    public int getQuantity(EveryItem name,Catagory catagory)
    {
        int quantity = 0;
        switch (catagory)
        {
            case Catagory.Crops:   quantity = _store.crops[(int)name].quantity;          break;

            case Catagory.Fruits: quantity = _store.Fruits[(int)name].quantity; break;

            case Catagory.Vegetables: quantity = _store.vegetables[(int)name].quantity; break;

            case Catagory.Dairy: quantity = _store.dairy[(int)name].quantity; break;

            case Catagory.Dishes: quantity = _store.dishes[(int)name].quantity; break;

        }

        return quantity;
    }
    /// <summary>
    /// Resets every recipe button to unit scale, hides every ingredient row and shows Glow and
    /// Detail.
    /// </summary>
    public void Ingredients_Disabel()
    {
        int num = RecipeIngredients.transform.childCount;

        int len = Recipebtns.transform.childCount;
        for (int i = 0; i < len; i++)
        {
            Recipebtns.transform.GetChild(i).gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        }
        for (int j = 0; j < num; j++)
        {
                RecipeIngredients.transform.GetChild(j).gameObject.SetActive(false);
        }
        Glow.SetActive(true);
        Detail.SetActive(true);
    }

    /// <summary>
    /// Loads each slot's count under its child name and applies it with setQuantity, which
    /// schedules a refresh per child; a name found in no category changes nothing.
    /// </summary>
    public void loadFromFile()
    {

        for (int j = 0; j < StoreContent.transform.childCount; j++)
        {
            setQuantity(StoreContent.transform.GetChild(j).name, file.Load(StoreContent.transform.GetChild(j).name));

        }

        _store.coins = file.Load("coins");
 
        _store.storelevel = file.Load("storelevel");
        // Applies the saved level so the slider maximum is set before the deferred refreshes run.
        Storelevel(_store.storelevel);


    }

    /// <summary>
    /// The balance changes and is saved at once; the tween only animates the label from the old
    /// balance.
    /// </summary>
    public void addMoney(int money)
    {
        oldCoins = _store.coins;
        _store.coins += money;
        // The label counts from the old balance up to the new total, as in Store.
        DOTween.To(() => oldCoins, x => money = x, _store.coins, 0.5f).OnUpdate(() => {
            Coins.transform.GetChild(0).GetComponent<Text>().text = money.ToString();
        });
        file.Save("coins", _store.coins);
    }
    /// <summary>
    /// Shows the balance from before the last addMoney plus n, e.g. oldCoins 100 and n 20 show
    /// "120"; no coins change.
    /// </summary>
    public void UpdateMoney(int n)
    {
        Coins.transform.GetChild(0).GetComponent<Text>().text = (oldCoins + n).ToString();
    }

    /// <summary>
    /// Sums all five category arrays into the slider, shows or hides each slot and saves its count,
    /// saves coins and sets the discard markers.
    /// </summary>
    public void update_capacity()
    {
         file.Save("coins", _store.coins);
        Capacitybar.GetComponent<Slider>().value = 0;
        for (int a = 0; a < _store.Fruits.Length; a++)
        {
            // Each += is clamped by the slider, so the total shown never goes past maxValue.
            Capacitybar.GetComponent<Slider>().value+=_store.Fruits[a].quantity;

        }
        for (int a = 0; a < _store.crops.Length; a++)
        {
            Capacitybar.GetComponent<Slider>().value += _store.crops[a].quantity;

        }
        for (int a = 0; a < _store.vegetables.Length; a++)
        {
            Capacitybar.GetComponent<Slider>().value += _store.vegetables[a].quantity;

        }
        for (int a = 0; a < _store.dairy.Length; a++)
        {
            Capacitybar.GetComponent<Slider>().value += _store.dairy[a].quantity;

        }
        for (int a = 0; a < _store.dishes.Length; a++)
        {
            Capacitybar.GetComponent<Slider>().value += _store.dishes[a].quantity;

        }

        int len = StoreContent.transform.childCount;
        for (int j = 0; j < len; j++)
        {
           
            // getQuantity returns 0 for a name in no category, which hides that slot and saves 0
            // under its name.
            int quantity = getQuantity(StoreContent.transform.GetChild(j).name);
 
            if (quantity > 0)
            {
                StoreContent.transform.GetChild(j).gameObject.SetActive(true);
                StoreContent.transform.GetChild(j).transform.GetChild(1).GetComponent<Text>().text = quantity.ToString();

            }
            else
            {
                StoreContent.transform.GetChild(j).gameObject.SetActive(false);
            }
            file.Save(StoreContent.transform.GetChild(j).name, quantity);
        }
        Coins.transform.GetChild(0).GetComponent<Text>().text = _store.coins.ToString();
        Capacitybar.transform.GetChild(3).GetComponent<Text>().text = Capacitybar.GetComponent<Slider>().value + "/" + Capacitybar.GetComponent<Slider>().maxValue;
        // Both branches set every discard button's first child, so the markers follow the
        // threshold each time: with capacity 100 they show from a total of 75 up.
        if (Capacitybar.GetComponent<Slider>().value >= Capacitybar.GetComponent<Slider>().maxValue - 25)
        {
            for (int j = 0; j < discardbtns.transform.childCount; j++)
            {
                discardbtns.transform.GetChild(j).GetChild(0).gameObject.SetActive(true);
            }
        }
        else
        {
            for (int j = 0; j < discardbtns.transform.childCount; j++)
            {
                discardbtns.transform.GetChild(j).GetChild(0).gameObject.SetActive(false);
            }
        }
        farmorders.checkOrders();
    }
   
    /// <summary>
    /// Returns the first sprite whose entry name matches, in category order, or null; an entry with
    /// no sprite lets the search go on.
    /// </summary>
    public Sprite getSprite(string name)
    {
        Sprite s = null;
        s = checkingSprite(_store.Fruits,name);
        if (!s)
            s = checkingSprite(_store.vegetables, name);
        if (!s)
            s = checkingSprite(_store.crops, name);
        if (!s)
            s = checkingSprite(_store.dairy, name);
        if (!s)
            s = checkingSprite(_store.dishes, name);


        return s;
    }

    Sprite checkingSprite(items[] item,string name)
    {
        for (int i = 0; i < item.Length; i++)
        {
            if (name == item[i].name)
                return item[i].sprite;
        }
        return null;
    }

    public void itemUsed(string name, string catagory,int quantity)
    {
        

    }
    void useItOptimized(items[] item, string name, int quantity,int index)
    {
    
            item[index].quantity  -= quantity;
        


    }
    /// <summary>
    /// Reduces every matching entry in the first category holding the name; the deferred refresh
    /// saves the result for names that have a slot.
    /// </summary>
    public void itemUsed(string name, int quantity)
    {
        decreased = false;
        useIt(_store.Fruits, name, quantity);
        if (!decreased)
            useIt(_store.vegetables, name, quantity);
        if (!decreased)
            useIt(_store.crops, name, quantity);
        if (!decreased)
            useIt(_store.dairy, name, quantity);
        if (!decreased)
            useIt(_store.dishes, name, quantity);
        Invoke("update_capacity", time);
    }
    void useIt(items[] item,string name,int quantity)
    {
        for (int i = 0; i < item.Length; i++)
        {
            if (name == item[i].name)
            {
                decreased = true;
                item[i].quantity -= quantity;
            }
        }

    }

    /// <summary>
    /// Zeroes the count; zero reaches storage when the scheduled update_capacity saves a slot with
    /// this name.
    /// </summary>
    public void discardbtn(string name)
    {
        setQuantity(name, 0);

    }
    /// <summary>
    /// Returns the count from the first category holding the name, or 0 when none does.
    /// </summary>
    public int getQuantity(string name)
    {
        found = false;
        int quantity = 0;

        quantity = get(_store.Fruits, name);

       if(!found)
         quantity =   get(_store.vegetables, name);


        if (!found)
            quantity = get(_store.crops, name);
        if (!found)
            quantity = get(_store.dairy, name);
        if (!found)
            quantity = get(_store.dishes, name);


        return quantity;
    }

    /// <summary>
    /// Returns at the first match and sets found; 0 with found false means the name is absent.
    /// </summary>
    int get(items[] item, string name)
    {
        for (int i = 0; i < item.Length; i++)
        {
            if (name == item[i].name)
            {

                found = true;
                return item[i].quantity;
            }
        }
        return 0;
    }
    /// <summary>
    /// Sets every matching entry in the first category that holds the name, then schedules a
    /// refresh that also saves it.
    /// </summary>
    public void setQuantity(string name, int quantity)
    {
        found = false;
        set(_store.Fruits, name, quantity);
        if (!found)
         set(_store.vegetables, name, quantity);
        if (!found)
            set(_store.crops, name, quantity);
        if (!found)
            set(_store.dairy, name, quantity);
        if (!found)
            set(_store.dishes, name, quantity);

            Invoke("update_capacity", time);
    }
    void set(items[] item, string name,int quantity)
    {
        for (int i = 0; i < item.Length; i++)
        {
            if (name == item[i].name)
            {
                found = true;
                item[i].quantity = quantity;
            }
        }
    }

    /// <summary>
    /// When affordable, spends the next level's price, saves the new level and applies it through
    /// Storelevel; at the last level the level test fails and the not-enough-coins message shows.
    /// </summary>
    public void store_expansion()
    {
        if (_store.storelevel + 1 < _store.expansion.Length && _store.coins >= _store.expansion_cost[_store.storelevel + 1])
        {
            addMoney(-_store.expansion_cost[_store.storelevel + 1]);
            _store.storelevel++;
            file.Save("storelevel", _store.storelevel);
            Storelevel(_store.storelevel);
            gm.ShowMessage("Store Capacity Increased", Color.green);

        }
        else
        {
            gm.ShowMessage("Don't have Enough Coins", Color.red);
        }

        if (_store.storelevel >= _store.expansion.Length)
        {
            expandbtn.GetComponent<Button>().enabled = false;
            Capacity.GetComponent<Text>().text = "Can't expand further !";
            Amount.transform.parent.gameObject.SetActive(false);

        }

    }

    public void Storelevel(int level)
    {
        // Capacity is set before the check, so the last level still gets its own capacity.
        _store.Capacity = _store.expansion[level];

        // With expansion {100, 150} and level 0 the labels read "Expansion Store to 150 !" and
        // expansion_cost[1] as plain digits; level 1 disables expansion.
        if (level + 1 < _store.expansion.Length)
        {
            Capacity.GetComponent<Text>().text = "Expansion Store to " + _store.expansion[level + 1] + " !";
            Amount.GetComponent<Text>().text = _store.expansion_cost[level + 1].ToString();
        }
        else
        {
            expandbtn.GetComponent<Button>().enabled = false;
            Capacity.GetComponent<Text>().text = "Can't expand further !";
            Amount.transform.parent.gameObject.SetActive(false);

        }

        // Setting maxValue can clamp the current value, so the label is rebuilt from the slider
        // afterwards.
        Capacitybar.GetComponent<Slider>().maxValue = _store.Capacity;
        Capacitybar.transform.GetChild(3).GetComponent<Text>().text = Capacitybar.GetComponent<Slider>().value + "/" + Capacitybar.GetComponent<Slider>().maxValue;
    }
    /// <summary>
    /// True when adding quantity would exceed capacity: 90 of 100 allows 10 but not 11.
    /// </summary>
    public bool checkStorefull(int quantity)
    {
        if (Capacitybar.GetComponent<Slider>().value + quantity > Capacitybar.GetComponent<Slider>().maxValue)
            return true;
        return false;
    }
}
