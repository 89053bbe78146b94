/*
 * Turns a drag gesture into a trailing chain of ingredient clones that can be dropped to bake.
 * OnBeginDrag clones each recipe ingredient sprite under its original parent and scales the clones
 * up. While dragging, Update eases the first clone toward the pointer and each later clone toward
 * the one before it. On release within raduis of center, Bake asks the machine to bake; if it is
 * cooking, the clones shrink away, and otherwise they slide back to the positions stored in Start
 * and are destroyed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class Draggable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public float speed;
    public float raduis;
    public Transform center;
    public GameObject[] Sprite;
    public GameObject[] temp_sprites;
    Store store;
    Vector3 pos1;
    Vector3 pos2;
    Vector3 pos3;
    Vector3 pos4;
    Vector3 lastpos;
    bool dragging;
    bool dragend;
    GameManager gm;

    void Start()
    {
        // Start must run before any drag, because every handler reads gm or store.
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        store = gm.store;
        pos1 = store.ingredientsSprites[0].transform.localPosition;
        pos2 = store.ingredientsSprites[1].transform.localPosition;
        pos3 = store.ingredientsSprites[2].transform.localPosition;
        pos4 = store.ingredientsSprites[3].transform.localPosition;
    }
    void Update()
    {
        if ( dragging && Sprite != null)
        {
            // The blend factor is deltaTime times speed, so with speed 10 at 60 frames per second
            // the clone covers about a sixth of the remaining gap each frame.
            Sprite[0].transform.position = Vector2.Lerp(Sprite[0].transform.position, lastpos, Time.deltaTime * speed);

            for (int i = 1; i < Sprite.Length; i++)
            {
                if(Sprite[i].gameObject.transform.parent.gameObject.activeInHierarchy)
                {
                    // Each clone chases its predecessor with factor speed+i, so with speed 10 the
                    // clone at i=2 uses 12. Clones whose parent is inactive in the hierarchy are
                    // left in place.
                    Sprite[i].transform.position = Vector2.Lerp(Sprite[i].transform.position , Sprite[i-1].transform.position , Time.deltaTime * ( speed+i));
                }
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        dragend = false;
        // The array is sized by the recipe's child count but filled from ingredientsSprites at the
        // same index, so that list needs at least as many entries.
        Sprite = new GameObject[store.RecipeIngredients.transform.childCount];
        for (int i = 0 ; i < Sprite.Length ;i++)
        {
            Sprite[i] = Instantiate(store.ingredientsSprites[i].gameObject, store.ingredientsSprites[i].rectTransform.position, store.ingredientsSprites[i].rectTransform.rotation);
            Sprite[i].GetComponent<RectTransform>().SetParent(store.ingredientsSprites[i].gameObject.transform.parent);
            Sprite[i].GetComponent<RectTransform>().anchoredPosition = store.ingredientsSprites[i].rectTransform.anchoredPosition;
            Sprite[i].GetComponent<RectTransform>().sizeDelta = store.ingredientsSprites[i].rectTransform.sizeDelta;
            Sprite[i].transform.localScale = new Vector3(1, 1, 1);
            // The clones grow to double size over one second while the drag starts.
            Sprite[i].transform.DOScale(2f, 1f);
        }
        lastpos = eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        dragging = true;
        dragend = false;
        lastpos = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        lastpos = eventData.position;
        dragend = true;
        dragging = false;
        print(Vector3.Distance(eventData.position , center.position));

        // The pointer's screen position is measured against the world position of center.
        if (Vector3.Distance(eventData.position , center.position) <= raduis && Vector3.Distance(center.position , eventData.position ) >= -raduis)
        {
            print("in raduis");
            Bake();
        }
        if (!gm.machine.cooking)
        {
            temp_sprites=Sprite;
            // Clearing Sprite stops Update from moving the clones while they tween home.
            Sprite = null;
            for (int i = 0; i < temp_sprites.Length; i++)
            {
                temp_sprites[i].transform.DOScale(1, 0.5f);

            }
            RemovingExtraSprites(temp_sprites);
            temp_sprites = null;
        }

    }
    /// <summary>
    /// Each of the first four clones slides back to the position captured in Start and is destroyed
    /// once its tween completes.
    /// </summary>
    public void RemovingExtraSprites(GameObject[] gb)
    {
            gb[0].GetComponent<RectTransform>().DOLocalMove(pos1 , 0.5f, false ).OnComplete(() => { Destroy(gb[0]); });
            gb[1].GetComponent<RectTransform>().DOLocalMove(pos2, 0.5f, false).OnComplete(() => { Destroy(gb[1]); });
            gb[2].GetComponent<RectTransform>().DOLocalMove(pos3, 0.5f, false).OnComplete(() => { Destroy(gb[2]); });
            gb[3].GetComponent<RectTransform>().DOLocalMove(pos4, 0.5f, false).OnComplete(() => { Destroy(gb[3]); });
    }
    public void destroy(GameObject gb)
    {
        Destroy(gb);
    }
    public void scaledown(GameObject [] gb)
    {
        gm.MachineViewClose();
        gm.machine.onTouch();
        for(int i=0;i<gb.Length;i++)
        {
            Destroy(gb[i]);
        }
    }
    public void Bake()
    {
        gm.machine.bakeRecipe();
        if( gm.machine.cooking)
        {

            // Only the first clone's shrink callback runs scaledown, which closes the machine view
            // and then destroys every clone in the array.
            Sprite[0].transform.DOScale(0, 1).OnComplete(() => { scaledown(Sprite); });
            for (int i = 1; i < Sprite.Length; i++)
            {
                Sprite[i].transform.DOScale(0, 1f );

            }
        }
    }

}
