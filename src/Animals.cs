/*
 * Drives one animal pen through a saved cycle. Once bought, it waits for seed (seeding), then
 * counts down while producing (giving), then holds produce to collect (pick), and after that it
 * goes back to seeding. Each flag and the start time are written through Storeitems under keys
 * made of "Animals" plus id. Start rebuilds the state from those keys and works out the remaining
 * countdown from the saved wall-clock start. A tap reaches OnTouch through OnPointerClick,
 * FeedingDone runs from the shared seeding button, ShowTime re-invokes itself every second until
 * the countdown ends, and Pick chains basket tweens into PickAnimation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class Animals : MonoBehaviour, IPointerClickHandler
{
	DateTime datetime;
    public int id;
	public Animal animal;
	public Shop shop;
	public Storeitems file;
	public bool bought;
	/// <summary>
	/// Phase flags: Buy sets seeding, FeedingDone moves to giving, ShowTime moves to pick when time
	/// runs out, and Pick saves seeding again.
	/// </summary>
	public bool seeding;
	public bool giving;
	public bool pick;
	GameManager gm;
	public GameObject Icon;
	public GameObject icon;
	public GameObject outline;
	public GameObject Particle;
	GameObject particle;
	/// <summary>
	/// Seconds left in the giving countdown; each ShowTime call subtracts one.
	/// </summary>
	public float time;
	public bool showtime;
	/// <summary>
	/// While showtime is set, the timer panel is refreshed; timetoshow counts ShowTime calls, so
	/// the panel closes about five ticks after OnTouch opens it.
	/// </summary>
	public int timetoshow;
	Vector3 zero=Vector3.zero;
	public Transform basket;
	/// <summary>
	/// Scale the basket has in the scene; Start shrinks the basket to zero and Pick grows it back
	/// to this value.
	/// </summary>
	Vector3 basketscale;
	public Transform drop_parent;
	Vector3 pos;
    public Transform pickableparent;
    public Transform[] pickable;
    public Transform[] pickable_pos;
    Transform picking;
    float delay;
    /// <summary>
    /// Gap in seconds between the start times of successive pickable tweens in PickAnimation.
    /// </summary>
    float add=0.1f;
    /// <summary>
    /// Waypoint buffer for DOPath; each loop pass in PickAnimation fills all three points.
    /// </summary>
    Vector3[] path=new Vector3[3];
    DOTween myTween;
    DateTime oldtime;
    // Use this for initialization
    void Start()
    {
        // Found by object name, so an object named GameManager must exist when Start runs.
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        Icon = gm.Icon;

        basketscale = basket.localScale;
        basket.DOScale(0, 0);

        // The bare "Animals"+id key marks that defaults have been written; if it is missing, this
        // is the first launch.
        if (PlayerPrefs.HasKey("Animals" + id))
        {
            bought = file.LoadBool("Animals" + id + "bought");
            if (bought)
            {
                // Index into shop.animal saved at purchase; the fields copied from it are the same
                // ones Buy copies.
                int i = file.Load("Animals" + id + "Index");
                animal.Name = shop.animal[i].Name;
                animal.item = shop.animal[i].item;

                animal.animal1.SetActive(true);
                animal.seedquantity = shop.animal[i].seedquantity;
                animal.quantity = shop.animal[i].quantity;
                animal.seed = shop.animal[i].seed;
                animal._seed = shop.animal[i]._seed;
                animal.timetogive = shop.animal[i].timetogive;
                animal.Icon = shop.animal[i].Icon;

                seeding = file.LoadBool("Animals" + id + "seeding");
                giving = file.LoadBool("Animals" + id + "giving");
                pick = file.LoadBool("Animals" + id + "pick");
                // Remaining time is the saved start plus timetogive minus now, clamped at 0.
                // Example: start 10:00:00, timetogive 300, now 10:02:00 leaves 180 seconds. With 0
                // left, the first tick a second later takes time below zero and switches to pick.
                if (giving)
                {

                    animal.feed1.Feed(0);

                    // Reads the text FeedingDone saved with DateTime.Now.ToString(); both calls
                    // use the current culture's format.
                    oldtime= DateTime.Parse(file.LoadString("Animals" + id + "time"));
                    TimeSpan givingSpan = TimeSpan.FromSeconds(animal.timetogive);
                    if (DateTime.Now.CompareTo(oldtime.Add(givingSpan)) >= 0)
                    {
                        time = 0;
                    }
                    else
                    {
                        time = (float)oldtime.Add(givingSpan).Subtract(DateTime.Now).TotalSeconds;
                    }
                    Invoke("ShowTime", 1);
                }
                if(pick)
                {
                    animal.feed1.Feed(0);
                }
            }
        }
        else //First Time
        {
            // First run: writes default flags so later loads find every key.
            PlayerPrefs.SetInt("Animals" + id, 1);
            file.SaveBool("Animals" + id + "bought", false);
            file.SaveBool("Animals" + id + "giving", false);
            file.SaveBool("Animals" + id + "pick", false);
            file.SaveBool("Animals" + id + "seeding", false);
            file.Save("Animals" + id + "time", 0);
            file.SaveString("Animals" + id + "time", string.Empty);
        }
        // OnApplicationFocus recalculates only after this static flag is set; Animals and
        // AnimalsCart both set it at the end of Start.
        GameManager.isloaded = true;
    }

    /// <summary>
    /// The phase flags are tested one after another, not as else-if, so when FeedingDone calls back
    /// here after setting giving, the timer panel opens.
    /// </summary>
    public void OnTouch()
    {
        if (!bought)
            return;
        gm.HideObjectCanvas(0.25f);
        if (seeding)
        {
            // Feeding needs at least seedquantity of _seed in the store; with seedquantity 3 and
            // only 2 in stock, the red "Required" message is shown instead.
            if (animal.seedquantity <= gm.store.getQuantity(animal._seed))
            {
                FeedAnimal();
            }
            else
                gm.ShowMessage(animal.seedquantity + " " + animal._seed + " Required", Color.red);
        }
        if (giving)
        {
            gm.ShowTime();
            gm.time.transform.GetChild(1).GetComponent<Text>().text = animal.quantity + " " + animal.item;
            gm.TimeFormat(time);
            gm.TimeActive();
            showtime = true;
            timetoshow = 5;

            // The skip button is shared, so old listeners are removed before this pen's SkipTime
            // is added.
            gm.skipTime.GetComponent<Button>().onClick.RemoveAllListeners();
            gm.skipTime.GetComponent<Button>().onClick.AddListener(SkipTime);
        }
        if (pick)
        {
            // Picking stops here when storeFull reports the store can't take quantity more items.
            if (gm.storeFull(animal.quantity))
                return;
            Pick();
        }
    }
    public void FeedAnimal()
    {
        // The seeding button is shared as well; FeedingDone runs when the player confirms on it.
        gm.seeding.GetComponent<Button>().onClick.RemoveAllListeners();
        gm.seeding.GetComponent<Button>().onClick.AddListener(FeedingDone);
        gm.Seed(animal.seed);
    }
    public void FeedingDone()
    {
        seeding = false;
        file.SaveBool("Animals" + id + "seeding", false);
        gm.HideObjectCanvas(0.25f);
        gm.store.itemUsed(animal._seed, animal.seedquantity);
        gm.ShowMessage("-" + animal.seedquantity + " " + animal.seed.name, Color.red);
        // Test mode shortens the countdown to 5 seconds.
        if (gm.testing)
            time = 5;
        else
            time = animal.timetogive;
        giving = true;
        gm.ShowAd();
        // Starts the once-a-second tick loop; this first call already takes one second off time.
        ShowTime();
        if (animal.animal1.activeInHierarchy)
        {
            animal.feed1.Feed();
        }
        file.Save("Animals" + id + "time", (int)(DateTime.Now.TimeOfDay.TotalSeconds));
        // Start and CaluclateTime parse this string value.
        file.SaveString("Animals" + id + "time", DateTime.Now.ToString());
        file.SaveBool("Animals" + id + "giving", true);
        OnTouch();
    }
    public void Pick()
    {
        gm.ShowMessage("+" + animal.quantity + " " + animal.item, Color.green);
        pick = false;
        file.SaveBool("Animals" + id + "pick", false);
        file.SaveBool("Animals" + id + "seeding", true);
        // A negative amount adds the produce to the store, the reverse of the deduction in
        // FeedingDone.
        gm.store.itemUsed(animal.item, -animal.quantity);
        animal.feed1.emiter.enabled = false;
        //make them to go to basket
        pos = transform.position;
        // The basket is placed 2.5 units back on x and z and 7 units above the pen, snapped there
        // at zero scale, then grown over 1.25 s before the items fly in.
        pos.x -= 2.5f;
        pos.z -= 2.5f;
        pos.y += 7f;
        basket.transform.DOScale(0, 0);
        basket.transform.DOMove(pos, 0).OnComplete(() => {
            basket.transform.DOScale(basketscale, 1.25f).OnComplete(() =>
            {
                PickAnimation();
            });
        });
    }
    /// <summary>
    /// Each pickable is moved under drop_parent and follows three points: up to one unit above the
    /// basket, across at that height to its pickable_pos slot, then down into the slot. Start times
    /// step by add, so with five items the last one starts at 0.4 s.
    /// </summary>
    public void PickAnimation()
    {
        delay = 0;
        pickableparent.gameObject.SetActive(true);
        for (int i = 0; i < pickable.Length; i++)
        {
            pickable[i].SetParent(drop_parent);
            pickable[i].DOScale(pickable_pos[i].localScale, 0.25f).SetDelay(delay);
            pickable[i].DOLocalRotate(pickable_pos[i].localEulerAngles, 0.25f).SetDelay(delay);
            path[0] = pickable[i].position;
            path[0].y = basket.position.y + 1;
            path[1] = pickable_pos[i].position;
            path[1].y = path[0].y;
            path[2] = pickable_pos[i].position;
            pickable[i].DOPath(path, 1,PathType.CatmullRom,PathMode.Full3D,10).SetEase(Ease.InSine).SetDelay(delay);
            delay += add;
        }
        seeding = true;
        // The basket leaves for the store two seconds after the last item starts; when it arrives,
        // the items go back under pickableparent with reset position and rotation, ready for the
        // next harvest.
        basket.transform.DOMove(gm.store.transform.position, 2).SetEase(Ease.InSine).SetDelay(delay+2).OnComplete(()=> {
            for(int i=0;i<pickable.Length;i++)
            {
                pickable[i].SetParent(pickableparent);
                pickable[i].localPosition = zero;
                pickable[i].localEulerAngles = zero;
            }
        });
    }
    IEnumerator HideTime()
    {
        // Run as a coroutine, this closes the panel 35 seconds after it starts.
        yield return new WaitForSeconds(35);
        showtime = false;
		gm.HideObjectCanvas(0.25f);
    }
    /// <summary>
    /// One tick of the countdown, repeated with Invoke while giving; at zero it saves giving false
    /// and pick true. Apart from that, it hides the panel once timetoshow runs out and otherwise
    /// refreshes the timer text.
    /// </summary>
    public void ShowTime()
    {
        if (giving)
        {
            timetoshow--;
            time -= 1;
            if (time <= 0)
            {
                showtime = false;
				gm.HideObjectCanvas(0.25f);
                giving = false;
                file.SaveBool("Animals" + id + "giving", false);
                file.SaveBool("Animals" + id + "pick", true);
            }
            else
            {
                Invoke("ShowTime", 1);
            }
        }
        if (timetoshow <= 0 && showtime)
        {
            gm.HideObjectCanvas(0.25f);
            showtime = false;
        }
        if(showtime)
        {
			gm.TimeFormat(time);
		}
    }

    /// <summary>
    /// Not clamped, unlike Start, so a countdown that ran out while the app was away becomes
    /// negative and the next tick ends it.
    /// </summary>
    public void CaluclateTime()
    {
        time = 0;
        TimeSpan givingSpan = TimeSpan.FromSeconds(animal.timetogive);
        oldtime = DateTime.Parse(file.LoadString("Animals" + id + "time"));
        time = (float)oldtime.Add(givingSpan).Subtract(DateTime.Now).TotalSeconds;
    }
    void OnApplicationFocus(bool hasFocus)
    {
        // On regaining focus, time is corrected for the wall-clock time spent away, but only if
        // the saved giving flag is true.
        if (GameManager.isloaded&&hasFocus)
        {
            if (file.LoadBool("Animals" + id + "giving"))
            {
                CaluclateTime();
            }
        }
    }
    public void TimeFormat()
    {
        gm.TimeFormat(time);
    }
    public void destroy()
    {
        Destroy(icon);
    }
    /// <summary>
    /// Called by AnimalsCart for each animal it shows. Copies the shop entry at pressedbtn, saves
    /// its index and starts the pen in seeding. It looks up gm itself because gm is otherwise set
    /// only in Start.
    /// </summary>
    public bool Buy()
    {
        if (!gm)
        {
            gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        }
        gm.onWork = false;
        animal.Name = shop.animal[shop.pressedbtn].Name;
        animal.item = shop.animal[shop.pressedbtn].item;

        animal.animal1.SetActive(true);
        animal.seedquantity = shop.animal[shop.pressedbtn].seedquantity;
        animal.quantity = shop.animal[shop.pressedbtn].quantity;
        animal.seed = shop.animal[shop.pressedbtn].seed;
        animal._seed = shop.animal[shop.pressedbtn]._seed;
        animal.timetogive = shop.animal[shop.pressedbtn].timetogive;
        animal.Icon = shop.animal[shop.pressedbtn].Icon;
        bought = true;
        file.SaveBool("Animals" + id + "bought", bought);
        file.Save("Animals" + id + "Index", shop.pressedbtn);
        seeding = true;
        file.SaveBool("Animals" + id + "seeding", true);
        gm.DefaultTouch();
        return true;
    }
    public void Outline()
    {
        if (bought)
            return;
        // Only unbought pens get an outline; it becomes a child laid flat by the 90-degree x
        // rotation and sits just in front of the pen.
        outline = Instantiate(gm.MachineOutline, transform.position, Quaternion.identity);
        outline.transform.parent = transform;
        outline.transform.localEulerAngles = new Vector3(90, 0, 0);
        outline.transform.localPosition = new Vector3(0, 0, -0.001f);
    }
    public void DestroyOutline()
    {
        Destroy(outline);
    }
    public void SkipTime()
    {
        // Costs 2 coins per whole second left: 95.7 s truncates to 95 and costs 190. Setting time
        // to 0 and ticking ends the countdown at once.
        if (gm.store._store.coins >= 2 * (int)time)
        {
            gm.store.addMoney(-(2 * (int)time));
            time = 0;
            ShowTime();
        }
        else
        {
            gm.ShowMessage("Dont have enough money", Color.red);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (gm.onWork)
            return;
        // Only a short press (TouchCamera downtime under 0.2 s) counts as a tap, and taps are
        // ignored while gm.onWork is set.
        if (gm.Camera.GetComponent<TouchCamera>().downtime < 0.2f)
            OnTouch();
    }

    /// <summary>
    /// Per-pen copy of a shop entry; animal1 and feed1 are this pen's scene references, which the
    /// copies in Start and Buy keep.
    /// </summary>
    [Serializable]
    public struct Animal
    {
        public string Name;
        public EveryItem item;
        public GameObject animal1;
        public AnimalAI feed1;

        public float timetogive;

        public Sprite seed;
        public EveryItem _seed;
        public int seedquantity;

        public Sprite Icon;
        public int quantity;
    }
}
