/*
 * Runs the decoration step of the tutorial. It zooms the orthographic camera, arms the shop
 * button, opens tab 4 with all tabs locked, and waits for the decoration button. Once that is
 * pressed, the camera focuses on Vegepos and the fence is hidden. Two groups of objects then fly
 * in staggered arcs to their target transforms, one second apart, scheduled with Invoke. After the
 * second group lands, the player gets experience equal to the level slider's maximum, the fence is
 * restored, fencepos is hidden and the "tutorial" counter is advanced.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class DecorationTutorial : MonoBehaviour {

    /// <summary>
    /// One two-point path array is reused for every flight tween.
    /// </summary>
    Vector3[] path = new Vector3[2];
    public GameObject ShopArrow;
    public GameObject BtnArrow;
    public GameObject Shopbtn;
    public GameObject Decorationtbn;
    Tutorial tutorial;
    public GameObject Vegepos;
    public GameObject Fence;
    public GameObject fencepos;
    public FarmOrders farmorder;
    public Transform[] type1pos, type2pos;
    public Transform[] type1, type2;

    int childs;
    /// <summary>
    /// time is the length of each flight. add is the stagger between objects, and delay accumulates
    /// it.
    /// </summary>
    float time = 1f;
    int current;
    Vector3 pos;
    float add = 0.1f;
    float delay;
	
    void Start () {
        tutorial = GetComponent<Tutorial>();
    }

    //Start Shop tutorial
    public void ShopPointing()
    {
        tutorial.gm.Camera.GetComponent<Camera>().DOOrthoSize(15, 0.5f).OnComplete(() =>
        {
            tutorial.Message("Lets decorate your farm.\nOpen Shop", 0.5f, false);
            ShopArrow.SetActive(true);
            ShopArrow.GetComponent<Animator>().enabled = true;
            Shopbtn.GetComponent<Button>().enabled = true;
            Shopbtn.GetComponent<Button>().onClick.AddListener(OnShopClick);

        });
    }

    public void OnShopClick()
    {
        tutorial.Character.SetActive(false);

        Shopbtn.GetComponent<Button>().onClick.RemoveListener(OnShopClick);
        Shopbtn.GetComponent<Button>().enabled = false;
        ShopArrow.SetActive(false);
        ShopArrow.GetComponent<Animator>().enabled = false;
        BtnArrow.SetActive(true);
        BtnArrow.GetComponent<Animator>().enabled = true;
        tutorial.shop.TabBTN(4);
        for (int i = 0; i < tutorial.shop.tabButtons.Length; i++)
        {
            tutorial.shop.tabButtons[i].GetComponent<Button>().enabled = false;
        }
        tutorial.StopInteraction();
        Decorationtbn.GetComponent<Button>().onClick.AddListener(GetDecoration);
    }

    public void GetDecoration()
    {
        tutorial.Character.SetActive(true);
        Decorationtbn.GetComponent<Button>().onClick.RemoveListener(GetDecoration);
        BtnArrow.SetActive(false);
        BtnArrow.GetComponent<Animator>().enabled = false;
        tutorial.touch.GetComponent<SetPosition>().FocusOnObject(Vegepos.transform, 7.5f);
        tutorial.touch.GetComponent<Camera>().DOFieldOfView(35, 0.5f);
        tutorial.StopInteraction();
        Fence.SetActive(false);
        // The groups start 1 s and 2 s after the button press.
        Invoke("ShowTypeOne", 1);
        Invoke("ShowTypeTwo", 2);
    }

    //End

    public void ShowTypeOne()
    {
        // Objects are paired in reverse. With 3 objects and 3 targets, type1[2] goes to
        // type1pos[0] and type1[0] goes to type1pos[2]. Having more targets than objects would
        // index below zero.
        int current = type1.Length;
        type1[0].parent.gameObject.SetActive(true);
        for (int i = 0; i < type1pos.Length; i++)
        {
            current--;
            path[0] = type1[current].localPosition;
            // The first waypoint is the object's own start raised by 5 units, so the Catmull-Rom
            // path arcs up and then down onto the target.
            path[0].y = type1[current].localPosition.y + 5;
            path[1] = type1pos[i].localPosition;
            type1[current].DOLocalPath(path, time, PathType.CatmullRom, PathMode.Full3D, 10).SetDelay(delay).SetEase(Ease.InQuad);
            type1[current].DOLocalRotate(type1pos[i].localEulerAngles, time).SetDelay(delay).SetEase(Ease.InQuad);
            // Each object starts 0.1 s after the previous one.
            delay += add;
        }
    }

    public void ShowTypeTwo()
    {
        delay = 0f;
        int current = type2.Length;
        type2[0].parent.gameObject.SetActive(true);
        for (int i = 0; i < type2pos.Length; i++)
        {
            current--;
            path[0] = type2[current].localPosition;
            path[0].y = type2[current].localPosition.y + 5;
            path[1] = type2pos[i].localPosition;
            type2[current].DOLocalPath(path, time, PathType.CatmullRom, PathMode.Full3D, 10).SetDelay(delay).SetEase(Ease.InQuad);
            type2[current].DOLocalRotate(type2pos[i].localEulerAngles, time).SetDelay(delay).SetEase(Ease.InQuad);
            delay += add;
        }
        // With 4 objects, delay ends at 0.4. The last flight starts at 0.3 s and ends at 1.3 s,
        // and completion runs at 1.4 s, after every flight has landed.
        Invoke("Decoration_Completed", time + delay);
    }

    public void Decoration_Completed()
    {
        // The experience amount is the level slider's maxValue truncated to an int.
        farmorder.ADDEXP((int)GetComponent<Player>().playerlevel.GetComponent<Slider>().maxValue);
        int i = PlayerPrefs.GetInt("tutorial");
        Fence.SetActive(true);
        fencepos.SetActive(false);
        PlayerPrefs.SetInt("tutorial", (i) + 1);

    }
    private void OnDestroy()
    {
        // fencepos is destroyed immediately together with this component.
        DestroyImmediate(fencepos);
    }

}
