using UnityEngine;

public class Floating : MonoBehaviour
{
    private Rigidbody rb;
    public float force = 2;

    private void OnCollisionStay(Collision collision)
    {
        rb = collision.rigidbody;
        if (rb)
        {
            // ForceMode.Acceleration makes the push independent of the body's mass; applied at the
            // body's own position, it lifts evenly without turning it.
            rb.AddForceAtPosition(collision.transform.up * force, collision.transform.position, ForceMode.Acceleration);
        }
    }

}
