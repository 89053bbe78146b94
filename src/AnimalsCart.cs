/*
 * Shows the animals bought for a cart. The saved shop index picks shop.animal[index].price.buy,
 * that many entries of Animals are activated and the rest are hidden. Purchase state uses the same
 * "Animals"+id key pattern as Animals, with a string id here.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System;

public class AnimalsCart : MonoBehaviour {
    public string id;
    public GameObject[] Animals;
    public Shop shop;
    public Storeitems file;
    GameManager gm;
    bool bought;
    int index;
    int buy;
    // Use this for initialization
    void Start () {
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        if (PlayerPrefs.HasKey("Animals" + id))
        {
            bought = file.LoadBool("Animals" + id + "bought");
            if (bought)
            {
                index = file.Load("Animals" + id + "Index");
                buy = shop.animal[index].price.buy;
                for (int i = 0; i < Animals.Length; i++)
                {
                    Animals[i].SetActive(false);
                }
                // buy can be at most Animals.Length; buy 3 activates Animals[0] through
                // Animals[2].
                for (int i=0;i<buy;i++)
                {
                    Animals[i].SetActive(true);
                }
            }
            else
            {
                for (int i = 0; i < Animals.Length; i++)
                {
                    Animals[i].SetActive(false);
                }
            }
        }
        else //First Time
        {
            // First run: stores not bought and index 0.
            PlayerPrefs.SetInt("Animals" + id, 1);
            file.SaveBool("Animals" + id + "bought", false);
            file.Save("Animals" + id + "Index", 0);
            for (int i = 0; i < Animals.Length; i++)
            {
                Animals[i].SetActive(false);
            }
        }
        GameManager.isloaded = true;
    }

    /// <summary>
    /// Activates buy animals and calls each one's Animals.Buy, which copies the same pressedbtn
    /// entry, so every new pen starts in seeding.
    /// </summary>
    public bool Buy()
    {
        if (!gm)
        {
            gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        }
        print("Animal Buy");
        bought = true;
        file.Save("Animals" + id + "Index", shop.pressedbtn);
        file.SaveBool("Animals" + id + "bought", bought);
        buy = shop.animal[shop.pressedbtn].price.buy;
        print(buy);
        for (int i=0;i<buy;i++)
        {
            Animals[i].SetActive(true);
            Animals[i].GetComponentInChildren<Animals>().Buy();
        }
        gm.DefaultTouch();
        return true;
    }
}
