/*
 * At start, turns the attached toggle off when saved triggermode is 0, and otherwise leaves its
 * state unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class TriggerModeLoader : MonoBehaviour
{
public Toggle toggle;
public void Start ()
{
    toggle = GetComponent<Toggle> ();
    if (!PlayerPrefs.HasKey ("triggermode")) return;
    if (PlayerPrefs.GetInt ("triggermode") == 0) toggle.isOn = false;
}
public void Update() {}
}
