/*
 * Wires its Button to discard the configured item from the store, and falls back to the first
 * Store in the scene when none is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetEnum : MonoBehaviour
{
    public EveryItem item;

    public Store store;

    private void Start()
    {
        if (!store)
        {
            store = FindObjectOfType<Store>();
        }
        // Only listeners added from script are cleared; ones set in the Inspector stay.
        base.GetComponent<Button>().onClick.RemoveAllListeners();
        base.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.Discarditem));

    }

    public void Discarditem()
    {
        // The Store is checked again on each click.
        if (!store)
        {
            store = FindObjectOfType<Store>();
        }
        print("Discard" + item);
        this.store.discardbtn(item);
    }
}
