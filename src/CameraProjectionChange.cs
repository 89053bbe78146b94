using UnityEngine;

/// <summary>
/// Setting ChangeProjection runs the projection blend of SetPosition once, then clears the flag.
/// </summary>
public class CameraProjectionChange : MonoBehaviour
{
    public bool ChangeProjection;

    void Update()
    {
        if (ChangeProjection)
        {
            ChangeProjection = false;
            GetComponent<SetPosition>().ChangeProjection();
        }
    }
}
