/*
 * Guides the player through watering and harvesting the tutorial fruit tree. Goto_pos zooms onto
 * the tree and turns on Update's raycast polling. A tap on the fruit runs FruitTouched. While the
 * fruit needs water, it points to the water button. Once the fruit is ripe, it harvests and
 * advances the saved step. After watering, Watering, Growing, CheckGrowing and CheckRipe chain
 * through Invoke timers, checking the fruit's growing and ripe flags every half second. When the
 * fruit is ready, touch is turned back on for the harvest tap.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FruitTutorial : MonoBehaviour
{
    private Tutorial tutorial;
    private Vector3 pos;
    private Fruits fruit;
    /// <summary>
    /// Update raycasts only while both are true; touch is cleared while waiting on watering and
    /// growth, then restored by CheckRipe.
    /// </summary>
    public bool start, touch;
    public GameObject waterbtn,arrow,watertbnArrow;
    // Start is called before the first frame update
    void Start()
    {
        tutorial = GetComponent<Tutorial>();
        pos = tutorial.fruitpos;
        fruit = tutorial.fruit;
    }

    // Update is called once per frame
    void Update()
    {
        if (start && touch)
        {
            Touch();
        }
    }
    public void Touch()
    {
        // Mouse-up counts once per click, while a touch counts on every frame the finger stays
        // down.
        if (Input.GetMouseButtonUp(0) || Input.touchCount > 0)
        {
            Ray ray;
            if (Input.GetMouseButtonUp(0))
            {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            }
            else
            {
                ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);
            }
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                // The tap must hit the fruit's own GameObject; a hit on any other collider, a
                // child included, does nothing.
                if (hit.collider.gameObject == fruit.gameObject)
                {
                    FruitTouched();
                }

            }
        }
    }
    public void Goto_pos()
    {
        tutorial.StopInteraction();
        tutorial.Message("Lets move on to watering this apple tree.", 0.5f, false);
        // Two chained zooms: out to field of view 20 over one second, then focus on the tree and
        // zoom in to 15. Taps are armed only after the second zoom ends, which also tweens the
        // orthographic size to 9.
        ShortcutExtensions.DOFieldOfView(tutorial.gm.Camera.GetComponent<Camera>(), 20f, 1f).OnComplete(() =>
        {
            arrow.SetActive(true);
            tutorial.touch.GetComponent<SetPosition>().FocusOnObject(tutorial.fruit.transform, 15f);
            ShortcutExtensions.DOFieldOfView(tutorial.gm.Camera.GetComponent<Camera>(), 15f, .5f).OnComplete(() =>
            {
                tutorial.StopInteraction();
                tutorial.Tap.SetActive(false);
                tutorial.StopInteraction();
                tutorial.gm.Camera.GetComponent<Camera>().DOOrthoSize(9, .5f);
                start = touch = true;
            });
          
        });
        
      
    }
    public void FruitTouched()
    {
        tutorial.StopInteraction();
        arrow.SetActive(false);
        // Watering is checked before ripe. When neither flag is set, the tap only hides the arrow.
        if (fruit.watering)
        {
            watertbnArrow.GetComponent<Image>().DOFade(1, .25f).SetDelay(0.5f);
            tutorial.Message("Tap to watering.", 0.5f, false);
            fruit.OnTouch();
            touch = false;
            // GoWatering removes this listener itself, and touch is cleared above, so the listener
            // is not added again by further taps.
            waterbtn.GetComponent<Button>().onClick.AddListener(GoWatering);
        }
        else if (fruit.ripe)
        {
            fruit.OnTouch();
            start = false;
            int i = PlayerPrefs.GetInt("tutorial");
            PlayerPrefs.SetInt("tutorial", i + 1);
            tutorial.Message("Awesome you have some delicious apples to sell! Tap to open", 1, false);
            // Waits four seconds so the message can be read before the next tutorial stage starts.
            Invoke("NextTutorial", 4f);
        }
    }
    public void NextTutorial()
    {
        tutorial.tutorial();
    }
    public void GoWatering()
    {
        watertbnArrow.GetComponent<Image>().DOFade(0, .25f).SetDelay(0f);
        waterbtn.GetComponent<Button>().onClick.RemoveListener(GoWatering);
        tutorial.Character.SetActive(false);
        // Gives the watering two seconds before growth is polled.
        Invoke("Watering", 2f);
        tutorial.HideCanvas();
    }
    /// <summary>
    /// Re-invokes itself every 0.5 seconds until fruit.growing turns true, then waits 3 seconds
    /// before Growing.
    /// </summary>
    public void Watering()
    {
        if (fruit.growing)
        {
            Invoke("Growing", 3f);
        }
        else
        {
            Invoke("Watering", 0.5f);
        }
    }
    public void Growing()
    {
        tutorial.Character.SetActive(true);
        tutorial.Message("Use coins to get apple quickly", 0.5f, false);
        tutorial.time_arrow.GetComponent<Image>().DOFade(1, .25f).SetDelay(0.5f);
        GameManager.instance.TimeActive();

        Invoke("CheckGrowing", 0.5f);
    }
    public void CheckGrowing()
    {
        if (fruit.ripe)
        {
            tutorial.time_arrow.GetComponent<Image>().DOFade(0, .25f).SetDelay(0f);
            tutorial.Character.SetActive(true);
            tutorial.Message("Collect these apples.", 0.5f, false);
            Invoke("CheckRipe", 0.5f);
        }
        else
        {
            // Keeps polling every 0.5 seconds and sets the fruit's timetoshow to 10 on each miss
            // until it ripens.
            Invoke("CheckGrowing", 0.5f);
            tutorial.StopInteraction();
            fruit.timetoshow = 10;
        }
    }
    public void CheckRipe()
    {
        // start is still true from Goto_pos, so restoring touch lets the next tap reach the ripe
        // branch of FruitTouched.
        arrow.SetActive(true);
        tutorial.StopInteraction();
        touch = true;
    }
    void OnDestroy()
    {
        DestroyImmediate(watertbnArrow);
        DestroyImmediate(arrow);
    }
}
