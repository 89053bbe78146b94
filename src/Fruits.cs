/*
 * Runs one purchasable orchard plot through a loop of buying, watering, growing and picking, and
 * saves each state flag through file under keys built from "Fruits" plus id so that Start can
 * restore the plot. buy copies the chosen shop entry and puts the plot into the watering state.
 * check_watering measures how far the tree-base colors have moved from before toward after, and
 * calls WateringComplete, which stores a timestamp and starts GrowFuits. CaluclateTime turns that
 * timestamp into remaining seconds, and Growing counts them down once per second until the plot is
 * ripe; SkipTime can buy off the rest with coins. OnTouch acts on the state flags, and tapping a
 * ripe plot runs PickFruits and FruitAnimation, which fly the fruit objects into a basket and then
 * put them back, hidden, at their recorded positions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using DG.Tweening;

public class Fruits : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Holds the fruit catalogue; buy and Start read shop.fruits at the chosen button index.
    /// </summary>
    public Shop shop;
    /// <summary>
    /// Every saved key for this plot is "Fruits" + id + a suffix, so two plots with the same id
    /// would share saved state.
    /// </summary>
    public int id;
    /// <summary>
    /// Number of Growing ticks the timer panel stays open; OnTouch sets it to 5 and each Growing
    /// call decrements it.
    /// </summary>
    public int timetoshow;
    /// <summary>
    /// This plot's copy of the chosen shop entry; buy or Start fills Name, Quantity, TimeToGrow and
    /// fruitColor from shop.fruits.
    /// </summary>
    [Serializable]
    public struct Fruit
    {
        public EveryItem Name;
        public GameObject FruitPlane;
        public Color fruitColor;
        public float TimeToGrow;
        public int Quantity;
    }
    /// <summary>
    /// Records a fruit parent and its children's original local positions, so FruitAnimation can
    /// return the fruit objects from the basket to their places.
    /// </summary>
    [Serializable]
    public struct Fruit_pos
    {
        public Transform parent;
        public Vector3[] position;
    }
    public GameObject[] trees;
    public GameObject[] treebase;
    public GameObject[] fruits;//colorful and plane fruits
    public GameObject[] particles;
    public GameObject Quad;
    public GameObject Icon;
    public GameObject WatringQuadParent;
    public GameObject Mesh;
    public GameObject Tree;
    public Material WetGround;
    public Material Ground;
    /// <summary>
    /// Holds the quads spawned by CreateGrid so DestroyGrid can remove them.
    /// </summary>
    List<GameObject> Fruit_quads = new List<GameObject>();
    /// <summary>
    /// Each of these flags has a saved bool under the same suffix. watering means the plot is
    /// waiting for water, growing means the countdown is running, and ripe means the fruit can be
    /// picked.
    /// </summary>
    public bool ready;
    public bool ripe;
    public bool growing;
    public bool watering;
    public bool bought;
    public bool pick;
    public bool timetoshowflag;
    GameObject[] pickedfruits = new GameObject[4];
    GameManager gm;
    public GameObject Fru_cam_Pos;
    public GameObject icon;
    public GameObject Leaves;
    public GameObject outline;
    public ParticleSystem particle;
    /// <summary>
    /// Emission of particle; it is turned on when the fruit is ripe and off when picking starts.
    /// </summary>
    ParticleSystem.EmissionModule em;
    GameObject leave;
    public Fruit fruit;

    public bool showtime = false;
    /// <summary>
    /// Seconds left until the fruit is ripe; Growing counts it down and CaluclateTime recomputes
    /// it.
    /// </summary>
    public float time;
    private float growtime;
    public Storeitems file;
    public GameObject skipTime;
    public GameObject Skiptext;
    public GameObject basket;
    /// <summary>
    /// Colors of the tree bases: watering moves them toward after, and growth fades them back to
    /// before.
    /// </summary>
    public Color before;
    public Color after;
    /// <summary>
    /// Local scale captured in Start; buy tweens back to it after its shake.
    /// </summary>
    Vector3 scale;
    Vector3 pos;
    /// <summary>
    /// The z component is zero, so the trees only rock around x and y.
    /// </summary>
    Vector3 strength = new Vector3(2, 2, 0f);
    public Fruit_pos[] fruits_pos;
    /// <summary>
    /// Index of the next free basket slot; FruitAnimation advances it once per fruit.
    /// </summary>
    int basketchilds;

    /// <summary>
    /// Stagger in seconds between one fruit's flight and the next.
    /// </summary>
    float add = 0.025f;
    float delay;
    Transform c;
    Vector3[] path = new Vector3[2];
    Vector3 zero = Vector3.zero;
    float tempscale;
    float per;
    // Use this for initialization
    void Start()
    {
#region default
        scale = transform.localScale;
        gm = GameManager.instance;
        em = particle.emission;
        em.enabled = false;
        // Records each fruit's local position before any fruit is moved into the basket, so
        // FruitAnimation can restore the layout later.
        fruits_pos = new Fruit_pos[fruits.Length];
        for (int i = 0; i < fruits.Length; i++)
        {
            fruits_pos[i].parent = fruits[i].transform;
            fruits_pos[i].position = new Vector3[fruits[i].transform.childCount];
            for (int j = 0; j < fruits[i].transform.childCount; j++)
            {
                fruits_pos[i].position[j] = fruits[i].transform.GetChild(j).localPosition;
            }
        }
#endregion
        // The marker key alone tells a first run from a later one; the field values themselves
        // live in file.
        if (PlayerPrefs.HasKey("Fruits" + id))
        {
            bought = file.LoadBool("Fruits" + id + "bought");
            if (bought)
            {
                // Each plot gets its own basket, hidden at zero scale until PickFruits grows it.
                basket = Instantiate(gm.basket);
                basket.transform.localScale = zero;
                int index = file.Load("Fruits" + id + "Index");
                // Shows the trees at full size at once and hides every fruit; GrowFuits or
                // InstantGrow then rescales the fruit to match the saved state.
                GrowTrees(0f);
                fruit.fruitColor = shop.fruits[index].fruitColor;
                for (int i = 0; i < fruits.Length; i++)
                {
                    for (int j = 0; j < fruits[i].transform.childCount; j++)
                    {
                        fruits[i].transform.GetChild(j).GetComponent<MeshRenderer>().material.color = fruit.fruitColor;
                    }
                }
                for (int i = 0; i < particles.Length; i++)
                {
                    particles[i].GetComponent<ParticleSystem>().maxParticles = 200;
                }
                fruit.Name = shop.fruits[index].Name;
                fruit.Quantity = shop.fruits[index].Quantity;
                fruit.TimeToGrow = shop.fruits[index].TimeToGrow;
                ready = file.LoadBool("Fruits" + id + "ready");
                ripe = file.LoadBool("Fruits" + id + "ripe");
                growing = file.LoadBool("Fruits" + id + "growing");
                watering = file.LoadBool("Fruits" + id + "watering");
                pick = file.LoadBool("Fruits" + id + "pick");
                // GrowFuits recomputes the remaining time from the saved watering timestamp, so
                // time spent while the game was closed still counts.
                if (growing)
                {
                    GrowFuits();
                }
                // A ripe plot shows its fruit at full size over one second, with particles on.
                if (ripe)
                {
                    growtime = 0f;
                    em.enabled = true;
                    InstantGrow(1f);
                }
            }
            else
            {
                file.SaveBool("Fruits" + id + "bought", false);
            }
        }
        else
        {
            // On a first run this writes the marker key, false for every flag and an empty
            // timestamp.
            PlayerPrefs.SetInt("Fruits" + id, 1);
            file.SaveBool("Fruits" + id + "bought", false);
            file.SaveBool("Fruits" + id + "ready", false);
            file.SaveBool("Fruits" + id + "ripe", false);
            file.SaveBool("Fruits" + id + "growing", false);
            file.SaveBool("Fruits" + id + "watering", false);
            file.SaveBool("Fruits" + id + "pick", false);
            file.SaveString("Fruits" + id + "time", string.Empty);
        }
    }
    public void check_watering()
    {
        // Each tree base adds the mean of its three channel positions between before and after,
        // which InverseLerp clamps to 0..1, and progress is the average over all bases. Example:
        // two bases at 0.9 and 0.7 give progress 0.8, which meets the normal threshold.
        float threshold = 0f;
        float progress = 0;
        for (int i = 0; i < treebase.Length; i++)
        {
            Color color = treebase[i].GetComponent<MeshRenderer>().material.color;
            float rfactor = Mathf.InverseLerp(before.r, after.r, color.r);
            float gfactor = Mathf.InverseLerp(before.g, after.g, color.g);
            float bfactor = Mathf.InverseLerp(before.b, after.b, color.b);
            float value = (rfactor + gfactor + bfactor) / 3f;
            progress += value;
        }
        progress = progress / treebase.Length;
        // In testing mode watering counts as done at a tenth of the way.
        if (gm.testing)
        {
            threshold = 0.1f;
        }
        else
        {
            threshold = 0.8f;
        }
        // The value passed on can go above 1 once progress passes the threshold.
        gm.PercentageWater(progress / threshold);
        if (progress >= threshold)
        {
            WateringComplete();
        }
    }
    public void WateringComplete()
    {
        Invoke("HideCharacter", 2f);
        watering = false;
        gm.Camera.GetComponent<RotateAround>().target = null;
        growing = true;
        file.SaveBool("Fruits" + id + "growing", true);
        gm.Done();
        ready = false;
        file.SaveBool("Fruits" + id + "ready", false);
        file.SaveBool("Fruits" + id + "watering", false);
        gm.ShowMessage("Watering Completed", Color.green);
        // CaluclateTime later parses this timestamp to find the remaining grow time, including
        // after a restart.
        file.SaveString("Fruits" + id + "time", System.DateTime.Now.ToString());
        // time is set here, but GrowFuits, invoked 1.2 s later, replaces it with the value derived
        // from the saved timestamp.
        if (gm.testing)
        {
            time = 3.5f;
        }
        else
        {
            time = fruit.TimeToGrow;
        }
        growtime = time;
        // After 2.5 s the plot's own collider is enabled again and OnTouch opens the grow timer
        // panel.
        StartCoroutine(wait(false, 2.5f));
        Invoke("OnTouch", 2.5f);
        // Snaps the bases to the watered color; DOKill first stops any fade that is still running.
        for (int i = 0; i < treebase.Length; i++)
        {
            treebase[i].GetComponent<MeshRenderer>().material.color = after;
            treebase[i].GetComponent<MeshRenderer>().material.DOKill();
            treebase[i].GetComponent<MeshRenderer>().material.DOColor(after, 1f);
        }
        // This loop runs over trees.Length but also indexes treebase, so both arrays need the same
        // length.
        for (int i = 0; i < trees.Length; i++)
        {
            treebase[i].GetComponent<BoxCollider>().enabled = false;
            trees[i].GetComponentInChildren<CapsuleCollider>().enabled = false;
        }
        gm.PercentageWater(0f);
        Invoke("GrowFuits", (1f + 0.2f));
    }
    public void HideCharacter()
    {
        gm.Character.SetActive(false);
    }
    public void OnTouch()
    {
        if (!bought)
        {
            gm.HideObjectCanvas(0.25f);
            gm.ShowLock(this.transform);
            return;
        }
        // Each particle index also selects a tree, so there must be no more particle systems than
        // trees.
        for (int i = 0; i < particles.Length; i++)
        {
            ShakeTree(trees[i].transform);
            particles[i].GetComponent<ParticleSystem>().Emit(10);
        }
        gm.HideObjectCanvas(0.25f);
        // Registers this plot with gm and the camera, so that shared UI and camera code act on it.
        gm.fruit = this;
        Fru_cam_Pos = this.gameObject.transform.GetChild(0).gameObject;
        gm.Camera.GetComponent<SetPosition>().field = this.gameObject;
        if (watering)
        {
            gm.WaterTrees();
        }
        else if (ripe)
        {
            // When the store is full the pick is refused and the fruit stays ripe.
            if (gm.storeFull(fruit.Quantity))
            {
                return;
            }
            PickFruits();
        }
        else if (growing)
        {
            //Show time to Ripe the fruit
            gm.ShowTime();
            gm.time.transform.GetChild(1).GetComponent<Text>().text = fruit.Name.ToString();
            gm.TimeFormat(time);
            // The panel stays open for five Growing ticks, about five seconds.
            timetoshow = 5;
            timetoshowflag = true;
            gm.TimeActive();
            showtime = true;
            // Clearing the listeners first keeps repeated taps from stacking several SkipTime
            // calls.
            skipTime.GetComponent<Button>().onClick.RemoveAllListeners();
            skipTime.GetComponent<Button>().onClick.AddListener(SkipTime);
        }
    }
    public void ShakeTree(Transform tree)
    {
        // DOKill stops a shake left over from an earlier tap. Rotation is zeroed when the shake
        // starts and eased back to zero when it ends, so repeated shakes don't leave the tree
        // tilted.
        tree.DOKill();
        tree.DOShakeRotation(1f, strength, 7, 90f).SetEase(Ease.OutQuad).OnStart(() => { tree.transform.eulerAngles = zero; }).OnComplete(() => { tree.DOLocalRotate(zero, 0.25f); });
    }
    public void PickFruits()
    {
        gm.ShowMessage("+" + fruit.Quantity + " " + fruit.Name, Color.green);
        gm.store.itemUsed(fruit.Name, -fruit.Quantity);
        ripe = false;
        file.SaveBool("Fruits" + id + "ripe", false);
        // The saved watering flag becomes true now, while the in-memory flag waits for
        // FruitAnimation, so a reload after picking starts in the watering state.
        file.SaveBool("Fruits" + id + "watering", true);
        for (int i = 0; i < treebase.Length; i++)
        {
            treebase[i].GetComponent<MeshRenderer>().material.color = before;
            treebase[i].GetComponent<MeshRenderer>().material.DOKill();
        }
        // Fruit is set back to full size because it flies into the basket next; this loop also
        // indexes fruits by treebase length.
        for (int i = 0; i < treebase.Length; i++)
        {
            for (int j = 0; j < fruits[i].transform.childCount; j++)
            {
                fruits[i].transform.GetChild(j).DOKill();
                fruits[i].transform.GetChild(j).DOScale(1f, 0f);
            }
        }
        // The basket appears 2.5 units back on both x and z from this plot.
        pos = transform.position;
        pos.x -= 2.5f;
        pos.z -= 2.5f;
        basketchilds = 0;
        // Exactly four trees are shaken, so trees needs at least four entries.
        trees[0].transform.DOShakeRotation(1f, strength, 7, 90f).SetEase(Ease.OutQuad);
        trees[1].transform.DOShakeRotation(1f, strength, 7, 90f).SetEase(Ease.OutQuad);
        trees[2].transform.DOShakeRotation(1f, strength, 7, 90f).SetEase(Ease.OutQuad);
        trees[3].transform.DOShakeRotation(1f, strength, 7, 90f).SetEase(Ease.OutQuad);
        // The zero-duration tweens hide and place the basket at once; it then grows in for 1.25 s
        // before the fruit flight starts.
        basket.transform.DOScale(0, 0f);
        basket.transform.DOMove(pos, 0f).OnComplete(() =>
        {
            basket.transform.DOScale(1f, 1.25f).OnComplete(() => { FruitAnimation(fruits); });
        });
    }
    public void FruitAnimation(GameObject[] fruit_parent)
    {
        int count = 0;
        delay = 0f;
        for (int i = 0; i < fruit_parent.Length; i++)
        {
            // The count is read before the loop because each pass moves child 0 out of the parent,
            // so GetChild(0) visits every fruit in order.
            count = fruit_parent[i].transform.childCount;
            for (int j = 0; j < count; j++)
            {
                c = fruit_parent[i].transform.GetChild(0);
                // Each fruit moves under basket child 1 and copies the scale and rotation of slot
                // basketchilds under child 0, so the basket needs at least as many slots as there
                // are fruits.
                c.SetParent(basket.transform.GetChild(1));
                c.DOScale(basket.transform.GetChild(0).GetChild(basketchilds).localScale, 0.25f).SetDelay(delay);
                c.DOLocalRotate(basket.transform.GetChild(0).GetChild(basketchilds).localEulerAngles, 0.25f).SetDelay(delay);
                // The path is a hop: first the midpoint of start and slot, lifted one unit above
                // the start height, then the slot itself. Example: start (0,0,0) and slot (2,0,2)
                // give (1,1,1), then (2,0,2).
                path[0] = (c.transform.localPosition + basket.transform.GetChild(0).GetChild(basketchilds).localPosition) / 2f;
                path[0].y = c.transform.localPosition.y + 1f;
                path[1] = basket.transform.GetChild(0).GetChild(basketchilds).localPosition;
                c.DOLocalPath(path, 2f, PathType.CatmullRom, PathMode.Full3D, 10, null).SetEase(Ease.OutBounce, 2f, 2f).SetDelay(delay);
                // Each fruit starts 0.025 s after the one before, so the fourth fruit starts at
                // 0.075 s.
                delay += add;
                basketchilds++;
            }
        }
        // Setting watering here puts the plot straight back into the watering step for the next
        // tap.
        watering = true;
        em.enabled = false;

        // The basket waits for the 2 s flights plus the stagger, then travels to the store over 2
        // s.
        basket.transform.DOMove(gm.store.transform.position, 2f).SetEase(Ease.OutQuad).SetDelay(delay + 2f).OnComplete(() =>
        {
            basketchilds = 0;
            // Fruit comes back in the order it left. Each pass takes the first remaining child of
            // the container and leaves it at zero scale at its recorded position, where it stays
            // hidden until a later growth call scales it up.
            for (int i = 0; i < fruits_pos.Length; i++)
            {
                for (int j = 0; j < fruits_pos[i].position.Length; j++)
                {
                    c = basket.transform.GetChild(1).GetChild(0);
                    c.SetParent(fruits_pos[i].parent);
                    c.localScale = zero;
                    c.localEulerAngles = zero;
                    c.localPosition = fruits_pos[i].position[j];
                }
            }
        });
    }
    IEnumerator DestroyLeaves()
    {
        leave = Instantiate(Leaves, Vector3.zero, Quaternion.identity);
        leave.transform.parent = transform;
        leave.transform.localEulerAngles = new Vector3(180, 0, 0);
        // The leaves are placed 3 units toward negative x, 3 toward positive z and 8 up from
        // FruitPlane, and are flipped upside down.
        leave.transform.position = new Vector3(fruit.FruitPlane.transform.position.x - 3f, fruit.FruitPlane.transform.position.y + 8f, fruit.FruitPlane.transform.position.z + 3f);
        leave.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        yield return new WaitForSeconds(0f);
    }
    IEnumerator HideTime()
    {
        // Clears the timer panel after 35 seconds.
        yield return new WaitForSeconds(35f);
        showtime = false;
        gm.HideObjectCanvas(0.25f);

    }
    IEnumerator destroy(GameObject icon, float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(icon);
    }
    /// <summary>
    /// Removes the watering quads made by CreateGrid and switches the ground mesh to the wet
    /// material.
    /// </summary>
    public void DestroyGrid()
    {
        for (int i = 0; i < Fruit_quads.Count; i++)
        {
            Destroy(Fruit_quads[i]);
        }
        Mesh.GetComponent<Renderer>().material = WetGround;
        Fruit_quads.Clear();
    }
    public void Watering()
    {
        gm.camPos.Positions = this.gameObject;
        StartCoroutine(wait());
        gm.HideObjectCanvas(0.125f);
        // The watering character stands two units back on x and z from the plot.
        gm.Character.transform.position = new Vector3(transform.position.x - 2f, transform.position.y, transform.position.z - 2f);
        gm.Character.transform.rotation = new Quaternion(0, 180, 0, 0);
        gm.Character.SetActive(true);
        gm.camPos.changeWatering();
        // The plot's own collider turns off after 0.2 s, and the base and tree colliders that
        // WateringComplete disables are turned back on.
        StartCoroutine(wait(true, 0.2f));
        gm.PercentageWater(0f);
        for (int i = 0; i < trees.Length; i++)
        {
            treebase[i].GetComponent<BoxCollider>().enabled = true;
            trees[i].GetComponentInChildren<CapsuleCollider>().enabled = true;
        }
    }
    /// <summary>
    /// With flag true the plot's BoxCollider is disabled after the delay; with flag false it is
    /// enabled.
    /// </summary>
    IEnumerator wait(bool flag, float time)
    {
        yield return new WaitForSeconds(time);
        GetComponent<BoxCollider>().enabled = !flag;
    }
    IEnumerator wait()
    {
        yield return new WaitForSeconds(0.7f);
    }
    public void CreateGrid()
    {
        float y = -0.48f;
        float x = -0.48f;
        // Steps of 0.1 from 0.45 toward -0.45 on both axes lay 0.1-wide quads across a unit
        // square. Each quad's texture offset is its position shifted by 0.45, so the offsets start
        // at 0.9 and fall toward 0.
        for (float i = 0.45f; i >= -0.45f; i -= 0.1f)
        {
            for (float j = 0.45f; j >= -0.45f; j -= 0.1f)
            {
                GameObject g = Instantiate(Quad, new Vector3(i, j, -0.001f), Quaternion.identity);
                g.gameObject.tag = "Fruit";
                g.transform.parent = WatringQuadParent.transform;
                g.transform.localScale = new Vector3(0.1f, 0.1f);
                g.transform.localRotation = Quaternion.identity;
                g.transform.localPosition = new Vector3(i, j, -0.001f);
                g.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector3(i + 0.45f, j + 0.45f));
                Fruit_quads.Add(g);
                x += 0.05f;
            }
            y += 0.05f;
            x = 0f;
        }
        // Marks the plot ready and saves that flag.
        ready = true;
        file.SaveBool("Fruits" + id + "ready", true);
    }
    /// <summary>
    /// Recomputes the remaining time, then starts the once-per-second countdown.
    /// </summary>
    public void GrowFuits()
    {
        CaluclateTime();
        Growing();
    }
    /// <summary>
    /// Starts the growth visuals at the fraction given by scale and animates them to full over time
    /// seconds, so they arrive when the countdown ends. The bases begin at Lerp(after, before,
    /// scale) and fade to before; each fruit begins at scale and grows to 1.
    /// </summary>
    public void Grow(float scale, float time)
    {
        Vector3 s = new Vector3(scale, scale, scale);
        for (int i = 0; i < treebase.Length; i++)
        {
            treebase[i].GetComponent<MeshRenderer>().material.color = Color.Lerp(after, before, scale);
            treebase[i].GetComponent<MeshRenderer>().material.DOKill();
            treebase[i].GetComponent<MeshRenderer>().material.DOColor(before, time);
        }
        for (int i = 0; i < treebase.Length; i++)
        {
            for (int j = 0; j < fruits[i].transform.childCount; j++)
            {
                fruits[i].transform.GetChild(j).localScale = s;
                fruits[i].transform.GetChild(j).DOKill();
                fruits[i].transform.GetChild(j).DOScale(1f, time);
            }
        }
    }
    /// <summary>
    /// Runs once per second by invoking itself again while time stays above zero; when time drops
    /// to zero or below, the plot turns ripe and that is saved. Example: time 2.5 ticks to 1.5,
    /// then 0.5, and the third call reaches -0.5 and ripens. Once growing is false the chain stops.
    /// </summary>
    public void Growing()
    {
        if (growing)
        {
            timetoshow--;
            time--;
            if (time <= 0f)
            {
                print("Time zero");
                InstantGrow(0.25f);
                showtime = false;
                gm.HideObjectCanvas(0.25f);
                growing = false;
                file.SaveBool("Fruits" + id + "growing", false);
                ripe = true;
                file.SaveBool("Fruits" + id + "ripe", true);
                em.enabled = true;
            }
            else
            {
                Invoke("Growing", 1f);
            }
            // Closes the timer panel when its five-tick window runs out; while it is open, the
            // shown time is refreshed.
            if (timetoshow <= 0 && showtime)
            {
                showtime = false;
                gm.HideObjectCanvas(0.25f);
            }
            if (showtime)
            {
                gm.TimeFormat(time);
            }
        }
    }

    /// <summary>
    /// Remaining seconds are the saved timestamp plus TimeToGrow minus now, and the growth visuals
    /// are set to match. Example: watered 240 s ago with TimeToGrow 600 gives time 360, per 0.6 and
    /// tempscale 0.4, so Grow(0.4, 360) starts the fruit at 40% size.
    /// </summary>
    public void CaluclateTime()
    {
        time = 0f;
        TimeSpan growSpan = TimeSpan.FromSeconds(fruit.TimeToGrow);
        DateTime now = DateTime.Now;
        // The timestamp was written with DateTime.Now.ToString and is read back with
        // DateTime.Parse.
        DateTime date = DateTime.Parse(file.LoadString("Fruits" + id + "time"));
        time = (float)date.Add(growSpan).Subtract(now).TotalSeconds;
        // Past the end time, time becomes zero and the next Growing tick ripens the plot.
        if (now.CompareTo(date.Add(growSpan)) >= 0)
        {
            time = 0f;
            per = time / fruit.TimeToGrow;
            tempscale = 1f - (1f * per);
            if (tempscale > 1f)
            {
                tempscale = 1f;
            }
            else if (tempscale < 0f)
            {
                tempscale = 0f;
            }
        }
        else if (time > 0f)
        {
            // A remaining time above TimeToGrow, as when the clock is behind the saved time, is
            // capped at the full duration.
            if (time > fruit.TimeToGrow)
            {
                time = fruit.TimeToGrow;
            }
            per = time / fruit.TimeToGrow;
            tempscale = 1f - (1f * per);
            if (tempscale > 1f)
            {
                tempscale = 1f;
            }
            else if (tempscale < 0f)
            {
                tempscale = 0f;
            }
            Grow(tempscale, time);
        }
        else if (time < 0f)
        {
            time = 0f;
        }
    }
    void OnApplicationFocus(bool hasFocus)
    {
        // Recomputes only after GameManager has loaded and while the saved flag says the plot is
        // growing, so time spent away counts; the running Growing loop then continues from the new
        // time.
        if (GameManager.isloaded)
        {

            if (hasFocus && file.LoadBool("Fruits" + id + "growing"))
            {
                CaluclateTime();
            }
        }
    }
    public bool buy()
    {
        // Returns false for a plot that is already bought; otherwise sets up the chosen shop entry
        // and returns true.
        if (bought)
        {
            return false;
        }
        // gm is looked up here in case buy runs before Start has set it.
        if (!gm)
        {
            gm = GameObject.FindObjectOfType<GameManager>();
        }
        gm.onWork = false;
        transform.DOShakeScale(0.5f, 1f, 10, 90f);
        transform.DOScale(scale, 0.5f).SetDelay(0.6f);
        file.SaveBool("Fruits" + id + "bought", true);
        // Saves the selected shop index so Start can rebuild the same fruit later.
        file.Save("Fruits" + id + "Index", shop.pressedbtn);
        fruit.fruitColor = shop.fruits[shop.pressedbtn].fruitColor;
        basket = Instantiate(gm.basket);
        basket.transform.localScale = zero;
        for (int i = 0; i < fruits.Length; i++)
        {
            for (int j = 0; j < fruits[i].transform.childCount; j++)
            {
                fruits[i].transform.GetChild(j).GetComponent<MeshRenderer>().material.color = fruit.fruitColor;
            }
        }
        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].GetComponent<ParticleSystem>().maxParticles = 200;
        }

        // A newly bought plot starts in the watering state.
        watering = true;
        file.SaveBool("Fruits" + id + "watering", true);
        fruit.Name = shop.fruits[shop.pressedbtn].Name;
        file.SaveBool(fruit.Name.ToString() + id, false);
        fruit.Quantity = shop.fruits[shop.pressedbtn].Quantity;
        fruit.TimeToGrow = shop.fruits[shop.pressedbtn].TimeToGrow;
        // The saved bought flag is true at once, but the in-memory flag turns true only two
        // seconds later via EnableTouch, so OnTouch shows the lock until then.
        Invoke("EnableTouch", 2f);
        GrowTrees(2f);
        gm.DefaultTouch();
        return true;
    }
    /// <summary>
    /// Activates the first child, which OnTouch also uses as the camera position, shows the bases,
    /// scales the trees to full over time seconds and hides every fruit at once.
    /// </summary>
    public void GrowTrees(float time)
    {
        transform.GetChild(0).gameObject.SetActive(true);
        for (int i = 0; i < treebase.Length; i++)
        {
            treebase[i].SetActive(true);
            trees[i].transform.DOScale(1f, time);
            for (int j = 0; j < fruits[i].transform.childCount; j++)
            {
                fruits[i].transform.GetChild(j).DOScale(0f, 0f);
            }
        }
    }
    public void EnableTouch()
    {
        bought = true;
    }
    /// <summary>
    /// Only plots that aren't bought get the highlight, placed as a child just in front on local z.
    /// </summary>
    public void Outline()
    {
        if (bought)
        {
            return;
        }
        outline = Instantiate(gm.Outline, transform.position, Quaternion.identity);
        outline.transform.parent = transform;
        outline.transform.localEulerAngles = zero;
        outline.transform.localPosition = new Vector3(0, 0, -0.001f);
    }
    public void DestroyOutline()
    {
        Destroy(outline);
    }
    public void SkipTime()
    {
        // Costs two coins per whole remaining second, because the cast drops the fraction: 37.8 s
        // left costs 74. Paying ripens the plot at once, and the next Growing tick sees growing
        // false and stops.
        if (gm.store._store.coins >= 2 * (int)time)
        {
            gm.HideObjectCanvas(0.25f);
            gm.store.addMoney(-(2 * (int)time));
            time = 0f;
            InstantGrow(0.25f);
            growing = false;
            file.SaveBool("Fruits" + id + "growing", false);
            ripe = true;
            file.SaveBool("Fruits" + id + "ripe", true);
        }
        else
        {
            gm.ShowMessage("Dont have enough money", Color.red);
        }
    }
    /// <summary>
    /// Shows the fruit fully grown over time seconds: the bases jump to after and fade to before,
    /// every fruit grows to full scale, and particles turn on.
    /// </summary>
    public void InstantGrow(float time)
    {
        for (int i = 0; i < treebase.Length; i++)
        {
            treebase[i].GetComponent<MeshRenderer>().material.color = after;
            treebase[i].GetComponent<MeshRenderer>().material.DOKill();
            treebase[i].GetComponent<MeshRenderer>().material.DOColor(before, time);
        }
        for (int i = 0; i < treebase.Length; i++)
        {
            for (int j = 0; j < fruits[i].transform.childCount; j++)
            {
                fruits[i].transform.GetChild(j).DOKill();
                fruits[i].transform.GetChild(j).DOScale(1f, time);
            }
        }
        em.enabled = true;
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks are ignored while gm.onWork is set.
        if (gm.onWork)
        {
            return;
        }
        // A click counts as a tap only when TouchCamera reports downtime below 0.2.
        if (gm.Camera.GetComponent<TouchCamera>().downtime < 0.2f)
        {
            OnTouch();
        }
    }
}
