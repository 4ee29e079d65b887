/*
 * Moves the object from where it is to pointB over a fixed five seconds, shaped by curve. While it
 * moves, the capsule collider is widened. onArrivedAtPoint puts the collider back and hands
 * control to PlayerController. startMove has to run first, because it caches the collider and its
 * radius.
 */
using UnityEngine;

public class MoveToPoints : MonoBehaviour
{
    public Transform pointB;
    private CapsuleCollider m_Collider;
    
    public const float seconds = 5.0f;
    public AnimationCurve curve;

    private float originalColliderRadius;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void startMove()
    {
        m_Collider = GetComponent<CapsuleCollider>();
        originalColliderRadius = m_Collider.radius;
        // The radius grows 20 percent for the trip (0.5 becomes 0.6), and onArrivedAtPoint
        // restores the saved value.
        m_Collider.radius *= 1.2f;
        
        StartCoroutine(   
                            AshCR.moveTo(
                            gameObject,
                            pointB.transform.position,
                            seconds,
                            curve,
                            onArrivedAtPoint
                            )
                            );
    }

    void onArrivedAtPoint()
    {
        m_Collider.radius = originalColliderRadius;
        GetComponent<PlayerController>().onStartingPositionReached();
    }
}
