/*
 * Turns a slider drag into an action on this object. After the mouse is released, a slider value
 * above 0.8 makes onvalue reset the slider, hide the object canvas and call a method on the
 * Animals, Fruits, Vegetable or Crops component chosen by the GameObject's name. up is false
 * between OnMouseDown and OnMouseUp, and the mouse handlers reset the slider to zero in the cases
 * that don't trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class Seeding : MonoBehaviour
{
    private bool up;
    public GameManager gm;
    public GameObject slider;
    public GameObject Icon;
    public bool seed = true;
    // Use this for initialization
    void Start()
    {
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
    }
    /// <summary>
    /// A name outside the four cases still clears seed, hides the canvas and resets the slider.
    /// </summary>
    public void onvalue()
    {
        //value is changed
        if (slider.GetComponent<Slider>().value > 0.8f && up)
        {
            seed = false;
            gm.HideObjectCanvas(0.25f);
            slider.GetComponent<Slider>().value = 0f;
            up = false;
            switch (gameObject.name)
            {
                case "Animal":
                    GetComponent<Animals>().OnTouch();
                    break;
                case "Fruits":
                    GetComponent<Fruits>().OnTouch();
                    break;
                case "Vegetable":
                    GetComponent<Vegetable>().onTouch();
                    break;
                case "Crops":
                    GetComponent<Crops>().SeedingDone();
                    break;
            }
        }
    }
    void OnMouseUp()
    {
        up = true;
        if (slider)
        {
            if (slider.GetComponent<Slider>().value <= 0.8f && up)
            {
                onvalue();
            }
            else if (slider)
            {
                slider.GetComponent<Slider>().value = 0f;
            }
        }
    }
    void OnMouseDown()
    {
        up = false;
    }
    void OnMouseOver()
    {
        if (slider)
        {
            if (slider.GetComponent<Slider>().value < 0.8f && up)
            {
                slider.GetComponent<Slider>().value = 0f;
            }
        }
    }
}
