using System;
using UnityEngine;

/// <summary>
/// The boss's clips, added to its Animation under fixed names.
/// </summary>
[Serializable]
public class McAnimations
{
	public AnimationClip stayAni;
	public AnimationClip walkAni;
	public AnimationClip runAni;
	public AnimationClip turnLeftAni;
	public AnimationClip turnRightAni;
	public AnimationClip backStabAni;
	public AnimationClip frontStabAni;
	public AnimationClip tiredAni;
	public AnimationClip attackAnimation01;
	public AnimationClip attackAnimation02;
	public AnimationClip attackAnimation03;
}
