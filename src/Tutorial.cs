using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Guided tutorial for a new game. The step saved under the "tutorial" key picks the step component
/// to run: 0 fruit, 1 sell the apples, 2 mill, 3 sell the flour, 4 cow, 5 sell the milk, 6
/// decorate. Each step raises the saved step itself when done; 11 marks the tutorial as finished.
/// </summary>
public class Tutorial : MonoBehaviour
{
    public GameManager gm;
    public Shop shop;
    public GameObject touch;
    public GameObject Character;
    public GameObject Tap;
    public GameObject time_arrow;
    public GameObject seed_arrow;
    public GameObject NewLevel;
    public GameObject farmordersboard;
    public Vector3 Farmorderspos;
    public Fruits fruit;
    public Vector3 fruitpos;

    void Start()
    {
        if (!PlayerPrefs.HasKey("tutorial"))
        {
            PlayerPrefs.SetInt("tutorial", 0);
        }
        if (PlayerPrefs.GetInt("tutorial") < 11)
        {
            // Closing the level-up screen after a sale starts the next step.
            NewLevel.GetComponent<Button>().onClick.AddListener(tutorial);
            tutorial();
        }
    }

    public void tutorial()
    {
        switch (PlayerPrefs.GetInt("tutorial"))
        {
            case 0: GetComponent<FruitTutorial>().Goto_pos(); break;
            case 1: GetComponent<FarmOrderTutorial>().GO_TO_BoardPosition(EveryItem.Apple.ToString()); break;
            case 2: GetComponent<MachineTutorial>().ShopPointing(); break;
            case 3: GetComponent<FarmOrderTutorial>().GO_TO_BoardPosition(EveryItem.Wheatflour.ToString()); break;
            case 4: GetComponent<AnimalTutorial>().ShopPointing(); break;
            case 5: GetComponent<FarmOrderTutorial>().GO_TO_BoardPosition(EveryItem.Milk.ToString()); break;
            case 6: GetComponent<DecorationTutorial>().ShopPointing(); break;
            default:
                // Past the last step the tutorial ends for good, leaving the game as after any step:
                // the speech closed and the shop button and tabs that the last step locked enabled.
                PlayerPrefs.SetInt("tutorial", 11);
                Close();
                gm.GetComponent<Player>().Shop.GetComponent<Button>().enabled = true;
                for (int i = 0; i < shop.tabButtons.Length; i++)
                {
                    shop.tabButtons[i].GetComponent<Button>().enabled = true;
                }
                Destroy(GetComponent<FruitTutorial>());
                Destroy(GetComponent<FarmOrderTutorial>());
                Destroy(GetComponent<MachineTutorial>());
                Destroy(GetComponent<AnimalTutorial>());
                Destroy(GetComponent<DecorationTutorial>());
                break;
        }
    }

    /// <summary>
    /// The character says text, typed out after delay; tap also shows the Tap prompt.
    /// </summary>
    public void Message(string text, float delay, bool tap)
    {
        Character.SetActive(true);
        Text speech = Character.GetComponentInChildren<Text>();
        speech.DOKill();
        speech.text = "";
        speech.DOText(text, text.Length * 0.02f).SetDelay(delay);
        Tap.SetActive(tap);
    }

    /// <summary>
    /// Turns off camera touch and scene raycasts, so only the steps' own raycasts act on taps.
    /// </summary>
    public void StopInteraction()
    {
        touch.GetComponent<TouchCamera>().enabled = false;
        touch.GetComponent<PhysicsRaycaster>().enabled = false;
    }

    public void HideCanvas()
    {
        gm.Shop.enabled = false;
        gm.storecanvas.enabled = false;
        gm.pnFarmOrders.enabled = false;
        gm.Setting.enabled = false;
    }

    public void Close()
    {
        Character.SetActive(false);
        Tap.SetActive(false);
        gm.DefaultTouch();
    }
}
