using UnityEngine;
using UnityEngine.AI;

public class Movetest : MonoBehaviour
{
    private NavMeshAgent agent;
    private Vector3 targetPos;
    // Use this for initialization
    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
    }

    // Update is called once per frame
    void Update()
    {
        // The destination is set again every frame to the same fixed point.
        targetPos = new Vector3(400, -4.3f, 250);
        agent.SetDestination(targetPos);
    }
}
