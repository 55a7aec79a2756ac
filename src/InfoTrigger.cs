/*
 * When a layer-8 collider enters, adds a note by code, with the icon if set, then fires no more.
 */
using UnityEngine;
using System;

[Serializable]
public class InfoTrigger : MonoBehaviour
{
public string noteCode;
public Sprite icon;
public void OnTriggerEnter (Collider col)
{
    if (col.gameObject.layer != 8) return;
    if (icon) NoteHelper.AddNote (noteCode, icon);
    else NoteHelper.AddNote (noteCode);
    gameObject.GetComponent<Collider>().enabled = false;
}
}
