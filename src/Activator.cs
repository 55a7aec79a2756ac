/*
 * When any collider enters this trigger, every object in toActivate is switched on, then every
 * object in toDeactivate is switched off.
 */
using UnityEngine;
using System;

[Serializable]
public class Activator : MonoBehaviour
{
public Transform[] toActivate;
public Transform[] toDeactivate;
public void OnTriggerEnter(Collider col)
{
    if (toActivate.Length>0)
    {
        for (int i = 0; i < toActivate.Length; i++)
            toActivate[i].gameObject.SetActive (true);
    }
    // Runs after activation, so an object listed in both arrays ends inactive.
    if (toDeactivate.Length>0)
    {
        for (int y = 0; y < toDeactivate.Length; y++)
            toDeactivate[y].gameObject.SetActive (false);
    }
}
}
