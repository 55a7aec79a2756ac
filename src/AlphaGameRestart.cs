/*
 * When any collider enters, player and camera control are disabled, the GUI is hidden, the screen
 * fades over five seconds and the level restarts.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[Serializable]
public class AlphaGameRestart : MonoBehaviour
{
public InGameGUI inGameGui;
public GameObject guiHolder;
public PlayerStateMachine playerStateMachine;
public IEnumerator OnTriggerEnter (Collider col)
{
    playerStateMachine.DisablePlayerAndCameraControl ();
    guiHolder.SetActive (false);
    inGameGui.ScreenFadeIn (5f);
    yield return new WaitForSeconds (5f);
    inGameGui.RestartLevel ();
}
}
