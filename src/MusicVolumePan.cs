using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Music volume slider; first run writes the 0.3 default to prefs.
/// </summary>
[Serializable]
public class MusicVolumePan : MonoBehaviour
{
public Slider thisSlider;
public void Start()
{
    thisSlider = GetComponent<Slider> ();
    if (!PlayerPrefs.HasKey ("MusicVolume"))
    {
        thisSlider.value = 0.3f;
        PlayerPrefs.SetFloat ("MusicVolume",0.3f);
    }
    else thisSlider.value = PlayerPrefs.GetFloat ("MusicVolume");
}
/// <summary>
/// Sets the music source's volume, when one plays, and saves it under MusicVolume.
/// </summary>
public void SetNewVolume(float vol)
{
    if (MusicPlayer.aud) MusicPlayer.aud.volume = vol;
    PlayerPrefs.SetFloat ("MusicVolume",vol);
}
}
