using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class EnemeyController : MonoBehaviour
{
    public NavMeshAgent NavMeshAgent {get;set;}

    RaycastHit2D hitInfo;

    float becameInvisibleTime;

    bool    isVisible;

    void   Awake () => NavMeshAgent = GetComponent<NavMeshAgent> ();

    private void FixedUpdate ()
    {
        // Agents halt once the round is won or lost.
        if (!GameManager.IsPlaying)
        {
            NavMeshAgent.isStopped = true;
            return;
        }
        // An enemy that has stayed off every camera for more than ten seconds returns to the pool.
        // Zero means it is visible now or unseen since it spawned.
        if (!isVisible && becameInvisibleTime > 0 && becameInvisibleTime + 10 < Time.time)
        {
            becameInvisibleTime = 0;
            GameManager.DisableEnemy(this);
            return;
        }
        NavMeshAgent.SetDestination (PlayerController.Transform.position);
    }
    
    private void    OnBecameInvisible()
    {
        becameInvisibleTime = Time.time;
        isVisible = false;
    }

    private void OnBecameVisible()
    {
        becameInvisibleTime = 0;
        isVisible = true;
    }
}
