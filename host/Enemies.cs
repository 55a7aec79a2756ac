// Host builder part for scenes 1 and 2: enemies, spawners and ambushes. (Skeleton: its helper fills it in.)
using UnityEngine;

public static partial class Scenes
{
	static void AddEnemies(bool arena) { }
}
