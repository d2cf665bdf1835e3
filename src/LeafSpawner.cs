/*
 * Spawns copies of the Leaf prefab Rate times per second at random points in a horizontal disc of
 * Radius around the spawner, each with a random yaw and a tilt of up to 12.5 degrees either way
 * about x and z.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeafSpawner : MonoBehaviour
{
    public LeafPhysics Leaf;
    public float Radius = 3;
    public float Rate = 5f;
    private float time = 0f;
    private List<LeafPhysics> leaves = new List<LeafPhysics>();

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        float interval = 1f / Rate;
        time += Time.deltaTime;

        // The loop catches up on long frames: with Rate 5 the interval is 0.2, so a 0.5-second
        // frame spawns two leaves and carries 0.1 over; Rate 0 gives an infinite interval and
        // spawns none.
        while(time > interval)
        {
            time -= interval;
            Vector2 positionOffset = UnityEngine.Random.insideUnitCircle;
            Vector3 position = transform.position + new Vector3(positionOffset.x * Radius, 0, positionOffset.y * Radius);

            LeafPhysics leaf = GameObject.Instantiate(Leaf);
            leaves.Add(leaf);
            leaf.transform.position = position;
            leaf.transform.rotation = Quaternion.Euler(new Vector3((UnityEngine.Random.value - 0.5f) * 25f, UnityEngine.Random.value * 360f, (UnityEngine.Random.value - 0.5f) * 25f));
        }
    }
}
