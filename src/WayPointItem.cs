/*
 * Draws an editor sphere gizmo, radius size, colour gizoColor, at this position.
 */
using UnityEngine;

public class WayPointItem : MonoBehaviour
{
    public float size = 15;
    public Color gizoColor = Color.yellow;
    private void OnDrawGizmos()
    {
        Gizmos.color = gizoColor;
        Gizmos.DrawSphere(transform.position, size);
    }
}
