/*
 * Saves the chosen dropdown option's text as the Language preference and reloads the current
 * scene, with no startup delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class LangSetFirst : MonoBehaviour
{
public Dropdown ddwn;
public void Awake()
{
    ddwn = GetComponent<Dropdown> ();
}
public void SetNewLang(int optionIndex)
{
    PlayerPrefs.SetString ("Language",ddwn.options[optionIndex].text);
    Application.LoadLevel (Application.loadedLevel);
}
}
