/*
 * Marks a spawn point that hides its own mesh and creates one enemy on request. Awake resolves
 * LevelControl and turns generationType into a tag string. GenerateNewEnemy builds a type/variant
 * key from the two enums and takes a template from ObjectPools, falling back to Resources. It then
 * instantiates that template at this transform and sends an optional start message.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemySpawner : MonoBehaviour {
	public bool generateOnly ;
	public int generationLimit ;
	public gType generationType ;
	[NonSerialized]
	public string generationTag;
	public firstGen firstGeneration ;
	public startAction enemyStartsFrom ;
	[NonSerialized]
	public LevelControl levelControl;
	public EnemySpawner () {
		generationLimit = 2;
		generationType = gType.Spec;
		firstGeneration = firstGen.None;
		enemyStartsFrom = startAction.Idle;
	}
	public virtual void Awake () {
		levelControl = ((LevelControl) GameObject.Find("_global").GetComponent(typeof(LevelControl)));
		MeshRenderer render = ((MeshRenderer) GetComponent(typeof(MeshRenderer)));
		render.enabled = false;
		if (generationType == gType.Spec) {
			generationTag = "Swat";
		}
		else if (generationType == gType.Thug) {
			generationTag = "Gangster";
		}
		else if (generationType == gType.Neutral) {
			generationTag = "EveryonesEnemyInactive";
		}
	}
	public virtual void Update () {
	}
	public virtual Transform GenerateNewEnemy () {
		if (firstGeneration != firstGen.None) {
			// Enum names form the key: gType.Thug gives "Thug/" followed by the firstGeneration
			// name.
			GameObject enemy = ObjectPools.GetEnemyByType(generationType + "/" + firstGeneration);
			if (!enemy) {
				enemy = ((GameObject)Resources.Load("Prefabs/Enemies/" + generationType + "/" + firstGeneration, typeof(GameObject)));
				Debug.LogWarning("Loading enemy from Resources. It's very drastic!");
			}
			// Whatever the pool or Resources returned serves only as the template; a new copy is
			// made with this spawner's position and rotation.
			GameObject enemyClone = UnityEngine.Object.Instantiate (enemy, transform.position, transform.rotation);
			if (enemyStartsFrom == startAction.Wait) {
				enemyClone.SendMessage("makeEnemyWait");
			}
			else if (enemyStartsFrom == startAction.Run) {
				enemyClone.SendMessage("makeEnemyRun");
			}
			return  enemyClone.transform;
		}
		// With firstGeneration set to None, no enemy is made and callers get null.
		return null;
	}
	public virtual void RegenerateEnemy (string nameId) {
	}
	public virtual void Main () {
	}
}
