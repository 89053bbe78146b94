/*
 * Wets ground in two ways. Particles that hit objects with the tag field drift their color toward
 * after and report watering to gm.fruit, and Fruit triggers switch to the WetGround material.
 */
using UnityEngine;

public class Water : MonoBehaviour
{
    public float speed = 2.0f;
    public Material WetGround;
    public Material Ground;
    public string tag="Fruit";
    public Color before;
    public Color after;
    Vector2 xy;
    public GameManager gm;
    MeshRenderer mesh;


    private void OnParticleCollision(GameObject other)
    {

        if (other.gameObject.CompareTag(tag))
        {   
            mesh = other.GetComponent<MeshRenderer>();
            // Each hit blends by Time.deltaTime * speed: at speed 2 and 0.02 s frames, that moves
            // 4% of the way.
            mesh.material.color = Color.Lerp(mesh.material.color, after, Time.deltaTime * speed);
            if(gm.fruit.watering)
            {
                gm.fruit.check_watering();
                
            }
        }

    }
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Fruit"))
        {
            // The offset is read before the swap and copied onto the new material, so the texture
            // keeps its position.
            xy = other.gameObject.GetComponent<Renderer>().material.GetTextureOffset("_MainTex");
            other.gameObject.GetComponent<BoxCollider>().enabled = false;
            other.gameObject.GetComponent<MeshRenderer>().enabled = true;
            other.gameObject.GetComponent<Renderer>().material = WetGround;
            other.gameObject.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", xy);
        }

    }

}
