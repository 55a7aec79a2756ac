/*
 * At start, the attached text shows "ver: " and the app version on Android, is cleared on iPhone,
 * and is left as set elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class VerLoader : MonoBehaviour
{
public void Start ()
{
    if (Application.platform == RuntimePlatform.Android)
        GetComponent<Text>().text = "ver: " + Application.version;
    else if (Application.platform == RuntimePlatform.IPhonePlayer)
        GetComponent<Text>().text = string.Empty;
}
public void Update() {}
}
