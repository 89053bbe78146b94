/*
 * Spawns a shop item into the scene: onSelect casts a ray and, on a grid or item hit, creates the
 * prefab there, attaches ItemEdit and hands it to GameManager's editing state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InventoryItem : MonoBehaviour
{

    public Item itemPrefab;
    AudioSource srcClick;
    GameManager gameManager;
    RaycastHit hit;
    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
        srcClick = GetComponent<AudioSource>();
    }

    public void onSelect()
    {
        if (!gameManager.isEditing)
        {
            // The ray aims 150 pixels above the pointer, not at it; isEditing blocks a second
            // spawn until something clears it.
            Ray ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y + 150, Input.mousePosition.z));
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform.CompareTag("gridPart") || hit.transform.CompareTag("items"))
                {
                    GameObject go = Instantiate(itemPrefab.gameObject, hit.transform.position, Quaternion.identity);
                    go.AddComponent<ItemEdit>();
                    gameManager.EditingItem = go;
                    gameManager.editingLandItem = hit.transform.gameObject;
                    gameManager.isEditing = true;
                    srcClick.Play();
                }
            }

        }
    }


}
