/*
 * Runs a feeding sequence for one animal. Feed grows a basket near the drop point, flies each food
 * object along a curve to its slot, shrinks the basket and sends the animal to the drop point.
 * Update runs only while a walk is in progress and, on arrival, hands off to Eating or DrinkWater
 * according to the eat and drink flags. Eating repeats while animals.giving holds, then StopEating
 * puts the food back in the basket and sends the animal to water. After the drinks, control
 * returns to the animal's own AI component. Start must run first, because it saves the basket
 * scale and each food object's pose.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.AI;

public class AnimalAI : MonoBehaviour
{
    public Transform[] positions;
    public Transform[] objects;
    public Transform basket;
    public Transform drop_pos;
    public Transform animal;
    public Transform water_pos;
    public Vector3 distance;
    public Vector3 animal_distance;
    public Animals animals;

    private float delay;
    /// <summary>
    /// Stagger between food objects: with three objects the delays are 0, 0.05 and 0.1, and the
    /// basket starts shrinking at 0.15.
    /// </summary>
    private float add = 0.05f;
    private Vector3 scale;
    private Vector3 zero;
    private Vector3 pos;
    private float time = 0.5f;

    private Animation ani;
    private NavMeshAgent agent;

    public bool eat;
    public bool drink;

    public ParticleSystem particle;
    public ParticleSystem.EmissionModule emiter;

    public string walk_animation;
    public string eat_animation;
    public string idle_animation;
    public Food_pos food_pos;

    /// <summary>
    /// Two-point path: it starts 3 units above the object and ends at its target slot.
    /// </summary>
    private Vector3[] path = new Vector3[2];

    private int drinkCount;
    /// <summary>
    /// DrinkWater counts 1, 2, 3 and stops on the third call, so the animal drinks three times.
    /// </summary>
    private int drinkTime = 3;
    /// <summary>
    /// Serves as both the agent's stoppingDistance and the arrival threshold in Update, so the two
    /// stay in agreement.
    /// </summary>
    private float distance_ = 4;

    private void Start()
    {
        emiter = particle.emission;
        emiter.enabled = false;
        zero = Vector3.zero;
        scale = basket.localScale;
        basket.localScale = zero;
        ani = animal.GetComponent<Animation>();
        agent = animal.GetComponent<NavMeshAgent>();
        // These arrays are indexed by the same i as objects in StopEating, so objects must keep
        // its length after Start.
        food_pos.position = new Vector3[objects.Length];
        food_pos.rotation = new Vector3[objects.Length];
        food_pos.scale = new Vector3[objects.Length];
        for (int i = 0; i < objects.Length; i++)
        {
            food_pos.position[i] = objects[i].localPosition;
            food_pos.rotation[i] = objects[i].localEulerAngles;
            food_pos.scale[i] = objects[i].localScale;
        }
        // Update stays off until MakeAnimalMove turns it on, so no arrival check runs before a
        // walk begins.
        this.enabled = false;
    }
    public void Feed()
    {
        pos = drop_pos.position;
        pos.x += distance.x;
        pos.y += distance.y;
        pos.z += distance.z;
        basket.position = pos;
        delay = 0;
        // The food only starts moving once the basket has fully grown.
        basket.DOScale(scale, time).OnComplete(() =>
        {
            // Counting down gives the last object delay 0. Positions needs at least as many
            // entries as objects.
            for (int i = objects.Length - 1; i >= 0; i--)
            {
                // Reparenting keeps the world position by default, so each path starts where the
                // object currently sits.
                objects[i].SetParent(drop_pos);
                path[0] = objects[i].position;
                path[0].y += 3;
                path[1] = positions[i].position;
                objects[i].DOPath(path, time, PathType.CatmullRom).SetDelay(delay);
                objects[i].DORotate(positions[i].eulerAngles, time).SetDelay(delay);
                delay += add;
            }
            basket.DOScale(zero, time).SetDelay(delay);
            MakeAnimalMove();
        });
        
    }
    /// <summary>
    /// The time parameter hides the field, so the grow, flight, rotation and shrink all use the
    /// given duration. The walk starts 2 seconds after the basket finishes growing.
    /// </summary>
    public void Feed(float time)
    {
        pos = drop_pos.position;
        pos.x += distance.x;
        pos.y += distance.y;
        pos.z += distance.z;
        basket.position = pos;
        delay = 0;
        basket.DOScale(scale, time).OnComplete(() =>
        {
            for (int i = objects.Length - 1; i >= 0; i--)
            {
                objects[i].SetParent(drop_pos);
                path[0] = objects[i].position;
                path[0].y += 3;
                path[1] = positions[i].position;
                objects[i].DOPath(path, time, PathType.CatmullRom).SetDelay(delay);
                objects[i].DORotate(positions[i].eulerAngles, time).SetDelay(delay);
                delay += add;
            }
            basket.DOScale(zero, time).SetDelay(delay);
            Invoke("MakeAnimalMove", 2f);
        });

    }

    ///<summary>Make Animal Move To Food Function Run </summary>
    public void MakeAnimalMove()
    {
        //Make Animal Run to Destination: turn off Emerald Animal AI
        animal.GetComponent<Emerald_Animal_AI>().enabled = false;
        // The animal turns to face the food before the agent starts moving it.
        animal.DOLookAt(drop_pos.position, time).OnComplete(() =>
        {
            if (!agent.enabled) // Turn NavMeshAgent on
            {
                agent.enabled = true;
            }
            this.enabled = true;
            agent.stoppingDistance = distance_;
            agent.SetDestination(drop_pos.position);
            eat = true;
        });
    }

    ///<summary>Make Animal Eat Give Food Function Run </summary>
    public void Eating()
    {
        // Make Animal Animation Eat Animation
        if (!ani.IsPlaying(eat_animation))
        {
            ani.Play(eat_animation);
        }
        if (animals.giving)
        {
            // Polls every 0.25 seconds until giving turns false.
            Invoke("Eating", .25f);
        }
        else
        {
            eat = false;
            // Drink is set before the next walk, so the arrival at the water goes to DrinkWater.
            drink = true;
            StopEating();
        }
    }

    ///<summary>Stop Animal Eat Give Food Function Run </summary>
    public void StopEating()
    {
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].SetParent(basket);
            objects[i].localPosition = food_pos.position[i];
            objects[i].localEulerAngles = food_pos.rotation[i];
            objects[i].localScale = food_pos.scale[i];

        }
        // Re-enabling Update lets it detect arrival at the water.
        this.enabled = true;
        agent.stoppingDistance = distance_;
        agent.SetDestination(water_pos.position);
        drinkCount = 0;
    }

    ///<summary>Make Animal Drink Water Function Run </summary>
    public void DrinkWater()
    {
        drinkCount++;
        // Make Animal Animation Eat Animation
        if (!ani.IsPlaying(eat_animation))
        {
            ani.Play(eat_animation);
        }
        if (drinkCount < drinkTime)
        {
            Invoke("DrinkWater", 2f);
        }
        else
        {
            drink = false;
            // Clears the stopping distance before control passes back to the animal's own AI.
            agent.stoppingDistance = 0;
            animal.GetComponent<Emerald_Animal_AI>().enabled = true;
            animal.GetComponent<Emerald_Animal_AI>().Start();
            animal.GetComponent<Animals>().pick = true;
            emiter.enabled = true;
        }
    }

    private void Update()
    {
        // The arrival threshold matches stoppingDistance. While a new path is pending the distance
        // is still the old one's, so arrival waits for the path.
        if (!agent.pathPending && agent.remainingDistance <= distance_)
        {
            agent.GetComponent<Rigidbody>().velocity = zero;
            // Disabling first stops the per-frame checks, and Eating and DrinkWater then continue
            // through Invoke. If neither flag is set, the sequence simply ends here.
            this.enabled = false;
            if (eat)
            {
                Eating();
            }
            else if (drink)
            {
                DrinkWater();
            }
        }
        else
        {
            // Make Animal Animation Run Animation
            if (!ani.IsPlaying(walk_animation))
            {
                ani.Play(walk_animation);
            }
        }
    }

    /// <summary>
    /// Holds each food object's local position, rotation and scale, saved in Start so StopEating
    /// can restore them in the basket.
    /// </summary>
    [System.Serializable]
    public struct Food_pos
    {
        public Transform parent;
        public Vector3[] position;
        public Vector3[] rotation;
        public Vector3[] scale;
    }
}
