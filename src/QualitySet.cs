/*
 * A toggle choosing between quality levels 1 (on) and 0 (off), applied at once with expensive
 * changes and saved as Quality.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class QualitySet : MonoBehaviour
{
public Toggle thisToggle;
public void Awake()
{
    thisToggle = GetComponent<Toggle> ();
    if (!PlayerPrefs.HasKey ("Quality"))
    {
        // With nothing saved, level 1 is applied, saved and shown as on.
        QualitySettings.SetQualityLevel (1, true);
        PlayerPrefs.SetInt ("Quality", 1);
        thisToggle.isOn = true;
    }
    else
    {
        // Any saved level is applied as stored, but the toggle shows on only for 1.
        QualitySettings.SetQualityLevel (PlayerPrefs.GetInt ("Quality"), true);
        if (PlayerPrefs.GetInt("Quality")==1) thisToggle.isOn = true;
        else thisToggle.isOn = false;
    }
}
public void SetQuality(bool isOn)
{
    if (isOn==true)
    {
        QualitySettings.SetQualityLevel (1, true);
        PlayerPrefs.SetInt ("Quality", 1);
    }
    else
    {
        QualitySettings.SetQualityLevel (0, true);
        PlayerPrefs.SetInt ("Quality", 0);
    }
}
}
