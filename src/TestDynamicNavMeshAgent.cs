/*
 * Each frame sends the target's current position to this object's DynamicNavMeshAgent; nothing
 * happens while target is unset.
 */
using UnityEngine;

public class TestDynamicNavMeshAgent : MonoBehaviour {

    public GameObject target;

    private DynamicNavMeshAgent agent;

    void Start() {
        this.agent = GetComponent<DynamicNavMeshAgent>();
    }

    void Update() {
        if(target) {
            agent.SetDestination(target.transform.position);
        }
    }
}
