/*
 * Makes this object chase the object named Player through its NavMeshAgent. It sets a new
 * destination and the run animation only while more than 2 units away, and the agent stops at that
 * same distance.
 */
using UnityEngine;
using UnityEngine.AI;

public class DynamicInteractableBehaviour : MonoBehaviour
{
    private GameObject _target;
    private NavMeshAgent _agent;
    private Animator _animator;
    
    static float THRESHOLD = 2f;

    void Start()
    {
        _target = GameObject.Find("Player");
        _agent = GetComponent<NavMeshAgent>();
        _animator = GetComponentInChildren<Animator>();
    }

    void Update()
    {
        float dist = Vector3.Distance(_target.transform.position, transform.position);
        if (dist > THRESHOLD)
        {
            _agent.SetDestination(_target.transform.position);
            _agent.stoppingDistance = THRESHOLD;
            _animator.SetBool("run", true);
        }
        else
        {
            _animator.SetBool("run", false);
        }
    }
}
