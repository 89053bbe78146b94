/*
 * Snaps a vertical scroll list of recipe buttons to whichever button is nearest a centre marker,
 * then tells the open station which recipe is selected. Each frame Update measures each button's
 * vertical distance to center, picks the nearest unless Goto has fixed a choice, stops slow
 * scrolling, and eases the content toward that button while not dragging. The station is told once
 * per drag, when the content settles within 3 units of the target. buttonLength rebuilds the
 * button arrays from Content's children when a station opens.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;



public class ScrollRectSnap : MonoBehaviour
{


    public RectTransform Content;

    public Button[] bttn;

    public RectTransform center;

    public float[] distance;

    public float[] distReposition;

    private bool dragging;

    private int bttnDistance;

    public int minButtonNum;

    public int currentbtn;

    private int bttnLength;

    bool messagesend;

    GameManager gm;

    bool targetnearestbutton = true;
    void Start()
    {
        minButtonNum = 0;
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();

        bttnLength = bttn.Length;
        distance = new float[bttnLength];
        distReposition = new float[bttnLength];


        // Reads bttn[1], so the list needs at least two buttons.
        bttnDistance = (int)Mathf.Abs(bttn[1].GetComponent<RectTransform>().anchoredPosition.y - bttn[0].GetComponent<RectTransform>().anchoredPosition.y);
    }

    void Update()
    {
        for (int i = 0; i < bttn.Length; i++)
        {
            distReposition[i] = center.GetComponent<RectTransform>().position.y - bttn[i].GetComponent<RectTransform>().position.y;

            distance[i] = Mathf.Abs(distReposition[i]);
        }

        if (targetnearestbutton)
        {
            float minDistance = Mathf.Min(distance);

            for (int a = 0; a < bttn.Length; a++)
            {
                // With equal distances, the last of the equal buttons wins.
                if (minDistance == distance[a])
                {
                    minButtonNum = a;
                }
            }
        }


        // On stop dragging Snap To Nearest Button
        if (100f > Mathf.Abs(GetComponent<ScrollRect>().velocity.y))
        {
            GetComponent<ScrollRect>().velocity = Vector2.zero;
        }

        if (!dragging)
        {
            LerpToBttn(-bttn[minButtonNum].GetComponent<RectTransform>().anchoredPosition.y);


        }
    }

    /// <summary>
    /// Moves a fraction Time.deltaTime * 10 of the gap each frame (about 1/6 at 60 fps) and jumps
    /// straight to the target once within 5 units. The target is the negated anchored y of the
    /// button, which brings that button to the content origin.
    /// </summary>
    void LerpToBttn(float position)
    {
        float newY = Mathf.Lerp(Content.anchoredPosition.y, position, Time.deltaTime * 10f);
        if (Mathf.Abs(position - newY) < 5)
        {
            newY = position;
        }

        if ((Mathf.Abs(newY) >= (Mathf.Abs(position) - 3) && (Mathf.Abs(newY) <= (Mathf.Abs(position) + 3))))
        {
            if (!messagesend)
            {
                messagesend = true;
                if (gm.machine)
                {
                    gm.machine._Recipe(minButtonNum);
                }
            }
        }

        Vector2 newPosition = new Vector2(Content.anchoredPosition.x, newY);
        Content.anchoredPosition = newPosition;


    }

    /// <summary>
    /// Re-arms the settle notice and returns to nearest-button targeting after any Goto.
    /// </summary>
    public void StartDrag()
    {
        messagesend = false;
        dragging = true;
        targetnearestbutton = true;
    }

    public void EndDrag()
    {
        dragging = false;
    }


    /// <summary>
    /// Selects a button directly and notifies the station at once; messagesend stops the settle
    /// check from sending it again.
    /// </summary>
    public void Goto(int btn)
    {
        if (gm.machine)
        {
            targetnearestbutton = false;
            minButtonNum = btn;
            currentbtn = minButtonNum;


            gm.machine._Recipe(minButtonNum);
            messagesend = true;
        }
    }

    public void onMove()
    {
    }

    /// <summary>
    /// Takes the first length children of Content as buttons; length must be at least 2 for the
    /// spacing read below.
    /// </summary>
    public void buttonLength(int length)
    {
        bttn = new Button[length];

        for (int x = 0; x < bttn.Length; x++)
        {
            bttn[x] = Content.transform.GetChild(x).GetComponent<Button>();
        }

        bttnLength = bttn.Length;
        distance = new float[bttnLength];
        distReposition = new float[bttnLength];


        bttnDistance = (int)Mathf.Abs(bttn[1].GetComponent<RectTransform>().anchoredPosition.y - bttn[0].GetComponent<RectTransform>().anchoredPosition.y);
    }

}
