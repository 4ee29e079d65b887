using UnityEngine;

public class StayOnPoint : MonoBehaviour
{ 
    private Vector3 startingPoint;

    // Start is called before the first frame update
    void Start()
    {
        startingPoint = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        // Each frame removes about 1.8 times deltaTime of the offset, e.g. 3% at 60 fps, easing
        // the object back to where it began.
        float force = - 1.8f * Time.deltaTime;

        Vector3 diff = transform.position - startingPoint;

        transform.position = transform.position + (diff* force);
    }
}
