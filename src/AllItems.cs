/*
 * Builds the inventory menu from three item lists and keeps a combined list for lookups. Start
 * gives each road, building and service item a tile cloned from imgPrefab, placed under the
 * matching container. Each tile's InventoryItem points at the item, it shows the item's sprite,
 * and its child named Text shows the cost. Every item is also appended to allItems in road,
 * building, service order, and getByPrefId searches that list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AllItems : MonoBehaviour
{
	public GameObject imgPrefab;
	
	public GameObject lstRoads;
	public GameObject lstBuildings;
	public GameObject lstServices;
	

	public List<Item> famRoad = new List<Item>();
	public List<Item> famBuildings = new List<Item>();   
	public List<Item> famServices = new List<Item>();  

	/// <summary>
	/// Filled by Start, so lookups made earlier see only what was set in the inspector. An item
	/// placed in two family lists appears here twice.
	/// </summary>
	public List<Item> allItems = new List<Item>();   

	private void Start()
	{
		foreach (Item item in famRoad)
		{
			GameObject imgObj = Instantiate(imgPrefab, Vector3.zero, Quaternion.identity);
			imgObj.transform.SetParent(lstRoads.transform);
			
			imgObj.GetComponent<InventoryItem>().itemPrefab = item;
			imgObj.GetComponent<Image>().sprite = item.imgSprite;
            // A cost of zero shows the word Free. Any other value, negatives included, shows its
            // number.
            if (item.cost == 0)
            {
                imgObj.transform.Find("Text").GetComponent<Text>().text = "Free";

            }
            else
            {
                imgObj.transform.Find("Text").GetComponent<Text>().text = item.cost.ToString();

            }
            allItems.Add(item);
		}

		foreach (Item item in famBuildings)
		{
			GameObject imgObj = Instantiate(imgPrefab, Vector3.zero, Quaternion.identity);
			imgObj.transform.SetParent(lstBuildings.transform);

			imgObj.GetComponent<InventoryItem>().itemPrefab = item;
			imgObj.GetComponent<Image>().sprite = item.imgSprite;
            if (item.cost == 0)
            {
                imgObj.transform.Find("Text").GetComponent<Text>().text = "Free";

            }
            else
            {
                imgObj.transform.Find("Text").GetComponent<Text>().text = item.cost.ToString();

            }
            allItems.Add(item);
		}

		foreach (Item item in famServices)
		{
			GameObject imgObj = Instantiate(imgPrefab, Vector3.zero, Quaternion.identity);
			imgObj.transform.SetParent(lstServices.transform);

			imgObj.GetComponent<InventoryItem>().itemPrefab = item;
			imgObj.GetComponent<Image>().sprite = item.imgSprite;
            if (item.cost == 0)
            {
                imgObj.transform.Find("Text").GetComponent<Text>().text = "Free";

            }
            else
            {
                imgObj.transform.Find("Text").GetComponent<Text>().text = item.cost.ToString();

            }
            allItems.Add(item);
		}
	}

    /// <summary>
    /// Returns the first match in road, building, service order. With no match it falls back to the
    /// first element, and it throws if allItems is empty.
    /// </summary>
    public Item getByPrefId(int prefId)
    {
        foreach (var item in allItems)
        {
            if (item.prefId == prefId)
            {
                return item;
            }
        }

        return allItems[0];
    }
}
