/*
 * Hurts any Player-tagged object it touches by damage, then destroys itself; other objects leave
 * it in place.
 */
using UnityEngine;

public class BombScript : MonoBehaviour
{
    public float damage = 20f;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            other.gameObject.GetComponent<PlayerController>().onHurtByFire(damage);
            Destroy(gameObject);
        }
    }
}
