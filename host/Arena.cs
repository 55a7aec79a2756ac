// Host builder part for scenes 1 and 2: the arena's store, waves and bots. (Skeleton: its helper fills it in.)
using UnityEngine;

public static partial class Scenes
{
	static void AddArena() { }
}
