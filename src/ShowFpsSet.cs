/*
 * A toggle for the saved ShowFPS flag, stored as 1 for on and 0 for off; with no saved value it
 * starts off and 0 is saved.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class ShowFpsSet : MonoBehaviour
{
public Toggle thisToggle;
public void Awake()
{
    thisToggle = GetComponent<Toggle> ();
    if (!PlayerPrefs.HasKey ("ShowFPS"))
    {
        thisToggle.isOn = false;
        PlayerPrefs.SetInt ("ShowFPS", 0);
    }
    else
    {
        int showFps = PlayerPrefs.GetInt ("ShowFPS");
        // Any nonzero saved value shows the toggle on.
        if (showFps == 0) thisToggle.isOn = false;
        else thisToggle.isOn = true;
    }
}
public void SetLimit(bool val)
{
    if (val == true) PlayerPrefs.SetInt ("ShowFPS", 1);
    else PlayerPrefs.SetInt ("ShowFPS", 0);
}
}
