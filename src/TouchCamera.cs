/*
 * Gives touch control of a perspective camera: one finger pans, two fingers pinch to change the
 * field of view. Both gestures write target values, pos and new_size, which the camera eases
 * toward each frame when smooth is positive. Update runs zoom and then pan unless
 * GameManager.machineview is set, and tracks how long touches are held in downtime.
 */
using UnityEngine;
using UnityEngine.UI;
using ControlFreak2;
using DG.Tweening;

public class TouchCamera : MonoBehaviour
{
    // Sceen
    Vector2 oldTouchVector;
    float oldTouchDistance;

    // Bounding box
    public bool bounds;
    public Vector3 minCamPos;
    public Vector3 maxCamPos;
    public GameObject farmordersview;

    public Camera cam;
    public float DragSpeed;
    public float Drag;
    public Ihandler ihandler;
    public GameManager gm;
    public FarmOrders farmorders;
    /// <summary>
    /// Seconds that touches have been held. It grows while any touch is down and is reset to 0 once
    /// there is no touch and the left mouse button is up.
    /// </summary>
    public float downtime;
    public bool tutorial;
    private float speed;
    private float orthosize;
    public float constant;
    public TouchTrackPad cameratouch;
    private Rigidbody rigidbody;
    private Vector3 mouseOrigin;
    /// <summary>
    /// The target position that PanCamera eases toward. SetPosition also writes it when it
    /// refocuses the camera.
    /// </summary>
    public Vector3 pos;
    public Vector3 temp_pos;
    public Vector3 move;
    public Vector3 delta;
    public string inputX;
    public string inputY;
    public float smooth;
    private Quaternion forwardRotation;
    private bool isPanning;

    public float zoomMin=10;
    public float zoomMax=80;
    public float orthoZoomSpeed = 0.1f;
    private float deltaMagnitudeDiff;
    private float new_size;

    private float prevTouchDeltaMag;
    private float touchDeltaMag;
    private Touch touchZero;
    private Touch touchOne;
    private Vector2 touchZeroPrevPos;
    private Vector2 touchOnePrevPos;

    private Vector2?[] oldTouchPositions = {
        null,
        null
    };

    bool moving = true;
    Vector3 clamp = new Vector3();





    void Awake()
    {
        // The added Rigidbody has no gravity and frozen rotation, so it cannot tip the camera
        // over. new_size starts at the current field of view, so CameraZoom holds the view still
        // until the first pinch.
        rigidbody = gameObject.AddComponent<Rigidbody>();
        rigidbody.useGravity = false;
        rigidbody.mass = 0.01f;
        rigidbody.freezeRotation = true;
        new_size = cam.fieldOfView;


    }

    private void Start()
    {
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        pos = transform.position;
    }


    public void PanCamera()
    {
        // The camera moves toward the existing target first and the target is updated afterwards,
        // so this frame's drag shows from the next frame on.
        if (smooth > 0) { transform.position=Vector3.Lerp(transform.position,pos, Time.deltaTime * smooth); }
        else { transform.position = pos; }

        // keep it lateral
        if (Input.touchCount == 1)
        {
            // Subtracting the finger delta moves the view against the drag direction, with screen
            // y mapped to world z.
            pos.x -= Input.touches[0].deltaPosition.x * DragSpeed;
            pos.z -= Input.touches[0].deltaPosition.y * DragSpeed;
        }

        // The x and z limits shrink by the field of view, so a wider view stays farther from the
        // edges. With minCamPos.x 0, maxCamPos.x 100 and a view of 30, x is held between 30 and
        // 70.
        pos.x = Mathf.Clamp(pos.x, minCamPos.x+cam.fieldOfView, maxCamPos.x- cam.fieldOfView);
        pos.y = Mathf.Clamp(pos.y, minCamPos.y, maxCamPos.y);
        pos.z = Mathf.Clamp(pos.z, minCamPos.z+cam.fieldOfView, maxCamPos.z- cam.fieldOfView);

    }


    public void CameraZoom()
    {
        if (Input.touchCount == 2 && Input.touches[0].phase == TouchPhase.Moved)
        {
            // Find the position in the previous frame of each touch.
            touchZero = Input.GetTouch(0);
            touchOne = Input.GetTouch(1);
            touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            deltaMagnitudeDiff = prevTouchDeltaMag- touchDeltaMag;
            new_size = cam.fieldOfView + deltaMagnitudeDiff * DragSpeed;
        }

        if (smooth > 0) { cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, new_size, Time.deltaTime * smooth); }
        else { cam.fieldOfView = new_size; }
        // The clamp allows one degree beyond each limit, so 9 to 81 with the default values.
        cam.fieldOfView = Mathf.Clamp(cam.fieldOfView, zoomMin - 1, zoomMax + 1);

    }

    /// <summary>
    /// Wraps the angle by only one full turn: -400 becomes -40 before clamping, but -800 becomes
    /// -440 and is then clamped to min.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360F) angle += 360F;
        if (angle > 360F) angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }
    void Update()
    {
        if (gm.machineview)
        {
            return;
        }
        if (Input.touchCount > 0) { downtime += Time.deltaTime; }

        CameraZoom();
        PanCamera();

        if (Input.touchCount == 0 && !Input.GetMouseButton(0)) { downtime = 0; }
    }
    void OnDisable()
    {
        // Stops any motion left in the added Rigidbody while SetPosition has touch control turned
        // off.
        rigidbody.velocity = Vector3.zero;
        moving = false;
    }
}
