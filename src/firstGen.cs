using System;

/// <summary>
/// The enemy a spawner makes first, named as its prefab under Prefabs/Enemies/&lt;gType&gt;/; None makes
/// nothing.
/// </summary>
[Serializable]
public enum firstGen
{
	None,
	SquareHead,
	SquareHeadBomber,
	Michrutka,
	ArenaMelee,
	ArenaLumberjack,
	ArenaPistolGuy,
	ArenaShotgunGuy,
	ArenaTommy,
	ArenaZil,
	Slave
}
