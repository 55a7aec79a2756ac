using System;
using UnityEngine;

/// <summary>
/// Runs the arena's ten waves: wave n places n enemies, taken in turn from the spawners; the last
/// kill of a wave starts the next one after wavePause, and the last kill of the tenth shows the win
/// screen.
/// </summary>
[Serializable]
public class ArenaWaveGenerator : MonoBehaviour
{
	public Transform[] spawners;
	public Transform supportSpawnPoint;
	public float wavePause = 5f;

	[NonSerialized]
	public static Transform supportSpawn;
	[NonSerialized]
	public static int currentWave;
	[NonSerialized]
	public static int enemiesLeft;
	[NonSerialized]
	public static ArenaWaveGenerator generator;
	[NonSerialized]
	public LevelControl levelControl;

	public virtual void Awake()
	{
		generator = this;
		supportSpawn = supportSpawnPoint;
		currentWave = 0;
		enemiesLeft = 0;
	}

	public virtual void Start()
	{
		levelControl = GameObject.Find("_global").GetComponent<LevelControl>();
		Invoke("NextWave", wavePause);
	}

	public virtual void NextWave()
	{
		currentWave++;
		// The corpses of the last wave are cleared before the new one is placed.
		levelControl.DestroyAllEnemies();
		Transform[] wave = new Transform[currentWave];
		for (int i = 0; i < wave.Length; i++)
			wave[i] = spawners[i % spawners.Length];
		levelControl.ManualPlaceEnemies(wave);
		enemiesLeft = levelControl.enemiesOnSector.Length;
		string waveLabel = "wave" + "\n" + currentWave + "/10";
		InGameGUI.waveText.text = waveLabel;
		InGameGUI.enemyLeftText.text = "" + enemiesLeft;
		InGameGUI.MakeWaveMessage(waveLabel, 0);
	}

	public static void EnemyKilled()
	{
		enemiesLeft--;
		InGameGUI.enemyLeftText.text = "" + enemiesLeft;
		if (enemiesLeft > 0)
			return;
		if (currentWave < 10)
			generator.Invoke("NextWave", generator.wavePause);
		else
			generator.StartCoroutine(LevelControl.gameGui.SetWinScreen());
	}
}
