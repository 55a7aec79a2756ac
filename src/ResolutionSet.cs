/*
 * A slider shows the saved ResolutionSet value, saving 1 as the default when none exists, and each
 * change saves the new value; nothing here applies it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class ResolutionSet : MonoBehaviour
{
public Slider thisSlider;
public void Awake ()
{
    thisSlider = GetComponent<Slider> ();
    if (!PlayerPrefs.HasKey ("ResolutionSet"))
    {
        thisSlider.value = 1;
        PlayerPrefs.SetFloat ("ResolutionSet", 1);
    }
    else thisSlider.value = PlayerPrefs.GetFloat ("ResolutionSet");
}
public void SetNewRes(float val)
{
    PlayerPrefs.SetFloat ("ResolutionSet", val);
}
}
