/*
 * Clicking the ground hides the object canvas over 0.25 seconds, but only when no work is running
 * and the camera press lasted under 0.2 seconds.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class GroundTouch : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        if (GameManager.instance.onWork)
        {
            return;
        }

        if (GameManager.instance.Camera.GetComponent<TouchCamera>().downtime < 0.2f)
        {
            GameManager.instance.HideObjectCanvas(0.25f);
        }
    }
}
