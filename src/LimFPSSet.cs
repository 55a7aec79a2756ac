/*
 * A toggle for the saved LimFPS value: on means 40 and off means 60; with no saved value it starts
 * off and 60 is saved.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class LimFPSSet : MonoBehaviour
{
public Toggle thisToggle;
public void Awake ()
{
    thisToggle = GetComponent<Toggle> ();
    if (!PlayerPrefs.HasKey ("LimFPS"))
    {
        thisToggle.isOn = false;
        PlayerPrefs.SetInt ("LimFPS", 60);
    }
    else
    {
        int limFPS = PlayerPrefs.GetInt ("LimFPS");
        // Any saved value other than 40 shows the toggle off.
        if (limFPS==40) thisToggle.isOn = true;
        else thisToggle.isOn = false;
    }
}
public void SetLimit(bool limitOn)
{
    if (limitOn==true) PlayerPrefs.SetInt ("LimFPS",40);
    else PlayerPrefs.SetInt ("LimFPS",60);
}
}
