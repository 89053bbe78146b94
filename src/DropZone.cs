/*
 * Passes a drop on this object to the dragged object's Draggable by calling its Bake; pointer
 * enter and exit do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DropZone : MonoBehaviour , IDropHandler , IPointerEnterHandler , IPointerExitHandler
{
    public void Start()
    {

    }
   
	public void OnPointerEnter(PointerEventData eventData)
	{

	}
	public void OnPointerExit(PointerEventData eventData)
	{

	}
	public void OnDrop(PointerEventData eventData)
	{
        // pointerDrag is the object the pointer began dragging.
        Draggable d = eventData.pointerDrag.GetComponent<Draggable>();
		if (d != null)
		{
            d.Bake();
        }
	}
	
}
