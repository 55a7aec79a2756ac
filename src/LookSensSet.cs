/*
 * A slider shows the saved LookSens value, 2 when none is saved, and each change saves the new
 * value without applying it here.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class LookSensSet : MonoBehaviour
{
public Slider thisSlider;
public void Start ()
{
    thisSlider = GetComponent<Slider> ();
    if (!PlayerPrefs.HasKey ("LookSens")) thisSlider.value = 2;
    else thisSlider.value = PlayerPrefs.GetFloat ("LookSens");
}
public void SetNewValue(float val)
{
    PlayerPrefs.SetFloat ("LookSens", val);
}
}
