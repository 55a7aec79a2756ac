/*
 * A front or back stab opens the linked cell door half a second later, then hides this object.
 */
using UnityEngine;
using System;

[Serializable]
public class CellDoorsKnife : MonoBehaviour
{
public CellDoor cellDoorScript;
public void FrontStab (Transform shooter)
{
    BackStab (shooter);
}
public void BackStab (Transform shooter)
{
    Invoke ("OpenDoors", 0.5f);
}
public void OpenDoors()
{
    cellDoorScript.OpenDoor ();
    gameObject.SetActive (false);
}
}
