/*
 * Takes pointer clicks on its object; while a FarmOrders instance exists, a click turns off the
 * box collider, so the object stops receiving further clicks.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GoldBoxTouch : MonoBehaviour, IPointerClickHandler
{
    public static GoldBoxTouch instance;
    public BoxCollider touchCollider;

    void Awake()
    {
        instance = this;
        if(!touchCollider)
        {
            touchCollider = GetComponent<BoxCollider>();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if(FarmOrders.instance)
        {
        touchCollider.enabled = false;

        }
    }
}
