/*
 * Keeps the player's item stock, coin balance and store level, saves them through file by item
 * name, and shows them on a capacity slider, a coin label and per-item UI slots. On first launch,
 * when the "Store" PlayerPrefs key is absent, it saves zero counts and starts at level 0; later
 * launches reload counts, coins and level. Stock changes go through setQuantity, itemUsed and
 * discardbtn, which schedule update_capacity after time seconds with Invoke; that refresh recounts
 * EveryItem, redraws the UI, saves coins and ends with farmorders.checkOrders. Items are addressed
 * either by the EveryItem enum, which indexes _store.EveryItem directly, or by name, which
 * searches the five category arrays in a fixed order using the shared found and decreased flags.
 * Storelevel maps a level to a capacity and next price, and store_expansion spends coins to go up
 * one level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
public class Store : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Filled in Start from RecipeIngredients' children by index: each child's child 0 Image goes
    /// here and its child 1 Text goes into ingredientsQuantity.
    /// </summary>
    [HideInInspector]
    public List<Image> ingredientsSprites = new List<Image>();
    [HideInInspector]
    public List<Text> ingredientsQuantity = new List<Text>();

    public Sprite[] expansion;
    public GameObject Recipebtns;

    public GameObject RecipeIngredients;
    public GameObject Glow,Detail;
    public GameObject Capacitybar;
    public GameObject expandbtn, Amount, Capacity;
    public GameObject discardbtns;
    public GameObject Coins;
    /// <summary>
    /// One UI slot per EveryItem entry, matched by index; update_capacity reads EveryItem[j] for
    /// each slot, so EveryItem needs at least as many entries as this array.
    /// </summary>
    public GameObject[] StoreContent;
    public FarmOrders farmorders;
    public Storeitems file;
    /// <summary>
    /// Delay in seconds passed to Invoke before update_capacity runs after a stock change.
    /// </summary>
    public float time;
    public bool load;
    public store _store;
    /// <summary>
    /// Set by get and set on a name match, so the string overloads skip the remaining categories;
    /// reset at the start of each public lookup.
    /// </summary>
    bool found;
    public GameManager gm;
    /// <summary>
    /// Local scale captured in Start and restored after the click shake ends.
    /// </summary>
    Vector3 scale;
    /// <summary>
    /// Start value for the coin label tween in addMoney.
    /// </summary>
    int oldCoins;
    /// <summary>
    /// Set by useIt on a name match, so itemUsed(string) stops after the first category holding
    /// that name.
    /// </summary>
    bool decreased;
    /// <summary>
    /// One stock entry; name is also the key its count is saved and loaded under.
    /// </summary>
    [System.Serializable]
    public struct items
    {
        public string name;
        public EveryItem item;
        public int quantity;
        public Sprite sprite;
    }
    [System.Serializable]
    public struct store
    {
        /// <summary>
        /// Capacity is the current slider maximum; storelevel indexes expansion and expansion_cost.
        /// </summary>
        public int Capacity, cost, storelevel, coins;
        /// <summary>
        /// expansion holds the capacity at each level and expansion_cost[n] the price of reaching
        /// level n; Storelevel and store_expansion both read entry level + 1.
        /// </summary>
        public int[] expansion, expansion_cost;
        /// <summary>
        /// Indexed by the EveryItem enum value, so its order must match the enum.
        /// </summary>
        public items[] EveryItem;
        /// <summary>
        /// Searched by name in the order Fruits, vegetables, crops, dairy, dishes; these arrays are
        /// separate from EveryItem.
        /// </summary>
        public items[] Fruits, vegetables, dishes, dairy, crops;
    }
    /// <summary>
    /// Resets the recipe panel, then either restores saved state or sets up a first-run store.
    /// </summary>
    void Start()
    {
        scale = gameObject.transform.localScale;

        gm = FindObjectOfType<GameManager>();
        Ingredients_Disabel();
        // The "Store" key is written only at the end of first-run setup, so its presence marks
        // that saved data exists.
        if (PlayerPrefs.HasKey("Store"))
        {
            loadFromFile();
            int num = RecipeIngredients.transform.childCount;
            // Assigning by index needs both lists to already hold at least childCount entries;
            // otherwise the indexer throws.
            for (int d = 0; d < num; d++)
            {
                ingredientsSprites[d] = RecipeIngredients.transform.GetChild(d).transform.GetChild(0).GetComponent<Image>();
                ingredientsQuantity[d] = RecipeIngredients.transform.GetChild(d).transform.GetChild(1).GetComponent<Text>();

            }
        }
        else
        {
            for (int j = 0; j < _store.EveryItem.Length; j++)
            {
                // Saves a zero count under each item's name so later loads find a value.
                file.Save(_store.EveryItem[j].name, 0);
            }

            // Storelevel(0) sets maxValue first, so the count is not clamped to the slider's old
            // maxValue.
            Storelevel(0);
            // Also saves the current _store.coins, so the starting coin value set on the component
            // is persisted on first run.
            update_capacity();
            PlayerPrefs.SetInt("Store", 1);
            // In test mode every category entry is set to 999; these category counts are not
            // written to file here.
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
    /// Acts only when the camera's downtime is under 0.2; the store opens after the shake, while
    /// camera touch and physics raycasts are turned off at once, before the shake finishes.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (gm.Camera.GetComponent<TouchCamera>().downtime < 0.2f)
        {
            transform.DOShakeScale(0.8f, 4, 8, 90).OnComplete(() =>
            {
                gm.Store();
                // Scales back to the value captured in Start, undoing any offset left by the
                // shake.
                gameObject.transform.DOScale(scale, 0.1f);
            });
            gm.Camera.GetComponent<TouchCamera>().enabled = false;
            gm.Camera.GetComponent<PhysicsRaycaster>().enabled = false;
        }

    }

    /// <summary>
    /// Sets every entry of the given array to 999; the caller refreshes the UI afterwards.
    /// </summary>
    public void Testing(items[] item)
    {
        for (int i = 0; i < item.Length; i++) {
                item[i].quantity = 999;
        }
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
    /// Each setQuantity call schedules its own update_capacity; the last Invoke schedules one more,
    /// after Storelevel has set the slider maximum.
    /// </summary>
    public void loadFromFile()
    {
        for (int i = 0; i < _store.EveryItem.Length; i++)
        {

            // Copies each saved count into EveryItem, loaded by the entry's name and placed by its
            // item enum.
            setQuantity(_store.EveryItem[i].item, file.Load(_store.EveryItem[i].name));

        }
        _store.coins = file.Load("coins");
        _store.storelevel = file.Load("storelevel");
        Storelevel(_store.storelevel);
        Invoke("update_capacity", time);


    }

    /// <summary>
    /// Coins change and are saved at once; only the label is animated. A negative money spends
    /// coins.
    /// </summary>
    public void addMoney(int money)
    {
        oldCoins = _store.coins;
        _store.coins += money;
      // The tween counts the local money from the old balance up to the new total. For example,
      // with 100 coins and money 50, the label runs 100 to 150 over 0.5 s.
      DOTween.To(() => oldCoins, x => money = x, _store.coins, 0.5f).OnUpdate(()=> {
          Coins.transform.GetChild(0).GetComponent<Text>().text = money.ToString();
      });
        file.Save("coins", _store.coins);
    }
    public void UpdateMoney(int n)
    {
    }

    /// <summary>
    /// Rebuilds the store UI from EveryItem, saves coins, then lets farm orders check against the
    /// refreshed stock.
    /// </summary>
    public void update_capacity()
    {
         file.Save("coins", _store.coins);
        Capacitybar.GetComponent<Slider>().value = 0;

        int len =0;
        for (int a = 0; a < _store.EveryItem.Length; a++)
        {
            len += _store.EveryItem[a].quantity;

        }
     // The slider clamps value to its range, so a total above maxValue is shown as maxValue.
     Capacitybar.GetComponent<Slider>().value = len;

        // Shows a slot with its count when stock is positive and hides it when stock is zero or
        // below.
        for (int j = 0; j < StoreContent.Length; j++)
        {
            len = _store.EveryItem[j].quantity;

            if (len > 0)
            {
                StoreContent[j].gameObject.SetActive(true);
                StoreContent[j].transform.GetChild(1).GetComponent<Text>().text = len.ToString();

            }
            else if (StoreContent[j].gameObject.activeSelf)
            {
                StoreContent[j].gameObject.SetActive(false);
            }

        }
        Coins.transform.GetChild(0).GetComponent<Text>().text = _store.coins.ToString();
        Capacitybar.transform.GetChild(3).GetComponent<Text>().text = Capacitybar.GetComponent<Slider>().value + "/" + Capacitybar.GetComponent<Slider>().maxValue;
        // Shows child 0 of every slot once the total is within 25 of capacity, e.g. 80 of 100
        // since 80 >= 75; the test on slot 0's child skips the loop when that child is already
        // active in the hierarchy.
        if (Capacitybar.GetComponent<Slider>().value >= Capacitybar.GetComponent<Slider>().maxValue - 25 && !StoreContent[0].transform.GetChild(0).gameObject.activeInHierarchy)
        {
            for (int j = 0; j < StoreContent.Length; j++)
            {
                StoreContent[j].transform.GetChild(0).gameObject.SetActive(true);
            }
        }
        // Hides them again once the total drops below capacity minus 25, e.g. 74 of 100.
        if (Capacitybar.GetComponent<Slider>().value < Capacitybar.GetComponent<Slider>().maxValue - 25 && StoreContent[0].transform.GetChild(0).gameObject.activeSelf)
        {
            for (int j = 0; j < StoreContent.Length; j++)
            {
                StoreContent[j].transform.GetChild(0).gameObject.SetActive(false);
            }
        }
        farmorders.checkOrders();
    }
    /// <summary>
    /// Indexes EveryItem by the enum value, so enum order and array order must match.
    /// </summary>
    public Sprite getSprite(EveryItem name)
    {

        return _store.EveryItem[(int)name].sprite;

    }
     /// <summary>
     /// Returns the first matching sprite in the order Fruits, vegetables, crops, dairy, dishes, or
     /// null when no category has the name. The !s test uses Unity's object truth check, so a match
     /// with no sprite assigned lets the search go on.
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

    /// <summary>
    /// Subtracts from the EveryItem entry, saves the new count under its name and schedules a
    /// refresh.
    /// </summary>
    public void itemUsed(EveryItem name, int quantity)
    {
        _store.EveryItem[(int)name].quantity -= quantity;
        file.Save(_store.EveryItem[(int)name].name, _store.EveryItem[(int)name].quantity);
        Invoke("update_capacity", time);


    }
    /// <summary>
    /// Stops at the first category where useIt matched; every entry with that name in that category
    /// is reduced. This method writes nothing to file.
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
    /// Zeroes the count in memory and saves zero straight away; setQuantity schedules the refresh.
    /// </summary>
    public void discardbtn(EveryItem name)
    {
        setQuantity(name, 0);
        file.Save(_store.EveryItem[(int)name].name, 0);

    }
    public int getQuantity(EveryItem name)
    {

        return _store.EveryItem[(int)name].quantity;

    }
    /// <summary>
    /// Returns the count from the first category holding the name, or 0 when none does; found makes
    /// the later calls skip.
    /// </summary>
    public int getQuantity(string name)
    {
        found = false;
        int quantity=0;

       quantity= get(_store.Fruits, name);

        if(!found)
         quantity=   get(_store.vegetables, name);


        if (!found)
            quantity = get(_store.crops, name);
        if (!found)
            quantity = get(_store.dairy, name);
        if (!found)
            quantity = get(_store.dishes, name);


        return quantity;
    }

    /// <summary>
    /// Returns at the first match and sets found; 0 with found still false means the name is
    /// absent.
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
    /// Changes memory only; the deferred update_capacity saves coins but not this count.
    /// </summary>
    public void setQuantity(EveryItem name, int quantity)
    {
  
        _store.EveryItem[(int)name].quantity = quantity;
        Invoke("update_capacity", time);
    }
    /// <summary>
    /// Sets every matching entry in the first category that holds the name and leaves the other
    /// categories untouched.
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
    /// On success coins are spent, the new level saved and applied, and the UI refreshed; otherwise
    /// the not-enough-coins message is shown, which also happens at the last level, since the level
    /// test fails there.
    /// </summary>
    public void store_expansion()
    {
        // The cost charged is the next level's entry, the price Storelevel shows on the button, so
        // expansion_cost needs at least as many entries as expansion.
        if (_store.storelevel + 1 < _store.expansion.Length && _store.coins >= _store.expansion_cost[_store.storelevel + 1])
        {
            addMoney(-_store.expansion_cost[_store.storelevel + 1]);
            _store.storelevel++;
            file.Save("storelevel", _store.storelevel);
            Storelevel(_store.storelevel);
            gm.ShowMessage("Store Capacity Increased", Color.green);
            update_capacity();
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

    /// <summary>
    /// Sets capacity to expansion[level] and shows the next level's price and size. With expansion
    /// {100, 150, 200} and expansion_cost {0, 500, 1000}, level 0 gives capacity 100, price "500"
    /// and "Expansion Store to 150!", while level 2 gives capacity 200 and disables the expand
    /// button.
    /// </summary>
    public void Storelevel(int level)
    {
        // The test uses expansion_cost's length, so both arrays are expected to be the same
        // length.
        if (level + 1 < _store.expansion_cost.Length)
        {
            _store.Capacity = _store.expansion[level];

                // Groups the digits in threes. For example, 12000 becomes "12,000" and 500 stays
                // "500".
                Amount.GetComponent<Text>().text = _store.expansion_cost[level + 1].ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
                Capacity.GetComponent<Text>().text = "Expansion Store to " + _store.expansion[level + 1] + "!";
            
        }
        else
        {
            _store.Capacity = _store.expansion[level];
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
    /// True when adding quantity would go past capacity: with 90 of 100, adding 10 is allowed and
    /// adding 11 is not.
    /// </summary>
    public bool checkStorefull(int quantity)
    {
        if (Capacitybar.GetComponent<Slider>().value + quantity > Capacitybar.GetComponent<Slider>().maxValue)
            return true;
        return false;
    }
}
