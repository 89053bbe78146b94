/*
 * Runs one cooking station. The player picks a recipe from a scrolling list, spends its
 * ingredients from the store, waits out a countdown, then taps to send the finished dish to the
 * store. The station's state, its recipe index and its start time are saved under keys made of
 * "Machines" plus id and o_id, so Start can resume a station after a restart. The countdown calls
 * itself again: each one-second fill tween calls Timer on completion. ScrollRectSnap reaches the
 * open station through gm.machine, which MachineView sets, and its selection calls _Recipe, which
 * must run before bakeRecipe so that readytocook and recipeBtn are filled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;

public class Machine : MonoBehaviour
{
    public int id, o_id;

    [Header("Dynamic Variables")]
    public int timetoshow;
    public Sprite name;
    /// <summary>
    /// cooking means a countdown is running and pick means a finished dish is waiting to be
    /// collected; both are saved, while touch and recipeLock only describe the open recipe panel.
    /// </summary>
    public bool  touch, cooking, pick, recipeLock;
    bool dragging, baking;
    /// <summary>
    /// Holds one flag per ingredient of the selected recipe, rebuilt on each _Recipe call; a flag
    /// is true when the store held enough of that ingredient at the moment of selection.
    /// </summary>
    bool[] readytocook;


    [Header("Game Variables")]
    public GameObject canvas;
    public GameObject icon;
    Image dish_image;
    Image fill;
    public ScrollRectSnap scroll;
    public GameObject skipTime;
    public GameObject Skiptext;

    Player player;
    float dist;
    Transform toDrag;
    Vector3 offset, pos, old_pos, size;
    RaycastHit hit;
    Vector3 v3, zero = Vector3.zero;
    GameManager gm;
    GameObject Machine_cam_Pos, camera;
    Store store;
    /// <summary>
    /// Index into Recipes for the selected or cooking recipe, saved under the "recipe" key once
    /// baking starts.
    /// </summary>
    int recipeBtn;

    /// <summary>
    /// strength is the per-axis shake used on touch, and rot is the half turn added to the dish
    /// image on each flip during cooking.
    /// </summary>
    Vector3 strength = new Vector3(0.1f, 0, 0.1f);
    Vector3 rot = new Vector3(0, 180, 0),one = Vector3.one;

    public float height = 0.075f;
    /// <summary>
    /// Two points for the dish hop: it starts height units above the dish image's resting position
    /// and ends back at that position.
    /// </summary>
    Vector3[] path = new Vector3[2];

    public Storeitems file;



    [System.Serializable]
    public struct Recipe
    {
        public string Name;
        public EveryItem item;
        public Sprite DishSprite;
        public Sprite Detail;
        public Sprite DishSprite_Pick;
        public float Time;
        public int leveltounlock;
        public Ingredients[] ingredients;
    }

    [System.Serializable]
    public struct timer
    {
        public float time;
        public GameObject timertext;
        public bool start;
    }

    [System.Serializable]
    public struct Ingredients
    {

        public Sprite ingredientsprite;
        public EveryItem item;
        public Catagory catagory;
        public int quantity;
    }


    public Recipe[] Recipes;

    public bool showtime;

    public timer time;

    public ParticleSystem particle;
    private ParticleSystem.EmissionModule emit;

    /// <summary>
    /// Ratio used to derive the fill amount: in Start it is remaining over total time, and in Timer
    /// it is total over remaining.
    /// </summary>
    float tempprogress;

    /// <summary>
    /// Set once a Timer chain has been started by bakeRecipe, so a second bake cannot start a
    /// second chain; cleared when the countdown ends.
    /// </summary>
    bool timeStarted;

    void Start()
    {
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        store = gm.store;
        file = store.file;

        // Children are found by index, so the prefab order matters: child 0 is the camera anchor,
        // and child 1 is the canvas holding the dish image (child 0) and the fill bar's parent
        // (child 1).
        old_pos = transform.localPosition;
        Machine_cam_Pos = transform.GetChild(0).gameObject;
        canvas = transform.GetChild(1).gameObject;
        dish_image = canvas.transform.GetChild(0).GetComponent<Image>();
        fill = canvas.transform.GetChild(1).GetChild(0).GetComponent<Image>();
        dish_image.gameObject.SetActive(false);
        fill.transform.parent.gameObject.SetActive(false);

        scroll = gm.scroll;
        camera = Camera.main.gameObject;

        player = gm.GetComponent<Player>();

        // Kept so the touch shake can tween the scale back to this value afterwards.
        size = transform.localScale;

        path[0] = dish_image.rectTransform.localPosition;
        path[0].y += height;
        path[1] = dish_image.rectTransform.localPosition;


        if (particle)
            emit = particle.emission;


        // The bare key acts as a marker that this station has saved data; the else branch writes
        // it along with default values on first run.
        if (PlayerPrefs.HasKey("Machines" + id + o_id))
        {
            cooking = file.LoadBool("Machines" + id + o_id + "cooking");
            pick = file.LoadBool("Machines" + id + o_id + "pick");






            if (cooking)
            {
                // The saved time is the start of baking, so the finish time is that start plus the
                // recipe's duration.
                recipeBtn = file.Load("Machines" + id + o_id + "recipe");
                TimeSpan t = TimeSpan.FromSeconds(Recipes[recipeBtn].Time);
                DateTime time = DateTime.FromBinary(System.Convert.ToInt64(file.LoadString("Machines" + id + o_id + "time")));
                time = time.Add(t);


                if (GetComponent<Animator>())
                    GetComponent<Animator>().enabled = true;

                dish_image.gameObject.SetActive(true);
                fill.transform.parent.gameObject.SetActive(true);
                dish_image.sprite = Recipes[recipeBtn].DishSprite_Pick;


                if(particle)
                    emit.enabled = true;

                fill.fillAmount = 0;

                // If the finish time has passed, the remaining time is set to zero; the Timer call
                // below then drops it to -1 and finishes the dish at once.
                if (time.CompareTo(System.DateTime.Now) <= 0)
                {
                    this.time.time = 0;
                    this.time.start = true;
                }
                else
                {
                    this.time.time = (float)time.Subtract(System.DateTime.Now).TotalSeconds;
                    this.time.start = true;
                    // Example: a 120 s recipe with 30 s left gives 30 / 120 = 0.25, so the bar
                    // resumes at 0.75.
                    tempprogress = (this.time.time / Recipes[recipeBtn].Time);
                    fill.fillAmount = (1 - tempprogress);
                }

                Timer();
            }

            // A dish finished but not collected is shown resting at its origin with no fill bar.
            if (pick)
            {
                recipeBtn = file.Load("Machines" + id + o_id + "recipe");
                dish_image.transform.localPosition = zero;
                dish_image.gameObject.SetActive(true);
                dish_image.sprite = Recipes[recipeBtn].DishSprite_Pick;
            }


        }
        else
        {
            PlayerPrefs.SetInt("Machines" + id + o_id, 1);
            file.SaveBool("Machines" + id + o_id + "cooking", false);
            file.SaveBool("Machines" + id + o_id + "pick", false);
            file.Save("Machines" + id + o_id + "recipe", 0);
            file.Save("Machines" + id + o_id + "time", 0);
        }


    }

    /// <summary>
    /// Opens the recipe panel for this station. It sizes the scroll list to Recipes.Length, points
    /// gm.machine and the camera at this station, then shows the recipe currently centred in the
    /// list.
    /// </summary>
    public void MachineView()
    {
        scroll.buttonLength(Recipes.Length);

        touch = true;
        gm.machineview = true;
        gm.Machine_canvas.enabled = true;
        gm.closebtn.enabled = true;
        gm.closebtn.GetComponent<Button>().onClick.AddListener(delegate { gm.MachineViewClose(); });

        gm.Machine_canvas.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = name;
        gm.Machine_canvas.transform.GetChild(0).GetChild(0).GetComponent<Image>().SetNativeSize();

        gm._Gameplay.enabled = false;
        gm.Exp.enabled = false;

        gm.camPos.Positions = gameObject;
        gm.camPos.MachineView();

        gm.machine = this;
        gm.HideObjectCanvas(0.25f);

        setRecipeSprites();
        _Recipe(scroll.minButtonNum);
    }

    /// <summary>
    /// Handles a tap on the station. After the shake it refreshes the lock badge on each recipe
    /// button; recipeLock is then left with the result for the last recipe until _Recipe sets it
    /// for the selected one. An idle station opens the panel, a cooking one shows its timer, and a
    /// finished one delivers its dish.
    /// </summary>
    public void onTouch()
    {
        transform.DOShakeScale(0.5f, strength, 3, 45).OnComplete(() => { transform.DOScale(size, 0.3f); });

        for (int x = 0; x < Recipes.Length; x++)
        {
            if (player._player.currentlevel < Recipes[x].leveltounlock)
            {
                store.Recipebtns.transform.GetChild(x).transform.GetChild(0).gameObject.SetActive(true);
                store.Recipebtns.transform.GetChild(x).transform.GetChild(0).GetChild(0).GetComponent<Text>().text = Recipes[x].leveltounlock.ToString();
                recipeLock = true;
            }
            else
            {
                store.Recipebtns.transform.GetChild(x).transform.GetChild(0).gameObject.SetActive(false);
                recipeLock = false;
            }

        }

        gm.HideObjectCanvas(0.25f);

        if (!cooking && !pick)
        {
            MachineView();
        }


        if (cooking)
        {
            gm.time.transform.GetChild(1).GetComponent<Text>().text = Recipes[recipeBtn].Name;
            gm.ShowTime();
            gm.TimeActive();
            // Counts Timer ticks, so the timer display closes after about five seconds unless
            // touched again.
            timetoshow = 5;
            gm.TimeFormat(time.time);
            showtime = true;
            // Listeners are removed first so that repeated taps do not stack SkipTime calls on the
            // shared button.
            skipTime.GetComponent<Button>().onClick.RemoveAllListeners();
            skipTime.GetComponent<Button>().onClick.AddListener(delegate { SkipTime(); });
        }
        else if (pick)
        {
            // A full store leaves pick set, so the dish can be collected on a later tap.
            if(gm.storeFull(1))
            {
                return;
            }

            gm.ShowMessage("+1 "+Recipes[recipeBtn].Name,Color.green);
            dish_image.GetComponent<Animator>().enabled = false;
            dish_image.transform.localScale = one;
            dish_image.transform.DOMove(gm.store.transform.position, 0.5f).OnComplete(() => { dish_image.transform.localPosition = zero; dish_image.gameObject.SetActive(false); }).SetEase(Ease.InBack);
            pick = false;
            file.SaveBool("Machines" + id + o_id + "pick", false);

            // Called with -1, the opposite sign from the positive ingredient quantities that
            // bakeRecipe passes to spend ingredients.
            store.itemUsed(Recipes[recipeBtn].item, -1);
        }


    }


    IEnumerator HideTime()
    {
        yield return new WaitForSeconds(40);
        showtime = false;

        gm.HideObjectCanvas(0.25f);
    }

    /// <summary>
    /// Shakes the store and removes this station's icon object.
    /// </summary>
    public void destroy()
    {
        gm.store.transform.DOShakeScale(0.5f, 1, 10, 90);
        Destroy(icon);
    }

    public void Closebtn()
    {
        for (int x = 0; x < store.ingredientsSprites.Count; x++)
        {
            store.ingredientsSprites[x].gameObject.transform.parent.gameObject.SetActive(false);
        }

        store.Ingredients_Disabel();

        gm.machineview = false;
        touch = false;
    }

    /// <summary>
    /// Shows the ingredients and lock state for recipe btn and records btn as recipeBtn for
    /// bakeRecipe. Each ingredient row shows held/needed in red when short, for example 2/3, and
    /// white otherwise, which also sets that row's readytocook flag. Rows past the recipe's
    /// ingredient count stay hidden, so store.ingredientsSprites and ingredientsQuantity need at
    /// least as many entries as the largest recipe has ingredients.
    /// </summary>
    public void _Recipe(int btn)
    {

        for (int x = 0; x < store.Recipebtns.transform.childCount; x++)
        {
            store.Recipebtns.transform.GetChild(x).DOScale(1f, 1f);
        }

        store.Recipebtns.transform.GetChild(btn).DOScale(1f, 1f);


        if (player._player.currentlevel < Recipes[btn].leveltounlock)
        {
            store.Recipebtns.transform.GetChild(btn).transform.GetChild(0).gameObject.SetActive(true);
            store.Recipebtns.transform.GetChild(btn).transform.GetChild(0).GetChild(0).GetComponent<Text>().text = Recipes[btn].leveltounlock.ToString();
            recipeLock = true;

            gm.ShowMessage("Required Level: " + Recipes[btn].leveltounlock, Color.red);
        }
        else
        {
            store.Recipebtns.transform.GetChild(btn).transform.GetChild(0).gameObject.SetActive(false);
            recipeLock = false;
        }

        store.Detail.transform.GetChild(0).gameObject.SetActive(true);
        for (int x = 0; x < store.ingredientsSprites.Count; x++)
        {
            store.ingredientsSprites[x].gameObject.transform.parent.gameObject.SetActive(false);
        }

        int quantity = 0;
        readytocook = new bool[Recipes[btn].ingredients.Length];

        for (int x = 0; x < Recipes[btn].ingredients.Length; x++)
        {

            store.ingredientsSprites[x].sprite = Recipes[btn].ingredients[x].ingredientsprite;
            store.ingredientsSprites[x].SetNativeSize();

            quantity = store.getQuantity(Recipes[btn].ingredients[x].item);
            if (quantity < Recipes[btn].ingredients[x].quantity)
            {
                store.ingredientsQuantity[x].text = ("<color=red>" + quantity + "/" + Recipes[btn].ingredients[x].quantity + "</color> " + Recipes[btn].ingredients[x].item);
            }
            else
            {
                store.ingredientsQuantity[x].text = ("<color=white>" + quantity + "/" + Recipes[btn].ingredients[x].quantity + "</color> " + Recipes[btn].ingredients[x].item);

                readytocook[x] = true;
            }

            store.ingredientsSprites[x].gameObject.transform.parent.gameObject.SetActive(true);

        }

        store.Detail.transform.GetChild(0).GetComponent<Image>().sprite = Recipes[btn].Detail;
        store.Detail.transform.GetChild(0).GetComponent<Image>().SetNativeSize();


        recipeBtn = btn;
    }

    /// <summary>
    /// Hides every recipe button, then shows and fills the first Recipes.Length of them with dish
    /// sprites; the list needs at least that many children.
    /// </summary>
    public void setRecipeSprites()
    {
        for (int x = 0; x < store.Recipebtns.transform.childCount; x++)
        {
            store.Recipebtns.transform.GetChild(x).gameObject.SetActive(false);
        }

        for (int x = 0; x < Recipes.Length; x++)
        {
            store.Recipebtns.transform.GetChild(x).GetComponent<Image>().sprite = Recipes[x].DishSprite;
            store.Recipebtns.transform.GetChild(x).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Does nothing if the station is already cooking, the selected recipe is level-locked or any
    /// ingredient is short; otherwise ingredients are consumed before the state is saved.
    /// </summary>
    public void bakeRecipe()
    {
        if (recipeLock || cooking)
        {
            return;
        }

        // readytocook comes from the last _Recipe call, so the check reflects store quantities at
        // selection time.
        for (int x = 0; x < Recipes[recipeBtn].ingredients.Length; x++)
        {
            if (!readytocook[x])
            {
                return;
            }
        }


        cooking = true;

        for (int x = 0; x < Recipes[recipeBtn].ingredients.Length; x++)
        {
            store.itemUsed(Recipes[recipeBtn].ingredients[x].item, Recipes[recipeBtn] .ingredients[x].quantity);
        }

        // Saves the start time rather than the finish time; Start and CaluclateTime add the recipe
        // duration when they load it. In testing mode the live timer runs for 2 s, but a reload
        // still uses the full recipe duration.
        file.SaveBool("Machines" + id + "" + o_id + "cooking", true);
        file.Save("Machines" + id + "" + o_id + "recipe", recipeBtn);
        file.SaveString("Machines" + id + "" + o_id + "time", System.DateTime.Now.ToBinary().ToString());
        if (gm.testing)
        {
            time.time = 2;
        }
        else
        {
            time.time = Recipes[recipeBtn].Time;
        }

        fill.transform.parent.gameObject.SetActive(true);
        dish_image.gameObject.SetActive(true);
        dish_image.transform.localPosition = zero;
        dish_image.sprite = Recipes[recipeBtn].DishSprite_Pick;
        fill.fillAmount = 0;

        if (GetComponent<Animator>())
            GetComponent<Animator>().enabled = true;

        if (particle)
            emit.enabled = true;



        // Timer reschedules itself through tween callbacks, so starting it again while a chain
        // runs would double the tick rate.
        if (!timeStarted)
        {
            print("Starting Time");

            time.start = true;

            Timer();
            timeStarted = true;
        }



        gm.ShowAd();
    }

    int count;

    /// <summary>
    /// One countdown tick, about a second long. It takes one second off the remaining time, then
    /// either finishes the dish (saving pick and clearing cooking) or tweens the fill for one
    /// second and calls itself again. The dish flips and hops when count reaches 3: on the fourth
    /// tick and then every third tick.
    /// </summary>
    public void Timer()
    {
        if (time.start)
        {
            time.time--;
            timetoshow--;

            if (time.time <= 0)
            {
                dish_image.GetComponent<Animator>().enabled = true;
                time.start = false;
                fill.transform.parent.gameObject.SetActive(false);
                gm.HideObjectCanvas(0.25f);
                cooking = false;
                pick = true;
                file.SaveBool("Machines" + id + o_id + "pick", true);
                file.SaveBool("Machines" + id + o_id + "cooking", false);
                showtime = false;

                timeStarted = false;

                if (GetComponent<Animator>())
                    GetComponent<Animator>().enabled = false;

                if(particle)
                    emit.enabled = false;
            }
            else
            {
                if (count >= 3)
                {
                    dish_image.rectTransform.DOLocalRotate(dish_image.rectTransform.localEulerAngles + rot, 0.5f);
                    dish_image.rectTransform.DOLocalPath(path, 0.5f,PathType.CatmullRom,PathMode.Sidescroller2D,10,null);

                    count = 0;
                }

                count++;

                // Example: a 60 s recipe with 45 s left gives 60 / 45 ≈ 1.333, and 1 - 1/1.333 =
                // 0.25 of the bar filled.
                tempprogress = (Recipes[recipeBtn].Time / time.time);

                fill.DOFillAmount((1 - (1 / tempprogress)), 1f).SetEase(Ease.Linear).OnComplete(() => { Timer(); });
            }

            if (timetoshow <= 0 && showtime)
            {
                gm.HideObjectCanvas(0.25f);
                showtime = false;
            }

            if (showtime)
                gm.TimeFormat(time.time);
        }
    }

    /// <summary>
    /// Works out the remaining seconds from the saved start time and the recipe duration, so time
    /// spent away counts. The result is negative when the dish finished while the app was away, and
    /// the next Timer tick then completes it.
    /// </summary>
    public void CaluclateTime()
    {
        this.time.time = 0;
        recipeBtn = file.Load("Machines" + id + o_id + "recipe");
        TimeSpan t = TimeSpan.FromSeconds(Recipes[recipeBtn].Time);
        DateTime time = DateTime.FromBinary(System.Convert.ToInt64(file.LoadString("Machines" + id + o_id + "time")));
        time = time.Add(t);

        this.time.time = (float)time.Subtract(System.DateTime.Now).TotalSeconds;
    }

    /// <summary>
    /// Only while cooking is saved; refocusing resynchronises the running countdown with the wall
    /// clock.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
        if (GameManager.isloaded)
        {
            if (hasFocus)
            {
                if (file.LoadBool("Machines" + id + "" + o_id + "cooking"))
                {
                    CaluclateTime();
                }
            }
        }
    }

    public void SkipTime()
    {
        // Costs two coins per whole remaining second: 37.6 s left is cast to 37, costing 74 coins.
        if (gm.store._store.coins >= 2 * (int)time.time)   
        {
            gm.HideObjectCanvas(0.25f);
            gm.store.addMoney(-(2 * (int)time.time));


            time.time = 0;

            // Killing the fill tween removes its OnComplete, so the direct Timer call below
            // finishes the dish without a second chain running.
            transform.parent.transform.DOKill(false);
            fill.DOKill(false);
            fill.DOFillAmount(1, time.time).SetEase(Ease.Linear);
            Timer();
        }
        else
        {
            gm.ShowMessage("Dont have enough money",Color.red);
        }   
    }
}
