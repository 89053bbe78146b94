/*
 * Runs one farm plot through a saved cycle: buy, plow, seed, grow, ripe, harvest, and back to
 * unplowed. buy attaches a crop object from the shop and copies its definition. Plowing lays out
 * hidden quads, and check_plowing polls them until enough are plowed. SeedingDone starts a
 * countdown that VegetablesGrowing ticks once a second, scaling the plants up, and Pick with
 * PickAnimation flies the plants into a basket. Each step writes its flags through file under keys
 * made of Vegetables plus id, and Start rebuilds the plot from them, using the saved start time to
 * resume or finish growth.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;
 
public class Vegetable : MonoBehaviour , IPointerClickHandler
{
	/// <summary>
	/// Suffix for every saved key of this plot: id 3 stores its flags as Vegetables3plowed,
	/// Vegetables3seed and so on. Two plots with the same id would share saved state.
	/// </summary>
	public int id;
    GameManager gm;
	public int timetoshow;
	public SetPosition camPos;
	public Shop shop;
	
	/// <summary>
	/// Crop definition. Start and buy fill the plot's copy field by field from an entry of
	/// shop.vegetables.
	/// </summary>
	[System.Serializable]
	public struct Vegetables
	{
	 	public string Name;
     	public EveryItem item;
     	public GameObject vegetable;
        public Sprite seed;
        public Texture Ripe;
        public Texture unRipe;
        public Texture pick;
      	public float TimeToGrow;
     	public int Quantity;
        public float scale;
        public Vector3 LocalAngle;
	}
	public Material Quad_material;
	public GameObject Icon;
	public GameObject SignBoard;
	GameObject Sign;
	GameObject outline;
	public ParticleSystem particle;
	public ParticleSystem seedParticle;
	public ParticleSystem.EmissionModule em;
	
	public Material Plowed;
	public Material Unplowed;

    /// <summary>
    /// Lifecycle flags, mirrored to storage. seed means plowed and waiting for seeds, and ready is
    /// set only while the plowing grid is active.
    /// </summary>
    public bool plowed = false;
	public bool ready = false;
	public bool seed=false;
	public bool ripe = false;
	public bool growing = false;
	bool bought=false;
	
    int plow_quad;
    public GameObject[] plowing_quads;
    public GameObject[] veges;
    
    public GameObject Vege_cam_Pos;
    public GameObject icon;
    /// <summary>
    /// Seconds of growth left. VegetablesGrowing subtracts one per tick, and SkipTime charges
    /// against it.
    /// </summary>
    public float time;
    float growtime;
    
    Vector3 zero=Vector3.zero;
    Vector3 one = Vector3.one;
    public Vegetables vegetable;
    public bool showtime;
    public Storeitems file;
    int height;
    int width;
    public Vector3 TextureOffset;
    public GameObject skipTime;
    public GameObject Skiptext;
    public GameObject basket;
    Vector3 strength=new Vector3(2,2,0);
	Vector3 scale;
	Vector3 pos;
	#region statisBlock
	/// <summary>
	/// Relies on child order: child 1 is the sign board and child 0 is the camera anchor. Emission
	/// stays off until the crop ripens.
	/// </summary>
	void Start()
	{
	    scale=transform.localScale;
		SignBoard=transform.GetChild(1).gameObject;
		Sign=SignBoard.transform.GetChild(0).gameObject;
		SignBoard.SetActive(false);
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        Vege_cam_Pos = gameObject.transform.GetChild(0).gameObject;
        em = particle.emission;
        em.enabled = false;
        // The bare key marks that the plot has been seen before. Without it, every flag is written
        // as false and the plot stays unbought.
        if(PlayerPrefs.HasKey("Vegetables"+id))
        {
        	bought=file.LoadBool("Vegetables"+id+"bought");
        	if(bought)
        	{
        		int index=file.Load("Vegetables"+id+"Index");
        		int buyIndex=file.Load("Vegetables"+id+"Buy");
        		// Reattaches the shop object that buy chose, using the saved shop index and
        		// variant. The shop arrays must therefore keep their order between sessions.
        		GameObject obj=shop.vegetables[index].vegetable[buyIndex];
		        obj.transform.SetParent(transform);
		        vegetable.vegetable=obj;
		        vegetable.vegetable.transform.localPosition=zero;
		        vegetable.vegetable.transform.localScale=one;
		        vegetable.vegetable.transform.localEulerAngles=zero;
		         veges=new GameObject[obj.transform.childCount];
		        for(int i=0;i<veges.Length;i++)
		        {
		        	veges[i]=vegetable.vegetable.transform.GetChild(i).gameObject;
			        veges[i].transform.localScale=zero;
		        	veges[i].transform.localEulerAngles=vegetable.LocalAngle;
		        }
		        obj.SetActive(true);
		        basket=Instantiate(gm.basket);
		        basket.transform.localScale=zero;
		        vegetable.Name=shop.vegetables[index].Name;
		        vegetable.item=shop.vegetables[index].item;
		        vegetable.Quantity=shop.vegetables[index].Quantity;
		        vegetable.Ripe=shop.vegetables[index].Ripe;
		        vegetable.seed=shop.vegetables[index].seed;
				Sign.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", vegetable.seed.texture);
				SignBoard.SetActive(true);
		        vegetable.unRipe=shop.vegetables[index].unRipe;
		        vegetable.pick=shop.vegetables[index].pick;
		        vegetable.TimeToGrow=shop.vegetables[index].TimeToGrow;
		        vegetable.scale=shop.vegetables[index].scale;
		        vegetable.LocalAngle=shop.vegetables[index].LocalAngle;
                plowed=file.LoadBool("Vegetables"+id+"plowed");
		        ready=file.LoadBool("Vegetables"+id+"ready");
		        seed=file.LoadBool("Vegetables"+id+"seed");
		        ripe=file.LoadBool("Vegetables"+id+"ripe");
		        growing=file.LoadBool("Vegetables"+id+"growing");
		        // Remaining time is the saved start plus TimeToGrow minus now. For example, a crop
		        // started 100 s ago with TimeToGrow 300 has 200 s left. If that moment has already
		        // passed, time is set to 0, so the first tick ripens the crop.
		        if(growing)
		        {
		        	DateTime savetime=DateTime.Parse(file.LoadString("Vegetables"+id+"time"));
		        	TimeSpan savespan=TimeSpan.FromSeconds(vegetable.TimeToGrow);
		        	DateTime mytime = System.DateTime.Now;
		        	gameObject.GetComponent<Renderer>().material = Plowed;
		        	SignBoard.SetActive(false);
		        	if(mytime.CompareTo(savetime.Add(savespan))>=0)
		        	{
		        		time=0;
		        		growtime=0.5f;
		        		PlantsGrid();
		        	}
		        	else
		        	{
	                    time = (float)savetime.Add(savespan).Subtract(DateTime.Now).TotalSeconds ;
	                    growtime = time;
		        		PlantsGrid(); 
		        	}
		        }
		        if(plowed&&seed)
		        {
		        	gameObject.GetComponent<Renderer>().material = Plowed;
		        }
		        // A ripe plot is laid out again. With time at or below one second, the first
		        // VegetablesGrowing tick sets it ripe and full size.
		        if(ripe)
		        {
		        	gameObject.GetComponent<Renderer>().material = Plowed;
		        	SignBoard.SetActive(false);
		        	growtime=0;
		        	PlantsGrid();
		        }
        	}
        	else
        	{
        		file.SaveBool("Vegetables"+id+"bought",false);
        	}
        }
        else
        {
        	PlayerPrefs.SetInt("Vegetables"+id,1);
        	file.SaveBool("Vegetables"+id+"bought",false);
            file.SaveBool("Vegetables"+id+"plowed",false);
			file.SaveBool("Vegetables"+id+"ready",false);
			file.SaveBool("Vegetables"+id+"seed",false);
			file.SaveBool("Vegetables"+id+"ripe",false);
			file.SaveBool("Vegetables"+id+"growing",false);
			file.SaveString("Vegetables"+id+"time",string.Empty);
        }
	}
    #endregion

    #region OnTouch
    public void onTouch()
    {
    	if(gm.onWork)
    		return;
    	if(!bought)
    	{
    		gm.ShowLock(transform);
    		return;
    	}
        // Registers this plot as the current field so that GameManager and camera callbacks act on
        // it.
        gm.Camera.GetComponent<SetPosition>().field = gameObject;
        gm.vegetable=this;
        if(!plowed)
        {
            gm.PlowField();
        }
        else if(seed)
        {
            Seeding();
        }
        // timetoshow counts VegetablesGrowing ticks, so the timer panel hides after about five
        // seconds. Listeners are cleared first so that repeated taps don't stack SkipTime calls.
        if(growing)
        {
	        gm.ShowTime();
	        gm.time.transform.GetChild(1).GetComponent<Text>().text = vegetable.Name;
            gm.TimeActive();
            showtime = true;
            timetoshow = 5;
            gm.TimeFormat(time);
            skipTime.GetComponent<Button>().onClick.RemoveAllListeners();
            skipTime.GetComponent<Button>().onClick.AddListener(SkipTime);
        }
        else if(ripe)
        {
        	// Harvest is refused whenever storeFull returns true for this quantity.
        	if(gm.storeFull(vegetable.Quantity))
    		return;
            Pick();
        }
    }
    #endregion
    
    #region Pick
    /// <summary>
    /// Flags are saved before the animation, so storage already holds the harvested state while the
    /// basket is moving.
    /// </summary>
    public void Pick()
    {
        em.enabled = false;
        gm.ShowMessage("+" + vegetable.Quantity + " " + vegetable.Name, Color.green);
        file.SaveBool("Vegetables" + id + "plowed",false);
        // Passes the quantity negated, matching the plus sign in the message.
        gm.store.itemUsed(vegetable.item,-vegetable.Quantity);
        ripe = false;
       file.SaveBool("Vegetables" + id + "ripe",false);
        // The basket is placed 5 units off in x and z by zero-length tweens. It then scales up to
        // 2 over one second before the plants fly in.
        pos = transform.position;
        pos.x -= 5f;
        pos.z -= 5f;
        basket.transform.DOScale(0, 0);
        basket.transform.DOMove(pos, 0).OnComplete(() =>
        {
            basket.transform.DOScale(2, 1).OnComplete(() =>
            {
                PickAnimation();
            });
        });
    }
    /// <summary>
    /// Slot index in the basket's first child. Each plant takes the next slot, so that child needs
    /// at least as many slots as veges. The index is reset only after the basket reaches the store.
    /// </summary>
    int basketchilds = 0;
    float delay = 0;
    Transform c;
    /// <summary>
    /// Reused two-point path: a midpoint lifted 3 units above the plant, then the slot.
    /// </summary>
    Vector3[] path = new Vector3[2];
    float add = 0.025f;
    public void PickAnimation()
    {
        delay = 0;
        // Each flight lasts 2 s and starts 0.025 s after the previous one. For 40 plants the last
        // flight starts at 0.975 s.
        for (int i = 0; i < veges.Length; i++)
        {
            c = veges[i].transform;
            c.SetParent(basket.transform.GetChild(1));
            path[0] = (c.transform.localPosition + basket.transform.GetChild(0).GetChild(basketchilds).localPosition) / 2;
            path[0].y = c.transform.localPosition.y + 3;
            path[1] = basket.transform.GetChild(0).GetChild(basketchilds).localPosition;
            c.DOLocalPath(path, 2, PathType.CatmullRom, PathMode.Full3D, 10, null).SetEase(Ease.OutBounce, 1, 2).SetDelay(delay);
            delay += add;
            basketchilds++;
        }
        
        // The basket leaves after delay plus 2, when the last flight has ended. The return loop
        // always takes child 0, because reparenting removes a plant from the basket and moves the
        // next one to index 0.
        basket.transform.DOMove(gm.store.transform.position, 2).SetEase(Ease.OutQuad).SetDelay(delay + 2).OnComplete(() =>
        {
            basketchilds = 0;
            for (int i = 0; i < veges.Length; i++)
            {
                c =basket.transform.GetChild(1).GetChild(0);
                c.SetParent(vegetable.vegetable.transform);
                c.localScale = zero;
                c.localEulerAngles = zero;
            }
            plowed = false;
            ShowSignBoard();
        });
    }
    #endregion
    
    #region Seeding
    /// <summary>
    /// Acts only when the Seeding component reports seed. The seeding button is rewired to this
    /// plot before gm.Seed shows the seed sprite.
    /// </summary>
    public void Seeding()
    {
    	if(GetComponent<Seeding>().seed)
    	{
	    	gm.seeding.GetComponent<Button>().onClick.RemoveAllListeners();
            gm.seeding.GetComponent<Button>().onClick.AddListener(SeedingDone);
            gm.Seed(this.vegetable.seed);
    	}
    }
     /// <summary>
     /// Starts growth: time is 2 s in testing and TimeToGrow otherwise. The start moment is saved
     /// as DateTime.Now.ToString(), which Start and CaluclateTime read back with DateTime.Parse
     /// under the current culture. The closing onTouch finds growing set and opens the timer panel.
     /// </summary>
     public void SeedingDone()
    {
        seedParticle.Emit(300);
        SignBoard.SetActive(false);
        seed = false;
        file.SaveBool("Vegetables" + id + "seed", false);
        gm.HideObjectCanvas(0.25f);
        if (gm.testing) 
        {
            time = 2;
        }
        else
        {
            time = vegetable.TimeToGrow;
        }
        growtime = time;
        PlantsGrid();
        growing = true;
      	file.SaveBool("Vegetables" + id + "growing", true);
        file.SaveString("Vegetables" + id + "time", System.DateTime.Now.ToString());
        showtime = true;
        gm.seeding.GetComponent<Button>().onClick.RemoveAllListeners();
        onTouch();
    }
 
    #endregion
    
    #region Time
	IEnumerator HideTime()
	{
		yield return new WaitForSeconds(40);
		showtime=false;
		gm.HideObjectCanvas(0.25f);
	}
	#endregion
	
	#region SignBoard
	/// <summary>
	/// Pushes the board 0.5 back in z and then tweens it to local zero, so its resting place is the
	/// local origin.
	/// </summary>
	public void ShowSignBoard()
	{
		GetComponent<Renderer>().material = Unplowed;
		pos = SignBoard.transform.localPosition;
		pos.z-=0.5f;
		SignBoard.transform.localPosition = pos;
		SignBoard.SetActive(true);
		SignBoard.transform.DOLocalMove(zero, 1).SetEase(Ease.InOutBack);
	}
	#endregion
	
	#region Destroy
    public void destroy()
    {
    	gm.store.transform.DOShakeScale(0.3f,1,10,90);
        Destroy(icon);
    }
    #endregion
    
    #region Plowing
    public GameObject PlowingQuad;
    public float QX;
    public float QY;
    public Vector3 size;
    public float POXS ;
    public float POXE ;
    public float POYS;
    public float POSYE ;
    public Texture plowed_texture;
    public Texture plain;
    /// <summary>
    /// Quads whose collider is off count as plowed. fill is progress toward the threshold: 12 of 20
    /// quads gives 0.6 / 0.8 = 0.75. In testing the threshold is 0, so the first check succeeds.
    /// </summary>
    public void check_plowing()
    {
        plowedQuads = 0;
        percentage = 0;
        currentper = 0;
        for (int i = 0; i < plow_quad; i++)
        {
            if (!plowing_quads[i].GetComponent<BoxCollider>().enabled)
            {
                plowedQuads++;
            }
        }
        if(gm.testing) 
        {
            percentage = 0f;
        }
        else
        {
            percentage=0.8f;
        }
        currentper = (float)plowedQuads / plow_quad;
        fill=currentper/percentage;
        gm.Percentage(fill);
        if (currentper >= percentage)
        {
            plowed = true;
            file.SaveBool("Vegetables" + id+"plowed", true);
            gm.Done();
            ready = false;
            file.SaveBool("Vegetables" + id + "ready", false);
            DestroyGrid();
            gm.ShowMessage("Plowing Done", Color.green);
            seed = true;
            file.SaveBool("Vegetables" + id + "seed", true);
        }
        else
        {
            // Polls every half second until the threshold is met.
            Invoke("check_plowing", 0.5f);
        }
    }	
    public void CreateGrid()
    {
        int x = 0;
        Vector3 temp = new Vector3(0, 0, -0.0001f);
        plowing_quads[x].transform.parent.gameObject.SetActive(true);
        float temppoy;
        // Both ends of each range are included: POXS 0, POXE 1 and size.x 0.5 give columns at 0,
        // 0.5 and 1, though float sums can drop the last one. plowing_quads must hold every cell.
        for (float tempox = POXS; tempox <= POXE; tempox += size.x)
        {
            for (temppoy = POYS; temppoy <= POSYE; temppoy += size.y)
            {
                GameObject obj = plowing_quads[x];
        		obj.gameObject.tag = "Plow";
                obj.transform.localScale = size;
                obj.transform.localEulerAngles = zero;
                temp.x = tempox;
                temp.y = temppoy;
                obj.transform.localPosition = temp;
                obj.GetComponent<Renderer>().material.SetTexture("_MainTex", plowed_texture);
                // The offset is relative to QX and QY, so neighbouring quads show neighbouring
                // parts of the plowed texture.
                obj.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector3(tempox - QX, temppoy - QY));
                // A hidden quad with its collider on is one not yet plowed.
                obj.GetComponent<MeshRenderer>().enabled = false;
                obj.GetComponent<BoxCollider>().enabled = true;
                x++;
            }
        }
        // check_plowing counts only these first plow_quad entries.
        plow_quad = x;
        ready = true;
        Invoke("check_plowing", 0.5f);
    }
    public void DestroyGrid()
    {
    	float time=0.05f;
    	float tempdelay=0;
    	float add=time/2;
        for (int j = 0; j < plowing_quads.Length; j++)
        {
            if (plowing_quads[j].GetComponent<BoxCollider>().enabled)
            {
            	plowing_quads[j].GetComponent<BoxCollider>().enabled=false;
            	plowing_quads[j].GetComponent<MeshRenderer>().enabled=true;
            	plowing_quads[j].transform.localScale=zero;
            	// Each remaining quad pops in over 0.05 s, starting 0.025 s after the previous
            	// one.
            	plowing_quads[j].transform.DOScale(size,time).SetEase(Ease.Linear).SetDelay(tempdelay);
            	tempdelay+=add;
            }
        }
        // A zero-length tween used as a timer: it fires after tempdelay plus time, once the last
        // quad has finished. For example, 10 quads finish at 0.275 s and this fires at 0.3 s.
        transform.DOScale(transform.localScale,0).SetDelay(tempdelay+time).OnComplete(() =>
        {
            GetComponent<Renderer>().material = Plowed;
          	plowing_quads[0].transform.parent.gameObject.SetActive(false);
			SignBoard.SetActive(true);
        });
    }
    public void Plowing()
    {
        if (!plowed)
        {
	        SignBoard.SetActive(false);
	        camPos.Positions=gameObject;
	        camPos.old_position=camPos.VegetablesView;
	        camPos.Tractor=gm.Tractor; 
	        gm.Tractor.transform.localPosition = new Vector3(transform.position.x-6, transform.position.y+1, transform.position.z-7.5f);
		    gm.Tractor.transform.eulerAngles=new Vector3(0,45,0);
		    gm.Tractor.SetActive(true);
		    if (!gm.Tractor.GetComponent<RCC_CarControllerV3>().engineRunning)
		    {
		        gm.Tractor.GetComponent<RCC_CarControllerV3>().KillOrStartEngine();
		    }
	        CreateGrid();
	        gm.HideObjectCanvas(0.25f);
	        camPos.change();
        }
    }
    #endregion
    
    #region Grow
    public void Grow(float scale,float time)
    {
        for (int i = 0; i < veges.Length; i++)
        {
            veges[i].transform.DOScale(scale, time);
        }
    } 
    public void PlantsGrid()
    {
        GameObject obj;
        float tempX;
        float tempY;
        int x=0;
        // Five columns (0.37 down to -0.37 in 0.185 steps) by eight rows (0.4 down to -0.44 in
        // 0.12 steps) make 40 cells, so veges needs at least 40 entries.
        for (tempX = 0.370f; tempX >= -0.4f; tempX -= 0.185f)
        {
            for (tempY = 0.4f; tempY >= -0.45f; tempY -= 0.12f)
            {
            	obj=veges[x];
            	obj.gameObject.tag="Vegetables";
                obj.transform.localScale = new Vector3(0.01f, 0.01f);
                obj.transform.DOLocalRotate(vegetable.LocalAngle,0,RotateMode.Fast);
                obj.transform.Rotate(0, 270, 90);
                obj.transform.localPosition = new Vector3(tempX, tempY, -0.001f);
                obj.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", vegetable.unRipe);
                x++;
            }
        }
        // Starts the one-second tick loop. Because growing is also set here, the ripe branch of
        // Start re-enters the tick.
        growing = true;
        file.SaveBool("Vegetables" + id + "growing", true);
        VegetablesGrowing();
    }

    public void VegetablesGrowing()
    {
        if (growing)
        {  
            time--;
            timetoshow--;
            // At zero the crop ripens: flags are saved, particles start, and the plants reach full
            // scale in 0.25 s. No further tick is scheduled.
            if (time <= 0)
            {
            	showtime=false;
            	gm.HideObjectCanvas(0.25f);
                growing = false;
			    file.SaveBool("Vegetables" + id + "growing", false);
                ripe = true;
			    file.SaveBool("Vegetables" + id + "ripe", true);
                em.enabled = true;
                Grow(vegetable.scale, 0.25f);
            }
            else
            {
                Invoke("VegetablesGrowing", 1);
                per=time/vegetable.TimeToGrow;
         		// Scale grows linearly with time used up to vegetable.scale: for example scale 0.1
         		// with half the time left gives 0.05. Once ripe it settles at vegetable.scale.
         		tempscale=vegetable.scale-(vegetable.scale*per);
                Grow(tempscale, 1);
            }
            if(timetoshow<=0&&showtime)
            {
                gm.HideObjectCanvas(0.25f);
                showtime = false;
            }
            if (showtime) 
            {
                gm.TimeFormat(time);
            }
        }
    }
    /// <summary>
    /// Resyncs the countdown with the clock after focus returns. A crop with TimeToGrow 600 started
    /// 200 s ago gets time 400, per about 0.667 and a third of full scale. A negative result ripens
    /// the crop on the next tick.
    /// </summary>
    public void CaluclateTime()
    {
        time = 0;
        TimeSpan savespan=TimeSpan.FromSeconds(vegetable.TimeToGrow);
        DateTime savetime=DateTime.Parse(file.LoadString("Vegetables"+id+"time"));
        time = (float)savetime.Add(savespan).Subtract(DateTime.Now).TotalSeconds;
        per=time/vegetable.TimeToGrow;
        tempscale=vegetable.scale-(vegetable.scale*per);
        Grow(tempscale, 0.25f);
    }
    /// <summary>
    /// Runs only after GameManager reports loaded, and only for plots saved as growing.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus) 
    {
    	if(GameManager.isloaded)
    	{
    		if(hasFocus)
    		{
				if(file.LoadBool("Vegetables"+id+"growing"))
				{
	    			CaluclateTime();
				}
	        }
    	}
    }
    
    #endregion
	
	#region ChangeTexture
	/// <summary>
	/// Gives every plant the ripe texture.
	/// </summary>
	public void changeTexture()
	{
		for(int i=0;i<veges.Length; i++)
        {
        	veges[i].GetComponent<Renderer>().materials[0].SetTexture("_MainTex", vegetable.Ripe);
        }
	}
	#endregion
	#region buy
	/// <summary>
	/// Returns false for a plot already bought. Otherwise it attaches the crop variant selected in
	/// the shop, saves it and shows the seed sign.
	/// </summary>
	public bool buy()
	{
		if(bought)
			return false;
		// gm is looked up here in case Start has not run yet.
		if(!gm)
			gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		gm.onWork=false;
		Destroy(outline);
		transform.DOShakeScale(0.5f,1,10,90);
		file.SaveBool("Vegetables" + id + "bought", true);
		// Index and variant are saved so that Start can reattach the same shop object.
		file.Save("Vegetables"+id+"Index",shop.pressedbtn);
		file.Save("Vegetables"+id+"Buy",shop.vegetables[shop.pressedbtn].price.buy);
		GameObject obj=shop.vegetables[shop.pressedbtn].vegetable[shop.vegetables[shop.pressedbtn].price.buy];
		obj.transform.SetParent(transform);
		vegetable.vegetable=obj;
		vegetable.vegetable.transform.localPosition=zero;
		vegetable.vegetable.transform.localScale=Vector3.one;
		vegetable.vegetable.transform.localRotation=Quaternion.identity;
        veges=new GameObject[obj.transform.childCount];
        for(int i=0;i<veges.Length;i++)
        {
        	veges[i]=vegetable.vegetable.transform.GetChild(i).gameObject;
	        veges[i].transform.localScale=zero;
        }
        obj.SetActive(true);
        basket=Instantiate(gm.basket);
        basket.transform.localScale=zero;
        vegetable.Name=shop.vegetables[shop.pressedbtn].Name;
        vegetable.item=shop.vegetables[shop.pressedbtn].item;
		file.SaveBool(vegetable.Name+id,false);
        vegetable.Quantity=shop.vegetables[shop.pressedbtn].Quantity;
        vegetable.Ripe=shop.vegetables[shop.pressedbtn].Ripe;
        vegetable.pick=shop.vegetables[shop.pressedbtn].pick;
        vegetable.seed=shop.vegetables[shop.pressedbtn].seed;
        // Sign is looked up here too when Start has not run.
        if(!Sign)
        	Sign=SignBoard.transform.GetChild(0).gameObject;
		Sign.GetComponent<Renderer>().materials[0].SetTexture("_MainTex", vegetable.seed.texture);
		ShowSignBoard();
        vegetable.unRipe=shop.vegetables[shop.pressedbtn].unRipe;
        vegetable.TimeToGrow=shop.vegetables[shop.pressedbtn].TimeToGrow;
        vegetable.scale=shop.vegetables[shop.pressedbtn].scale;
        vegetable.LocalAngle=shop.vegetables[shop.pressedbtn].LocalAngle;
		bought=true;
		file.SaveBool("Vegetables" + id + "bought", true);
		plowed=false;
		file.SaveBool("Vegetables" + id + "plowed", false);
		gm.DefaultTouch();
		return true;
	}
    #endregion
    
    #region Outline
    /// <summary>
    /// Only unbought plots get an outline, placed just in front of the plot at z -0.001.
    /// </summary>
    public void Outline()
    {
    	if(bought)
    		return;
    	outline=Instantiate(gm.Outline,transform.position,Quaternion.identity);
    	outline.transform.parent=transform;
        outline.transform.localEulerAngles=zero;
      	outline.transform.localPosition=new Vector3(0f,0f,-0.001f);
  	}
	public void DestroyOutline()
	{
		Destroy(outline);
	}
    #endregion

    #region SkipTime
    /// <summary>
    /// Costs 2 coins per whole second left: time 37.6 truncates to 37 and costs 74. Running scale
    /// tweens are killed so they can't override the jump to full scale. Setting time to 0 lets the
    /// next tick ripen the crop.
    /// </summary>
    public void SkipTime()
    {
        if (gm.store._store.coins >= 2*(int)time)
        {
            gm.HideObjectCanvas(0.125f);
        	gm.store.addMoney(-(2 * (int)time));
            for(int i=0;i<veges.Length; i++)
            {
	        	DOTween.Kill(veges[i].transform);
	            veges[i].transform.DOScale (vegetable.scale, 1);
            }
            time = 0;
        }
        else
        {
            gm.ShowMessage("Dont have enough money", Color.red);
        }
    }
    #endregion
    int plowedQuads;
    float percentage;
    float currentper;
    
    float fill;
    float tempscale;
    float per;
    /// <summary>
    /// Only a press shorter than 0.2 s, as measured by TouchCamera.downtime, counts as a tap, so
    /// camera drags don't trigger the plot. After the shake the plot tweens back to the scale
    /// recorded in Start.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
    	if(gm.onWork)
    		return;
    	if(gm.Camera.GetComponent<TouchCamera>().downtime<0.2f)
    	{
    		transform.DOShakeScale(0.5f,1,10,90).OnComplete(()=>
    		{
    			transform.DOScale(scale,0.5f);
    		});
			onTouch();
    	}
    }
}
