/*
 * Turns crops that enter this object's trigger into harvest effects. OnTriggerEnter picks a
 * particle color from the crop's name, bursts particles and shrinks the crop. Harvested then
 * places the next pooled cube from harvested over the crop, animates it and reports it to
 * gm.crop.check_harvesting. The path and angle fields are scratch space that each harvest reuses.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Harvester : MonoBehaviour
{
    GameManager gm;
    public ParticleSystem harvesting;
    public int maxParticles = 50;
       public GameObject particles;
    public GameObject cube;
    GameObject particle, _cube;
    Vector3[] path = new Vector3[2];
    Vector3 angle, pos;
    Vector3 rot = new Vector3(90, 0, 0);
    Vector3 Startrot = new Vector3(-180, 0, 0);
    public Color wheat;
    public Color corn;
    public Color sugarcane;
    public GameObject[] harvested;
    public Crops crop;
    public static Harvester instance;
    public int count;
    string _name;
    public void Start()
    {
        gm = GameManager.instance;
        instance = this;
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Harvest"))
        {
            // Disabling the crop's collider first means each crop is harvested once, even if it
            // stays in or re-enters the trigger.
            other.GetComponent<BoxCollider>().enabled = false;
            _name = other.name;
            pos = other.transform.position;
            pos.y += 2;
            switch (_name)
            {
                case "Wheat":
                    harvesting.startColor = wheat;
                    harvesting.transform.position = pos;
                    harvesting.Emit(maxParticles);
                    other.transform.DOScale(0,0.25f);
                    Harvested(other.gameObject, wheat, other.transform.position);
                    
                    break;
                case "Corn":
                    harvesting.transform.position = pos;
                    harvesting.startColor = corn;
                    harvesting.Emit(maxParticles);
                    other.transform.DOScale(0,0.25f);
                    Harvested(other.gameObject, corn, other.transform.position);
                    
                    break;
                case "Sugarcane":
                    harvesting.transform.position = pos;
                    harvesting.startColor = sugarcane;
                    harvesting.Emit(maxParticles);
                    other.transform.DOScale(0,0.25f);
                    Harvested(other.gameObject, sugarcane, other.transform.position);
                    
                    break;

            }
        }
    }
    public void Harvested(GameObject other, Color color, Vector3 position)
    {
        angle = other.transform.eulerAngles;
        angle.y = Random.Range(-180, 180);
        // count only grows, so harvested must hold at least one entry per harvest over this
        // object's lifetime.
        _cube = harvested[count];
        count++;
        _cube.transform.position = position;
        // The path runs in the child's local space from height 5 down to 0.1 and keeps its x and
        // z, so the cube falls straight onto the crop spot.
        path[0] = _cube.transform.GetChild(0).localPosition;
        path[0].y = 5;
        path[1] = _cube.transform.GetChild(0).localPosition;
        path[1].y = 0.1F;
        _cube.SetActive(true);
        _cube.transform.eulerAngles = angle;
        CubeAnimation(_cube.transform.GetChild(0));
        // A zero-duration DOColor applies the crop color at once; reading material gives this
        // renderer its own copy, so other cubes keep their colors.
        _cube.GetComponentInChildren<MeshRenderer>().material.DOColor(color, 0);
        gm.crop.check_harvesting(_cube);
    }
    public void CubeAnimation(Transform trans)
    {
        // Moves along the two points over 2 seconds with Catmull-Rom smoothing and ease-in, then
        // turns the child to 90 on X over 0.2 seconds once it lands; the child's DOTweenAnimation
        // restarts at the same moment.
        trans.DOLocalPath(path, 2, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.InQuad).OnComplete(() =>
        {
            trans.DOLocalRotate(rot, 0.2f).SetEase(Ease.Linear);
        });
        trans.GetComponent<DOTweenAnimation>().DORestart();
    }
    IEnumerator destroy(GameObject cube)
    {
        yield return new WaitForSeconds(0.05f);
        _cube.GetComponent<Animator>().SetBool("Exit",true);
        
    }
    IEnumerator destroyParticle(GameObject go)
    {
        yield return new WaitForSeconds(2f);
        Destroy(go);
    }
}
