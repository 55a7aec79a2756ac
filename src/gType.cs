using System;

/// <summary>
/// The side a spawned enemy fights for (EnemySpawner gives each its tag); also the folder of its
/// prefab under Prefabs/Enemies.
/// </summary>
[Serializable]
public enum gType
{
	Spec,
	Thug,
	Neutral
}
