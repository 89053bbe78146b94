using UnityEngine;

/// <summary>
/// Placing mode after a shop purchase: while enabled, a tap on a plot with the remembered tag buys
/// that plot, and the pressed shop entry is charged its current tier price.
/// </summary>
public class BuyItems : MonoBehaviour
{
    public Shop shop;
    string kind;
    int enabledFrame;

    public void buy(string tag)
    {
        kind = tag;
    }

    void OnEnable()
    {
        // The tap on the shop button that opened placing mode is not a tap on a plot.
        enabledFrame = Time.frameCount;
    }

    void Update()
    {
        if (!Input.GetMouseButtonUp(0) || Time.frameCount == enabledFrame)
            return;
        RaycastHit hit;
        if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit) || !hit.transform.CompareTag(kind))
            return;
        int i = shop.pressedbtn;
        switch (kind)
        {
            case "TreeFields":
                if (hit.transform.GetComponent<Fruits>().buy())
                    Charge(ref shop.fruits[i].price, "Fruits" + i + "Price");
                break;
            case "Crops":
                if (hit.transform.GetComponent<Crops>().buy())
                    Charge(ref shop.crops[i].price, "Crops" + i + "Price");
                break;
            case "Vegetable":
                if (hit.transform.GetComponent<Vegetable>().buy())
                    Charge(ref shop.vegetables[i].price, "Vegetables" + i + "Price");
                break;
        }
    }

    /// <summary>
    /// Charges the animal entry the shop has pressed before its pen is shown.
    /// </summary>
    public void BuyAnimals()
    {
        Charge(ref shop.animal[shop.pressedbtn].price, "Animals" + shop.pressedbtn + "Price");
    }

    void Charge(ref Shop.Price price, string key)
    {
        shop.store.addMoney(-price.price[price.buy]);
        price.buy++;
        shop.file.Save(key, price.buy);
        shop.NewUnlocks();
    }
}
