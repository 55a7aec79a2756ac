/*
 * Pairs a keyboard key name, gamepad KeyCode and on-screen touch button.
 */
using UnityEngine;

[System.Serializable]
public class ControlMapping
{
	public string keyboardKey;
	public KeyCode joystickKey;
	public GUITexture buttonRect;
}
