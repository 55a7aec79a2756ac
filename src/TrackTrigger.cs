/*
 * Moves whatever stays in the trigger along the trigger's negative right axis at 1.5 times
 * TrackScroller.currentSpeed per second. Layer-8 objects, and layer-12 objects not under a layer-8
 * root, are moved directly. Objects whose root is on layer 13 are pushed through their root's
 * NavMeshAgent velocity.
 */
using UnityEngine;
using UnityEngine.AI;
using System;

[Serializable]
public class TrackTrigger : MonoBehaviour
{
public void Start()
{
}

public void Update()
{
}

public void OnTriggerStay(Collider col)
{
    // At speed 4 and a 0.02 s frame, the shift is 4 × 0.02 × 1.5 = 0.12 units.
    if (col.gameObject.layer == 8) col.transform.position += -transform.right * Time.deltaTime * TrackScroller.currentSpeed * 1.5f;
    else if (col.transform.root.gameObject.layer==13)
    {
        NavMeshAgent agent = col.transform.root.gameObject.GetComponent<NavMeshAgent>();
        bool agentEnabled = agent.isActiveAndEnabled;
        // When active, the agent is switched off and back on, then pushed.
        if (agentEnabled==true)
        {
            agent.enabled = false;
            agent.enabled = true;
            agent.velocity += -transform.right * Time.deltaTime * TrackScroller.currentSpeed * 1.5f;
        }
        else if (agentEnabled==false)
            agent.velocity += -transform.right * Time.deltaTime * TrackScroller.currentSpeed * 1.5f;
    }
    else if (col.gameObject.layer==12 && col.transform.root.gameObject.layer != 8) col.transform.position += -transform.right * Time.deltaTime * TrackScroller.currentSpeed * 1.5f;
}
}
