/*
 * Drags the object it is added to across machine plots. While the pointer is held on it, each
 * frame casts a ray from the pointer. If the ray hits a MachineGrid plot whose flag is false, the
 * object tweens there in x and z over 0.2 seconds at its own height, and that plot is recorded in
 * GameManager. inMove blocks any new move until moveDone clears it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class ItemEdit : MonoBehaviour
{
    Vector3 v3Pos;
    public GameObject goTemp;
    GameObject left, right, front, back;
    RaycastHit hit;
    GameManager gameManager;
    bool inMove;
    bool touched;
    private AudioSource sourceMover = null;

    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
        createRayPoints();
        sourceMover = gameObject.AddComponent<AudioSource>();


    }
    private void createRayPoints()
    {

    }
    float transitionDelay = 0.2f;
    public void Update()
    {

      // Touches in a bottom band are ignored; the band is 166 times height over width, so 1080
      // wide by 1920 high gives about 295 pixels.
      float feetScreenHeight = (float)Screen.height / Screen.width * 166f;
      if (Input.touchCount > 0)
      {
          if(Input.GetTouch(0).position.y<feetScreenHeight)
          {
              return;
          }
      }
        ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit))
        {
            if (hit.transform.CompareTag("MachineGrid") && !hit.transform.gameObject.GetComponent<LandItem>().flag && !inMove && touched)
            {
                inMove = true;
                gameManager.editingLandItem = hit.transform.gameObject;
                transform.DOMove(new Vector3(hit.transform.position.x, transform.position.y, hit.transform.position.z), transitionDelay).OnComplete(moveDone);
            }
        }
    }
    /// <summary>
    /// Puts the machine back on its original plot, sets that plot's flag again and marks the move as
    /// in progress.
    /// </summary>
    public void reset()
    {
        int id = gameManager.myOldLandId;
        GameObject[] myLands = GameObject.FindGameObjectsWithTag("MachineGrid");
        foreach(GameObject l in myLands)
        {
            if(l.GetComponent<LandItem>().id==id)
            {
                l.GetComponent<LandItem>().flag = true;
                transform.position = new Vector3(l.transform.position.x, transform.position.y, l.transform.position.z);
                inMove = true;
                break;
            }
        }
    }
    Ray ray;
    float threshold = 9f;
    private void OnMouseDrag()
    {
        // touched gates Update's moves, and isDraging tells GameManager a drag is under way;
        // OnMouseUp clears both.
        touched = true;
        gameManager.isDraging = true;
        

    }
    private void OnMouseUp()
    {
        touched = false;
        gameManager.isDraging = false;
    }
    void moveDone()
    {
        inMove = false;
    }
    private void OnDestroy()
    {

    }
}
