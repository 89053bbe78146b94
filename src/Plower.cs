/*
 * Plows a tile when a Plow-tagged collider enters: the tile's renderer turns on, its collider
 * turns off so it fires once, and it grows from zero back to its own scale over 0.25 seconds.
 */
using DG.Tweening;
using UnityEngine;

public class Plower : MonoBehaviour
{
    Vector3 size;
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Plow"))
        {
            size= other.transform.localScale;
            other.transform.DOScale(0, 0F).OnComplete(()=>
            {
                other.transform.DOScale(size, 0.25f).SetEase(Ease.Linear);
            });
            other.gameObject.GetComponent<BoxCollider>().enabled = false;
            other.gameObject.GetComponent<MeshRenderer>().enabled = true;
        }

    }
}
