// Host builder part for scenes 1 and 2: doors, cutscenes, tutorial and level triggers. (Skeleton: its helper fills it in.)
using UnityEngine;

public static partial class Scenes
{
	static void AddDoors(bool arena) { }
}
