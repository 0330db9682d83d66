// Stand-in for the navigation agent: with no navigation mesh, it walks straight on.
namespace UnityEngine.AI;

public class NavMeshAgent : Component
{
    public float speed;
    public bool isStopped;
    Vector3 destination;

    public void SetDestination(Vector3 target) => destination = target;

    internal void Walk()
    {
        float distance = Vector3.Distance(destination, transform.position);
        if (!isStopped && distance > 0)
            transform.position += (destination - transform.position) * (System.Math.Min(speed * Time.deltaTime, distance) / distance);
    }
}
