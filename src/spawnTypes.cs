/*
 * One spawn type, random, valued 0 and so every unset field's default.
 */
using System;

[Serializable]
public enum spawnTypes
{
	random
}
