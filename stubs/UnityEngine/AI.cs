// Stand-in for the navigation agent: with no navigation mesh, it walks straight on.
namespace UnityEngine.AI;

public class NavMeshAgent : Component
{
    public float speed;
    public bool isStopped;
    Vector3? destination;

    public void SetDestination(Vector3 target) => destination = target;

    internal void Walk()
    {
        float distance = destination is Vector3 target ? Vector3.Distance(target, transform.position) : 0;
        if (!isStopped && distance > 0)
            transform.position += (destination.Value - transform.position) * (System.Math.Min(speed * Time.deltaTime, distance) / distance);
    }
}
