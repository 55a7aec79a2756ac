/*
 * Deactivates its game object at start on every platform except Android.
 */
using UnityEngine;
using System;

[Serializable]
public class AndroidOnly : MonoBehaviour
{
public void Start ()
{
    if (Application.platform != RuntimePlatform.Android) gameObject.SetActive (false);
}
}
