/*
 * Flies a star or coin icon to a UI destination, shakes the destination and then credits the
 * reward chosen by the GameObject's name. The icon is reset afterwards so it can be reused: it is
 * hidden, moved back to local zero and its image is re-enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StarsAndCoins : MonoBehaviour {
   
    public GameObject destination;
    public GameObject destination1;
    

    public float time = 0.5f;
    public int add;
    private int radius = 100;
    private Vector3 randomDirection;
    public Player player;
    public Store store;
    public GameManager gm;
    Vector3[] path = new Vector3[2];
    Vector3 zero = Vector3.zero;

    /// <summary>
    /// Flies the icon along a curved path through a random point within 100 units of destination1
    /// to destination, then plays the arrival animation. Lowercase start is not a Unity message, so
    /// the caller has to invoke it explicitly.
    /// </summary>
    public void start()
    {
        float xpos = destination1.GetComponent<RectTransform>().position.x;
        float ypos = destination1.GetComponent<RectTransform>().position.y;
        // The waypoint is taken from a 200-by-200 square centred on destination1.
        randomDirection = new Vector3(Random.Range(xpos - radius,xpos + radius), Random.Range(ypos - radius, ypos + radius), 0);
        path[0] = randomDirection;
        path[1] = destination.transform.position;
        // The flight lasts 1 + time, which is 1.5 s by default.
        transform.DOPath(path, 1 + time, PathType.CatmullRom, PathMode.Sidescroller2D, 20).SetEase(Ease.InQuad).OnComplete(Animation);
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// A straight-line alternative to start that ends in the same Animation.
    /// </summary>
    void GoToDestination()
    {
        transform.DOMove(destination.transform.position, 0.1f + time).SetEase(Ease.InCirc).OnComplete(Animation);
    }

    private void Animation()
    {
        // The image is hidden while the destination shakes.
        this.GetComponent<Image>().enabled = false;
        destination.transform.DOShakeScale(0.3f, 1, 10, 90).OnComplete(destroy);

    }
    

    private void destroy()
    {
       
        // A reward is given only when add is positive and the name is exactly "Star" or "Coin".
        // Any other name only resets the icon.
        if (add > 0)
            switch (this.name)
            {
                case "Star":
                    gm.ShowMessage("+" + add + " exp", Color.green);
                    player.addExp(add);
                    break;
                case "Coin":
                    gm.ShowMessage("+" + add + " coins", Color.green, 1.1f);
                    store.addMoney(add);
                    break;
            }
        // Returns the destination to unit scale after the shake.
        destination.transform.DOScale(Vector3.one, 0.1f);
        this.gameObject.SetActive(false);
        this.transform.localPosition = zero;
        this.GetComponent<Image>().enabled = true;
    }
}
