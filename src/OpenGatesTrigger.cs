using UnityEngine;
using System;

[Serializable]
public class OpenGatesTrigger : MonoBehaviour
{
public bool autoDisable=true;
public Transform sectorDoor;
/// <summary>
/// Opens the door for layer 8; with autoDisable the trigger deactivates itself.
/// </summary>
public void OnTriggerEnter(Collider col)
{
    if (col.gameObject.layer != 8) return;
    sectorDoor.SendMessage ("OpenSectorDoor");
    gameObject.SetActive (!autoDisable);
}
}
