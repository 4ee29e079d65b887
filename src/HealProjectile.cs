/*
 * A heal shot. init stores the shooter, sets the heal amount from shot power and tints the shot;
 * on touching a Hittable other than its shooter, it passes itself to that Hittable and destroys
 * itself.
 */
using UnityEngine;

public class HealProjectile : MonoBehaviour
{
    public float minHeal = 5f;
    public float maxHeal = 25f;
    public float hitForce = 600f;
    public Rigidbody rb;
    public float healAmount;

    private GameObject owner;

    public void init(GameObject owner, float shotPower, Color color)
    {
        this.owner = owner;
        // Shot power 0.5 gives Lerp(5, 25, 0.5) = 15, and power outside 0 to 1 is clamped.
        healAmount = Mathf.Lerp(minHeal, maxHeal, shotPower);
        GetComponent<Renderer>().material.color = color;
    }

    void OnTriggerEnter(Collider other)
    {
        Hittable hittable = other.GetComponent<Hittable>();
        if (hittable == null || other.gameObject == owner) { return; }
        hittable.onHit(gameObject);
        Destroy(gameObject);
    }
}
