using UnityEngine;

/// <summary>
/// Orbits the camera around target while enabled, keeping it in view (the watering view).
/// </summary>
public class RotateAround : MonoBehaviour
{
    public Transform target;
    public float speed = 10;

    public void SetTarget(Transform t)
    {
        target = t;
    }

    void Update()
    {
        if (target)
        {
            transform.RotateAround(target.position, Vector3.up, speed * Time.deltaTime);
            transform.LookAt(target);
        }
    }
}
