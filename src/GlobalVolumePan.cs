/*
 * A slider shows the saved GlobalVolume, defaulting to 1, and each change sets the global listener
 * volume and saves it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class GlobalVolumePan : MonoBehaviour
{
public Slider thisSlider;
public void Start ()
{
    thisSlider = GetComponent<Slider> ();
    if (!PlayerPrefs.HasKey ("GlobalVolume")) thisSlider.value = 1;
    else thisSlider.value = PlayerPrefs.GetFloat ("GlobalVolume");
}
public void SetNewVolume (float vol)
{
    AudioListener.volume = vol;
    PlayerPrefs.SetFloat ("GlobalVolume",vol);
}
}
