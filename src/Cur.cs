/*
 * Sets cursor visibility from hideState every frame, and the C key flips hideState, which takes
 * effect on the following frame.
 */
using System;
using UnityEngine;

[Serializable]
public class Cur : MonoBehaviour {
	public bool hideState;
	public Cur () {
		hideState = false;
	}
	public virtual void Start () {
		Cursor.visible = hideState;
	}
	public virtual void Update () {
		Cursor.visible = hideState;
		if (Input.GetKeyDown ("c")) {
			hideState = !hideState;
		}
	}
	public virtual void Main () {
	}
}
