/*
 * Sends Kill to a layer-8 collider's object, or to a collider's root object on layer 13.
 */
using UnityEngine;
using System;

[Serializable]
public class KillingWood : MonoBehaviour
{
public void OnTriggerEnter(Collider col)
{
    if (col.gameObject.layer==8) col.gameObject.SendMessage ("Kill");
    else if (col.transform.root.gameObject.layer==13) col.transform.root.gameObject.SendMessage ("Kill");
}
}
