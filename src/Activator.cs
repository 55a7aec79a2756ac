using UnityEngine;
using System;

[Serializable]
public class Activator : MonoBehaviour
{
public Transform[] toActivate;
public Transform[] toDeactivate;
/// <summary>
/// Fires for any collider, on every enter; activates first, then deactivates, so an object in both
/// lists ends inactive.
/// </summary>
public void OnTriggerEnter(Collider col)
{
    int i = 0;
    if (toActivate.Length>0)
    {
        for (i = 0; i < toActivate.Length; i++)
            toActivate[i].gameObject.SetActive (true);
    }
    if (toDeactivate.Length>0)
    {
        for (int y = 0; y < toDeactivate.Length; y++)
            toDeactivate[y].gameObject.SetActive (false);
    }
}
}
