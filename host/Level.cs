// Host builder for scenes 1 and 2: the objects a story level or an arena holds, by the names the
// scripts find. (Skeleton: the level helper fills it in.)
using UnityEngine;

public static partial class Scenes
{
	static void Level(bool arena)
	{
		GameObject player = BuildPlayer();
		AddEnemies(arena);
		AddDoors(arena);
		if (arena) AddArena();
	}
}
