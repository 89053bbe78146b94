/*
 * Sets drag true when the pointer enters or presses this object and false when it exits or
 * releases; the legacy mouse callbacks both clear it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Ihandler : MonoBehaviour , IPointerEnterHandler, IPointerExitHandler , IPointerDownHandler , IPointerUpHandler
{

    public bool drag;

    public void OnPointerEnter(PointerEventData eventData)
    {
        this.drag = true;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        this.drag = false;
    }
    public void OnPointerDown(PointerEventData eventData)
    {
        this.drag = true;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        this.drag = false;
    }

    private void OnMouseUp()
    {
        this.drag = false;
    }
    /// <summary>
    /// OnMouseOver runs every frame the mouse is over this object's collider, so drag is cleared
    /// each of those frames, even after OnPointerEnter set it.
    /// </summary>
    private void OnMouseOver()
    {
        this.drag = false;
    }
}
