/*
 * Shows the saved language on a dropdown, with English at 0 and Russian at 1; a change saves the
 * option's text and reloads the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class LangSet : MonoBehaviour
{
public Dropdown ddwn;
public Timer setTimer;
public void Awake ()
{
    ddwn = GetComponent<Dropdown> ();
    setTimer = new Timer ();
    setTimer.Reset ();
    if (!PlayerPrefs.HasKey ("Language")) ddwn.value = 0;
    else
    {
        string currentLang = PlayerPrefs.GetString("Language");
        if (currentLang == "English") ddwn.value = 0;
        else if (currentLang == "Russian") ddwn.value = 1;
    }
}
public void SetNewLang(int optionIndex)
{
    // Ignores calls in the first second after Awake, such as one raised when Awake sets the
    // dropdown value.
    if (setTimer.Seconds ()<=1) return;
    PlayerPrefs.SetString ("Language",ddwn.options[optionIndex].text);
    Application.LoadLevel (Application.loadedLevel);
}
}
