/*
 * Awake records the rest scale. Each trigger sets a kick vector and restarts a countdown, and each
 * Update combines the target's speed ratio and the fading kick into per-axis factors on that rest
 * scale.
 */
using UnityEngine;

// Scales the model: longer with speed, a short punch on a shot, a short squash on a hit.
public class Juice : MonoBehaviour
{
    public float stretchAtMaxSpeed = 0.5f;
    public float kickSize = 0.3f;
    public float kickSeconds = 0.2f;
    public JuiceTarget target;

    private Vector3 restScale;
    private Vector3 kick;
    private float kickLeft;

    void Awake()
    {
        restScale = transform.localScale;
    }

    public void triggerShoot()
    {
        startKick(Vector3.one);
    }

    public void triggerHit()
    {
        startKick(new Vector3(1, -1, 1));
    }

    void startKick(Vector3 direction)
    {
        kick = direction * kickSize;
        kickLeft = 1;
    }

    void Update()
    {
        // kickLeft falls from 1 to 0 over kickSeconds; 0.2 s at 1/60 s per frame takes 12 frames,
        // and Clamp01 then holds it at 0.
        kickLeft = Mathf.Clamp01(kickLeft - Time.deltaTime / kickSeconds);
        float speedPerc = Mathf.Clamp01(target.getVelocity().magnitude / target.getMaxSpeed());
        // At full speed z gets 1.5; a fresh shot kick adds 0.3 on every axis, and a fresh hit kick
        // takes y down to 0.7.
        Vector3 factor = Vector3.one + Vector3.forward * (speedPerc * stretchAtMaxSpeed) + kick * kickLeft;
        transform.localScale = new Vector3(restScale.x * factor.x, restScale.y * factor.y, restScale.z * factor.z);
    }
}
