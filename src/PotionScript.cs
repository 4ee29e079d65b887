using UnityEngine;

public class PotionScript : MonoBehaviour
{
    int healAmount = 10;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
     /// <summary>
     /// Only objects tagged Player are healed; the potion is destroyed on the first such contact
     /// and ignores everything else.
     /// </summary>
     void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            other.gameObject.GetComponent<PlayerController>().onHealedByPotion(healAmount);
            Destroy(gameObject);
        }
       
    }
}
