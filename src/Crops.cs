/*
 * Runs one farm plot through a cycle of buy, seed, grow, harvest and pick, and saves each stage
 * flag under keys built from "Crops" plus the plot id so that Start can resume it after a restart.
 * Buying copies the chosen shop entry into the crop struct and adopts a prefab whose children
 * become the crops array. Seeding stores the start time, and growth then counts down once a second
 * through Invoke, with the remaining time recomputed from that stored start. When ripe, Harvest
 * sets up the harvester and check_harvesting collects cubes until the plot is empty. Picking flies
 * the cubes into a basket that travels to the store, and the plot then returns to seeding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class Crops : MonoBehaviour, IPointerClickHandler
{ 
    #region Variables

    /// <summary>
    /// Seconds of growth left. GrowingTime lowers it by one per tick, and growth ends once it
    /// reaches zero or below.
    /// </summary>
    public float time;
    float growtime;
    public Shop shop;
    GameManager gm;
    public GameObject Crop_cam_Pos;

    public Crop crop;

    GameObject CropsParent;
    GameObject SignBoard;
    GameObject Sign;
    GameObject outline;

    public ParticleSystem particle, seedParticle;
    ParticleSystem.EmissionModule em;

    /// <summary>
    /// Child objects of the adopted crop prefab, one per plant. Harvested and CreateCrops lay out
    /// the first 40 of them on a grid.
    /// </summary>
    GameObject[] crops;
    /// <summary>
    /// Cubes that are moved into the basket during picking. Harvested and check_harvesting fill it
    /// by index, so it needs one slot per grid cell.
    /// </summary>
    public GameObject[] harvested;
    /// <summary>
    /// ready is set while harvesting is under way and ripe once growth has finished. Together with
    /// seeding, growing and pick, these mirror the saved stage flags of the same names.
    /// </summary>
    public bool ready, ripe;
    public bool seeding = true, growing, pick;
    bool bought;
    public int id;
    public int cropsleft;
    public int totalcrops;
    /// <summary>
    /// Ticks left before GrowingTime hides the time panel. onTouch sets it to 5.
    /// </summary>
    public int timetoshow;
    public bool showtime;
    public Storeitems file;

    private DG.Tweening.Sequence CropsSequence;

    public GameObject skipTime;
    public GameObject Skiptext;

    public GameObject basket;
    public GameObject harvestedcube;
    public GameObject _cube;

    string _name;
    public Color wheat, corn, sugarcane;
    public Transform harvested_parent;
    Vector3 angle;
    /// <summary>
    /// Index of the next basket slot used by PickAnimation. It is reset to zero once the basket
    /// reaches the store.
    /// </summary>
    int basketchilds;
    float delay;
    Transform c;
    int count;
    Vector3 pos;
    float tempscale;
    float per;
    Vector3 newscale;
    Vector3 zero = Vector3.zero;
    Vector3 one = Vector3.one;
    Vector3 strength = new Vector3(2f, 2f, 0f);
    /// <summary>
    /// Extra start delay added for each cube in PickAnimation, so the cubes leave one after
    /// another.
    /// </summary>
    float add = 0.025f;

    Vector3[] path = new Vector3[2];
    Vector3 childpos = new Vector3(0f, 1f, 0f);

    #endregion

    void Start()
    {
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        Crop_cam_Pos = GetComponentInChildren<WayPointItem>().gameObject;
        CropsParent = transform.GetChild(1).gameObject;
        SignBoard = transform.GetChild(2).gameObject;
        Sign = SignBoard.transform.GetChild(0).gameObject;
        SignBoard.SetActive(false);
        em = particle.emission;
        em.enabled = false;

        // The "Crops"+id key only marks that this plot's save entries exist. On the first run, the
        // else branch writes default values for them.
        if (PlayerPrefs.HasKey("Crops" + id))
        {
            bought = file.LoadBool("Crops" + id + "bought");

            if (bought)
            {
                // Index selects the shop entry and Buy selects which prefab variant of it was
                // adopted, matching the values that buy saved.
                int index = file.Load("Crops" + id + "Index");
                int buy = file.Load("Crops" + id + "Buy");

                GameObject cropObject = shop.crops[index].crop[buy];
                cropObject.transform.parent = gameObject.transform;
                cropObject.transform.localPosition = zero;
                cropObject.transform.localScale = one;
                cropObject.transform.localEulerAngles = zero;

                crop.crop = cropObject;

                ready = file.LoadBool("Crops" + id + "ready");
                ripe = file.LoadBool("Crops" + id + "ripe");
                seeding = file.LoadBool("Crops" + id + "seeding");
                growing = file.LoadBool("Crops" + id + "growing");
                pick = file.LoadBool("Crops" + id + "pick");

                crop.Name = shop.crops[index].Name;
                crop.quantity = shop.crops[index].quantity;

                crops = new GameObject[cropObject.transform.childCount];

                harvested_parent = harvested[0].transform.parent;

                // Every plant starts at zero scale with its collider off. Growth later scales it
                // up, and Harvest turns the colliders back on.
                for (int i = 0; i < crops.Length; i++)
                {
                    crops[i] = crop.crop.transform.GetChild(i).gameObject;
                    crops[i].transform.localScale = zero;
                    crops[i].GetComponent<BoxCollider>().enabled = false;
                }

                cropObject.SetActive(true);

                basket = Instantiate(gm.basket);

                basket.transform.localScale = zero;                  

                crop.Ripe = shop.crops[index].Ripe;
                crop.seed = shop.crops[index].seed;
                crop.unRipe = shop.crops[index].unRipe;
                crop.pick = shop.crops[index].pick;
                crop.TimeToGrow = shop.crops[index].TimeToGrow;
                crop.scale = shop.crops[index].scale;

                SignBoard.SetActive(true);

                Sign.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", crop.seed.texture);

                // Resumes the saved stage. growing and ripe both rebuild the grid and rerun Grow,
                // which recomputes the remaining time from the saved start. pick rebuilds the
                // harvested cubes. Any other state falls back to waiting for seed.
                if (growing)
                {
                    SignBoard.SetActive(false);
                    CreateCrops();
                    Grow();
                }
                else if (ripe)
                {
                    SignBoard.SetActive(false);
                    CreateCrops();
                    growtime = 0.5f;
                    Grow();
                }
                else if (pick)
                {
                    SignBoard.SetActive(false);
                    Harvested();
                }
                else
                {
                    SignBoard.SetActive(true);
                    seeding = true;
                }
            }
            else
            {
                file.SaveBool("Crops" + id + "bought", false);
            }
        }
        else
        {
            PlayerPrefs.SetInt("Crops" + id, 1);
            file.SaveBool("Crops" + id + "seeding", false);
            file.SaveBool("Crops" + id + "bought", false);
            file.SaveBool("Crops" + id + "ready", false);
            file.SaveBool("Crops" + id + "harvesting", false);
            file.SaveBool("Crops" + id + "pick", false);
            file.SaveBool("Crops" + id + "ripe", false);
            file.SaveBool("Crops" + id + "growing", false);
            file.SaveString("Crops" + id + "time", string.Empty);
        }
    }

    public void Harvested()
    {
        GameObject c;
        int count = 0;

        // Five columns (j from 0.37 down to -0.37 in steps of 0.185) times eight rows (i from 0.4
        // down to -0.44 in steps of 0.12) give 40 cells, so crops and harvested must each hold at
        // least 40 entries.
        for (float j = 0.37f; j >= -0.4f; j -= 0.185f)
        {
            for (float i = 0.4f; i >= -0.45f; i -= 0.12f)
            {
                c = crops[count];
                c.gameObject.tag = "Harvest";
                c.transform.localScale = new Vector3(0.0001f, 0.0001f);
                c.transform.localRotation = Quaternion.identity;
                c.transform.Rotate(0, 270f, 90f);
                c.transform.localPosition = new Vector3(j, i, -0.001f);

                angle = c.transform.eulerAngles;
                angle.y = Random.Range(-180, 180);

                // For each plant, a harvested cube is spawned at the plant's position with a
                // random yaw and tinted by the plant's object name. Names other than the three
                // listed keep the prefab's colour.
                _cube = Instantiate(harvestedcube, c.gameObject.transform.position, Quaternion.identity);
                _cube.transform.eulerAngles = angle;
                _name = c.name;
                harvested[count] = _cube;

                switch (_name)
                {
                    case "Wheat":
                        // A DOColor with zero duration applies the colour at once.
                        _cube.GetComponentInChildren<MeshRenderer>().material.DOColor(wheat, 0f);
                        break;
                    case "Corn":
                        _cube.GetComponentInChildren<MeshRenderer>().material.DOColor(corn, 0f);
                        break;
                    case "Sugarcane":
                        _cube.GetComponentInChildren<MeshRenderer>().material.DOColor(sugarcane, 0f);
                        break;
                }

                count++;
            }
        }
    }

    IEnumerator wait()
    {
        yield return new WaitForSeconds(0.7f);

        gm.blackscreen.GetComponent<Image>().raycastTarget = true;

        // The screen fades to black over 1 s, holds for 1 s, then fades out over 0.5 s. The
        // raycast block keeps taps from reaching the world while the screen is dark.
        gm.blackscreen.GetComponent<Image>().DOFade(1f, 1f).OnComplete(() =>
        {
            gm.blackscreen.GetComponent<Image>().DOFade(0f, 0.5f).OnComplete(() =>
            {
                gm.blackscreen.GetComponent<Image>().raycastTarget = false;
            }).SetDelay(1f);
        });

        // Two seconds after the fade starts, the screen is fully black. onTouch then finds pick
        // set and starts picking out of sight.
        yield return new WaitForSeconds(2f);

        onTouch();
    }

    public void destroy()
    {
        gm.store.transform.DOShakeScale(0.3f);
    }

    public void onTouch()
    {
        // A plot that has not been bought only shows the lock prompt.
        if (!bought)
        {
            gm.HideObjectCanvas(0.125f);
            gm.ShowLock(transform);
            return;
        }

        // Registers this plot as the manager's current crop before any stage panel opens.
        gm.crop = this;
        gm.crop_id = id;

        gm.Camera.GetComponent<SetPosition>().field = gameObject;

        showtime = false;

        if (seeding)
        {
            Seeding();
        }

        // SeedingDone calls onTouch after clearing seeding and setting growing, so that call lands
        // here and opens the timer panel.
        if (growing)
        {
            gm.ShowTime();
            gm.time.transform.GetChild(1).GetComponent<Text>().text = crop.Name.ToString();
            timetoshow = 5;
            gm.TimeActive();
            showtime = true;
            gm.TimeFormat(time);
            // The skip button is shared across plots, so old listeners are dropped before this
            // plot's SkipTime is bound.
            skipTime.GetComponent<Button>().onClick.RemoveAllListeners();
            skipTime.GetComponent<Button>().onClick.AddListener(() => SkipTime());
        }

        if (ripe)
        {
            gm.HarvestCrop();
        }
        else if (pick)
        {
            // If gm.storeFull returns true for this quantity, the tap does nothing and pick stays
            // set so the plot can be picked later.
            if (gm.storeFull(crop.quantity))
            {
                return;
            }
            Pick();
        }
    }

    public void Pick()
    {
        // The stage is saved as seeding before the animation runs, so a restart during the
        // animation resumes at the seed prompt.
        pick = false;
        gm.ShowMessage("+" + crop.quantity + " " + crop.Name, Color.green);
        file.SaveBool("Crops" + id + "pick", false);
        file.SaveBool("Crops" + id + "seeding", true);
        gm.store.itemUsed(crop.Name, -crop.quantity);
        // The basket appears 5 units back along x and z from the plot. It grows from zero to scale
        // 2 in one second, and then the cubes fly in.
        pos = transform.position;
        pos.x -= 5f;
        pos.z -= 5f;

        basket.transform.DOScale(0f, 0f);
        basket.transform.DOMove(pos, 0f).OnComplete(() =>
        {
            basket.transform.DOScale(2f, 1f).OnComplete(() =>
            {
                PickAnimation();
            });
        });
    }

    public void PickAnimation()
    {
        delay = 0f;

        for (int i = 0; i < harvested.Length; i++)
        {
            c = harvested[i].transform;
            c.SetParent(basket.transform.GetChild(1));                      

            // Each cube follows a two-point Catmull-Rom path. The first point is halfway to its
            // basket slot and raised 3 units above the cube's own height. The second point is the
            // slot itself, taken from the children of basket child 0, one slot per cube.
            path[0] = (c.transform.localPosition + basket.transform.GetChild(0).GetChild(basketchilds).localPosition) / 2f;
            path[0].y = c.transform.localPosition.y + 3f ;
            path[1] = basket.transform.GetChild(0).GetChild(basketchilds).localPosition;

            c.DOLocalPath(path, 2f, PathType.CatmullRom, PathMode.Full3D, 10, null).SetEase(Ease.OutBounce, 1f, 2f).SetDelay(delay);

            // With 40 cubes, the last cube starts at 0.975 s and lands at 2.975 s. The loop ends
            // with delay at 1.0, so the basket leaves at 3.0 s, just after the last landing.
            delay += add;
            basketchilds++;
        }        

        basket.transform.DOMove(gm.store.transform.position, 2f).SetEase(Ease.OutQuad).SetDelay(delay + 2f).OnComplete(() =>
        {
            // The cubes are hidden, their inner child is reset, and they are returned under
            // harvested_parent at its origin.
            basketchilds = 0;

            for (int i = 0; i < harvested.Length; i++)
            {
                harvested[i].SetActive(false);
                harvested[i].transform.GetChild(0).localEulerAngles = zero;
                harvested[i].transform.GetChild(0).localPosition = childpos;

                harvested[i].transform.SetParent(harvested_parent);
                harvested[i].transform.localPosition = zero;
            }

            seeding = true;
            ShowSignBoard();
        });
    }

    public void ShowSignBoard()
    {
        // The board starts half a unit back on z and eases to its local origin, so it pops into
        // place. Its resting position is that origin.
        pos = SignBoard.transform.localPosition;
        pos.z -= 0.5f;
        SignBoard.transform.localPosition = pos;

        SignBoard.SetActive(true);
        SignBoard.transform.DOLocalMove(zero, 1f).SetEase(Ease.InOutBack);
    }

    public void Seeding()
    {
        gm.Seed(crop.seed);
        // The seeding button is shared, so its listeners are cleared first. Otherwise each tap
        // would stack another SeedingDone call.
        gm.seeding.GetComponent<Button>().onClick.RemoveAllListeners();
        gm.seeding.GetComponent<Button>().onClick.AddListener(() => SeedingDone());
    }

    public void SeedingDone()
    {
        seedParticle.Emit(300);
        SignBoard.SetActive(false);
        seeding = false;

        file.SaveBool("Crops" + id + "seeding", false);

        gm.HideObjectCanvas(0.25f);

        CreateCrops();

        // The current local time is stored as text. CaluclateTime parses it back to find how much
        // growth is left, even across restarts.
        file.SaveString("Crops" + id + "time", System.DateTime.Now.ToString());

        if (gm.testing)
        {
            time = 2f;
        }
        else
        {
            time = crop.TimeToGrow;
        }

        growtime = time;

        growing = true;

        file.SaveBool("Crops" + id + "growing", true);

        // Grow recomputes time from the stored start and starts the one-second countdown.
        Grow();

        // The skip label shows twice the seconds left, the same rate that SkipTime charges.
        Skiptext.GetComponent<Text>().text = (time * 2f).ToString();

        onTouch();
    }

    IEnumerator HideTime()
    {
        // After 35 seconds, the timer display is switched off and the object canvas is hidden.
        yield return new WaitForSeconds(35f);
        showtime = false;
        gm.HideObjectCanvas(0.25f);
    }

    public void Harvest()
    {
        // Only the first cropsleft plants get their colliders back. At this stage, cropsleft
        // equals the grid count set by CreateCrops.
        for (int i = 0; i < cropsleft; i++)
        {
            crops[i].GetComponent<BoxCollider>().enabled = true;
        }

        ready = true;
        gameObject.SetActive(true);
        file.SaveBool("Crops" + id + "ready", true);
        em.enabled = false;
        // The harvester is placed 6 units back on x, 7.5 units back on z and 2 units up from the
        // plot, facing 45 degrees. It is given this plot's harvested array, with its count reset
        // to zero.
        gm.Harvester.transform.localPosition = new Vector3(transform.position.x - 6f, transform.position.y + 2f, transform.position.z - 7.5f);
        gm.Harvester.transform.eulerAngles = new Vector3(0f, 45f, 0f);

        Harvester.instance.harvested = harvested;
        Harvester.instance.count = 0;

        if (!gm.Harvester.GetComponent<RCC_CarControllerV3>().engineRunning)
        {
            gm.Harvester.GetComponent<RCC_CarControllerV3>().KillOrStartEngine();
        }

        // Progress starts from zero for each harvest.
        count = 0;
        gm.Percentage(0f);
    }

    public void check_harvesting(GameObject cube)
    {
        // Each collected cube goes into the next slot of harvested, and PickAnimation later flies
        // these cubes into the basket.
        harvested[count] = cube;
        count++;

        cropsleft--;

        // Outside testing, the stage ends only when no plants remain. In testing, the limit of 100
        // exceeds the 40-cell grid, so the first cube ends the stage and the remaining plants are
        // destroyed.
        int limit = 0;

        if (gm.testing)
        {
            limit = 100;
        }
        else
        {
            limit = 0;
        }

        // Progress is the number of cubes collected over the number of plants. For example, 10 of
        // 40 gives 0.25.
        gm.Percentage((float)count /  crops.Length);

        if (cropsleft <= limit)
        {
            if (gm.testing)
            {
                for (int i = 0; i < crops.Length; i++)
                {
                    if (crops[i])
                        Destroy(crops[i]);
                }
            }

            ready = false;
            gm.Done();
            pick = true;
            ripe = false;
            gm.ShowMessage("Harvesting Completed", Color.green);

            file.SaveBool("Crops" + id + "ready", false);
            file.SaveBool("Crops" + id + "harvesting", false);
            file.SaveBool("Crops" + id + "pick", true);
            file.SaveBool("Crops" + id + "ripe", false);

            StartCoroutine(wait());
        }
    }

    public void CreateCrops()
    {
        // Places the first 40 plants on the same five-by-eight grid as Harvested, but at zero
        // scale, and sets both cropsleft and totalcrops to 40.
        cropsleft = 0;

        GameObject c;
        int count = 0;

        for (float j = 0.37f; j >= -0.4f; j -= 0.185f)
        {
            for (float i = 0.4f; i >= -0.45f; i -= 0.12f)
            {
                c = crops[count];
                c.gameObject.tag = "Harvest";
                c.transform.localScale = zero;
                c.transform.localRotation = Quaternion.identity;
                c.transform.Rotate(0, 270f, 90f);
                c.transform.localPosition = new Vector3(j, i, -0.001f);

                count++;
                cropsleft++;
            }
        }

        totalcrops = cropsleft;
    }

    public void Grow()
    {        
        // CaluclateTime runs first so that the countdown starts from the real remaining seconds.
        CaluclateTime();        

        GrowingTime();
    }

    public void GrowingTime()
    {
        // Runs once per second through Invoke. The display counter and the growth timer drop
        // together.
        timetoshow--;
        time--;

        // When time runs out, the plot turns ripe, the particle emission starts and the plants
        // tween to full scale over 0.25 s.
        if (time <= 0)
        {
            showtime = false;
            gm.HideObjectCanvas(0.25f);
            growing = false;
            file.SaveBool("Crops" + id + "growing", false);
            ripe = true;
            file.SaveBool("Crops" + id + "ripe", true);
            em.enabled = true;
            gm.HideObjectCanvas(0.25f);

            Grow(crop.scale, 0.25f);
        }
        else
        {
            // Invoke looks up the method by name, so renaming GrowingTime would stop the loop.
            Invoke("GrowingTime", 1);
        }

        // The timer panel closes on its own after the five ticks set in onTouch.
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

    public void CaluclateTime()
    {
        time = 0;
        // The growth end is the stored start time plus TimeToGrow seconds.
        System.TimeSpan growSpan = System.TimeSpan.FromSeconds(crop.TimeToGrow);

        string lasttime = file.LoadString("Crops" + id + "time");
        System.DateTime DateTimeNow = System.DateTime.Now;
        System.DateTime startTime = System.DateTime.Parse(lasttime);

        // Past the end, time stays at zero and the next GrowingTime tick turns the plot ripe.
        if (DateTimeNow.CompareTo(startTime.Add(growSpan)) >= 0)
        {
            time = 0;
            per = time / crop.TimeToGrow;
            tempscale = crop.scale - (crop.scale * per);

            if (tempscale > 1)
            {
                tempscale = 1f;
            }
            else if (tempscale < 0f)
            {
                tempscale = 0f;
            }
        }
        else
        {
            // Otherwise, time is the number of seconds left. It is capped at TimeToGrow, which it
            // can only exceed if the clock now reads earlier than the stored start.
            time = (float)startTime.Add(growSpan).Subtract(System.DateTime.Now).TotalSeconds;            

            if (time > 0)
            {
                if (time > crop.TimeToGrow)
                {
                    time = crop.TimeToGrow;
                }

                // Plants resume at the share already grown. For example, TimeToGrow 100, scale 0.8
                // and 25 s left give per 0.25 and a start scale of 0.6, clamped to 0–1, which then
                // tweens up to 0.8 over the 25 s.
                per = time / crop.TimeToGrow;
                tempscale = crop.scale - (crop.scale * per);

                if (tempscale > 1)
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
                time = 0;
            }
        }
    }

    public void Grow(float scale, float time)
    {
        newscale = new Vector3(scale, scale, scale);
        // Sets every plant to the given scale at once, then kills any running tween on it and
        // tweens it to crop.scale over time seconds. Killing first keeps an earlier growth tween
        // from overriding this one.
        for (int i = 0; i < crops.Length; i++)
        {
            crops[i].transform.localScale = newscale;
            crops[i].transform.DOKill();
            crops[i].transform.DOScale(crop.scale, time);
        }
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (GameManager.isloaded)
        {
            if (!gm.testing)
            {
                // When focus returns, a growing plot recomputes its remaining time from the saved
                // start, so time spent in the background counts.
                if (hasFocus)
                {
                    if (file.LoadBool("Crops" + id + "growing"))
                    {
                        CaluclateTime();
                    }
                }
            }
        }
    }

    public void changeTexture()
    {
        // Swaps the main texture of the remaining plants to the ripe texture.
        for (int i = 0; i < cropsleft; i++)
        {
            crops[i].GetComponent<Renderer>().materials[0].SetTexture("_MainTex", crop.Ripe);
        }
    }

    public void Animate()
    {
        // The first shake of a round to finish starts the next round, once, so each round shakes
        // every crop once.
        bool restarted = false;
        for (int i = 0; i < totalcrops; i++)
        {
            // Destroyed plants compare equal to null in Unity and are skipped.
            if (crops[i])
            {
                crops[i].transform.DOShakeRotation(0.5f, new Vector3(0f, 0f, 1f), 10, 1f).OnComplete(() =>
                {
                    if (!restarted)
                    {
                        restarted = true;
                        Animate();
                    }
                });
            }
        }
    }

    public bool buy()
    {
        // Returns false for a plot that is already bought. Otherwise it adopts the selected shop
        // entry and returns true.
        if (bought)
            return false;

        gm.onWork = false;
        Destroy(outline);
        transform.DOShakeScale(0.5f);
        file.SaveBool("Crops" + id + "bought", true);
        // The shop button index and the entry's price.buy value are saved so that Start can pick
        // the same entry and prefab variant.
        file.Save("Crops" + id + "Index", shop.pressedbtn);
        file.Save("Crops" + id + "Buy", shop.crops[shop.pressedbtn].price.buy);

        GameObject cropObject = shop.crops[shop.pressedbtn].crop[shop.crops[shop.pressedbtn].price.buy];
        cropObject.transform.parent = gameObject.transform;
        cropObject.transform.localPosition = zero;
        cropObject.transform.localScale = one;
        cropObject.transform.localEulerAngles = zero;

        crop.crop = cropObject;

        crops = new GameObject[cropObject.transform.childCount];
        harvested_parent = harvested[0].transform.parent;

        // Same setup as the restore in Start: plants are hidden and their colliders are off until
        // harvest.
        for (int i = 0; i < crops.Length; i++)
        {
            crops[i] = crop.crop.transform.GetChild(i).gameObject;
            crops[i].transform.localScale = zero;
            crops[i].GetComponent<BoxCollider>().enabled = false;
        }

        cropObject.SetActive(true);

        basket = Instantiate(gm.basket);        
        basket.transform.localScale = zero;

        crop.Name = shop.crops[shop.pressedbtn].Name;
        file.SaveBool(crop.Name.ToString() + id, false);
        crop.quantity = shop.crops[shop.pressedbtn].quantity;

        crop.Ripe = shop.crops[shop.pressedbtn].Ripe;
        crop.seed = shop.crops[shop.pressedbtn].seed;
        crop.pick = shop.crops[shop.pressedbtn].pick;

        Sign.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", crop.seed.texture);        

        ShowSignBoard();

        crop.unRipe = shop.crops[shop.pressedbtn].unRipe;
        crop.TimeToGrow = shop.crops[shop.pressedbtn].TimeToGrow;
        crop.scale = shop.crops[shop.pressedbtn].scale;
        bought = true;
        // The new plot waits at the seed prompt.
        seeding = true;
        file.SaveBool("Crops" + id + "seeding", true);


        gm.DefaultTouch();

        return true;
    }

    public void Outline()
    {
        // Only plots that have not been bought get an outline. It is placed just in front of the
        // plot, at the same -0.001 depth as the plants.
        if (!bought)
        {
            outline = Instantiate(gm.Outline, transform.position, Quaternion.identity);
            outline.transform.parent = transform;
            outline.transform.localEulerAngles = zero;
            outline.transform.localPosition = new Vector3(0f, 0f, -0.001f);
        }
    }

    public void DestroyOutline()
    {
        Destroy(outline);
    }

    public void SkipTime()
    {
        // The cost is twice the whole seconds left. For example, 37.6 s left truncates to 37 and
        // costs 74 coins.
        if (gm.store._store.coins >= (2 * (int)time))
        {
            gm.HideObjectCanvas(0.25f);
            gm.store.addMoney(-(2 * (int)time));

            for (int i = 0; i < cropsleft; i++)
            {
                crops[i].transform.DOKill();
                crops[i].transform.DOScale(crop.scale, 0.5f);
            }

            em.enabled = true;
            // Setting time to zero lets the next GrowingTime tick run the ripe transition.
            time = 0f;
        }
        else
        {
            gm.ShowMessage("Dont have enough money", Color.red);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {        
        // Clicks are ignored while the manager's onWork flag is set.
        if (gm.onWork)
        {
            return;
        }

        // A click is only handled when the camera's downtime is under 0.2. The plot then shakes
        // and settles at scale 10.
        if (gm.Camera.GetComponent<TouchCamera>().downtime < 0.2f)
        {
            onTouch();
            transform.DOShakeScale(0.5f).OnComplete(() =>
            {
                transform.DOScale(10f, 0.5f);
            });
        }
    }

    Vector3 shake_strength = new Vector3(30f, 30f, 30f);
    float shaketime = 2f;

    public void shakePlants()
    {
        // The first plant's completion callback restarts the whole shake, so all plants shake in a
        // continuous loop. crops must not be empty.
        crops[0].transform.DOShakeRotation(shaketime, shake_strength, 5, 90f).OnComplete(() => { shakePlants(); });

        for (int i = 1; i < crops.Length; i++)
        {
            crops[i].transform.DOShakeRotation(shaketime, shake_strength, 5, 90f);
        }
    }

    #region Variables

    /// <summary>
    /// Per-plot copy of the chosen shop entry's data, filled by buy and by Start on restore.
    /// </summary>
    [System.Serializable]
    public struct Crop
    {
        public EveryItem Name;
        public GameObject crop;
        public int quantity;
        public Sprite seed;
        public Texture Ripe;
        public Texture unRipe;
        public Texture pick;
        public float TimeToGrow;
        public float scale;
    }

    #endregion
}
