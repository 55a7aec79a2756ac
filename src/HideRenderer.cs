/*
 * Hides the MeshRenderer on this object once at Start, so the object remains but is not drawn.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class HideRenderer : MonoBehaviour {
	public MeshRenderer render;
	public HideRenderer () {
	}
	public virtual void Start () {
		render = ((MeshRenderer) ((Component)this).GetComponent(typeof(MeshRenderer)));
		render.enabled = false;
	}
	public virtual void Main () {
	}
}
