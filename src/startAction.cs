/*
 * Three ways to begin; Idle, valued 0, is any unset field's default.
 */
using System;

[Serializable]
public enum startAction
{
	Idle,
	Wait,
	Run
}
