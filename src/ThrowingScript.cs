using System.Collections.Generic;
using UnityEngine;

public class ThrowingScript : MonoBehaviour
{
    private float maxTime = 8f;
    private float minTime = 3f;
    private float maxPower = 14f;
    private float minPower = 9f;
    private float nextActionTime;
    public Rigidbody bomb;
    public Rigidbody potion;

    List<Rigidbody> objectList = new List<Rigidbody>();

    void Start()
    {
        objectList.Add(bomb);
        objectList.Add(potion);
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing is thrown before the match starts or after it ends.
        if (GameManager.instance.getState() != GameState.Started) { return; }
        if (Time.time > nextActionTime)
        {
            // Next throw lands 3 to 8 seconds later, and power ranges 9 to 14.
            nextActionTime = Time.time + Random.Range(minTime, maxTime);
            // The integer Range excludes the count, so index 0 (bomb) or 1 (potion) is chosen
            // with equal odds.
            Rigidbody instance = Instantiate(objectList[Random.Range(0, objectList.Count)], transform.position, transform.rotation);
            // Integer Range gives a yaw of -45 to 44 degrees around the thrower's forward.
            instance.velocity = transform.TransformDirection(Quaternion.Euler(0, Random.Range(-45, 45), 0) * Vector3.forward * Random.Range(minPower, maxPower));
        }
    }
}
