// Host builder part for scenes 1 and 2: the player and what he carries. (Skeleton: its helper fills it in.)
using UnityEngine;

public static partial class Scenes
{
	static GameObject BuildPlayer() { return new GameObject("Player"); }
}
