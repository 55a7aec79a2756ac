/*
 * At start, turns the attached toggle on if saved fpsmode is 1, and otherwise leaves it as set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class FPSModeLoader : MonoBehaviour
{
public Toggle toggle;
public void Start ()
{
    toggle = GetComponent<Toggle> ();
    if (!PlayerPrefs.HasKey ("fpsmode")) return;
    if (PlayerPrefs.GetInt ("fpsmode") == 1) toggle.isOn = true;
}
}
