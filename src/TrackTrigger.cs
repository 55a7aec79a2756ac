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

/// <summary>
/// Moves objects opposite the trigger's right axis at 1.5 times TrackScroller.currentSpeed, scaled
/// by frame time.
/// </summary>
public void OnTriggerStay(Collider col)
{
    if (col.gameObject.layer == 8) col.transform.position += -transform.right * Time.deltaTime * TrackScroller.currentSpeed * 1.5f;
    else if (col.transform.root.gameObject.layer==13)
    {
        NavMeshAgent root = col.transform.root.gameObject.GetComponent<NavMeshAgent>();
        bool rootEnabled = root.isActiveAndEnabled;
        // When active, the agent is switched off and back on, then pushed.
        if (rootEnabled==true)
        {
            root.enabled = false;
            root.enabled = true;
            root.velocity += -transform.right * Time.deltaTime * TrackScroller.currentSpeed * 1.5f;
        }
        else if (rootEnabled==false)
            root.velocity += -transform.right * Time.deltaTime * TrackScroller.currentSpeed * 1.5f;
    }
    else if (col.gameObject.layer==12 && col.transform.root.gameObject.layer != 8) col.transform.position += -transform.right * Time.deltaTime * TrackScroller.currentSpeed * 1.5f;
}
}
