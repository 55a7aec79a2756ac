/*
 * Three kinds of ammunition; pistol, valued 0, is any unset field's default.
 */
using System;

[Serializable]
public enum ammoTypes
{
	pistol,
	shotgun,
	rifle
}
