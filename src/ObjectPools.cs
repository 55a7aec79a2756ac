/*
 * Creates, when the object wakes, fixed pools of bullet-hole decals and weapon pickups parked 100
 * units below this object, and loads the enemy prefabs listed in a per-scene text resource into
 * static arrays. Pools are reused round-robin: PlaceNewHole and DropWeaponId move the entry at the
 * current index, then advance it with ChangeToNextId, which wraps to 0. weaponIds holds one cursor
 * per weapon id, shared by DropWeapon and ReturnWeapon. PopulateEnemies needs an object named
 * "_SceneParameters" with a SceneParams component, whose sceneName selects the list file.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectPools : MonoBehaviour
{

	public GameObject[] wallHoles;

	public int lastHoleId;

	public GameObject[] usps;

	public GameObject[] colts;

	public GameObject[] mp5s;

	public GameObject[] tompsons;

	public GameObject[] doubleGuns;

	public GameObject[] spas12s;

	public GameObject[] grenades;

	public int[] weaponIds;

	[NonSerialized]
	public static string[] enemyPathList;

	[NonSerialized]
	public TextAsset pathListFile;

	public SceneParams scnParams;

	[NonSerialized]
	public static GameObject[] enemies;

	public ObjectPools()
	{
	}

	public virtual void Awake()
	{
		this.wallHoles = new GameObject[15];
		for (int i = 0; i < this.wallHoles.Length; i++)
		{
			this.wallHoles[i] = (GameObject)Instantiate(Resources.Load("Meshes/Misc/PistolHoleDecal"), base.transform.position + new Vector3(0, -100, 0), Quaternion.identity);
		}
		this.lastHoleId = 0;
		this.usps = new GameObject[5];
		// PrepareWeaponPool fills the given array and returns it, so the array allocated just
		// before sets the pool size: 5 for each gun and 3 for grenades.
		this.usps = this.PrepareWeaponPool(this.usps, "USP Tactical");
		this.colts = new GameObject[5];
		this.colts = this.PrepareWeaponPool(this.colts, "Colt MK5");
		this.mp5s = new GameObject[5];
		this.mp5s = this.PrepareWeaponPool(this.mp5s, "Mp5");
		this.tompsons = new GameObject[5];
		this.tompsons = this.PrepareWeaponPool(this.tompsons, "Tompson");
		this.doubleGuns = new GameObject[5];
		this.doubleGuns = this.PrepareWeaponPool(this.doubleGuns, "DoubleGun");
		this.spas12s = new GameObject[5];
		this.spas12s = this.PrepareWeaponPool(this.spas12s, "Spas 12");
		this.grenades = new GameObject[3];
		this.grenades = this.PrepareWeaponPool(this.grenades, "GrenadeMockup");
		// Ten cursors, so id 9 used for grenades is a valid index; every cursor starts at 0.
		this.weaponIds = new int[10];
		this.PopulateEnemies();
	}

	public virtual void PopulateEnemies()
	{
		scnParams = GameObject.Find("_SceneParameters").GetComponent<SceneParams>();
		pathListFile = (TextAsset)Resources.Load("Settings/EnemyLoadList" + scnParams.sceneName, typeof(TextAsset));
		// Each line names a prefab under Prefabs/Enemies, and enemies[i] is loaded from
		// enemyPathList[i], so both arrays share indices.
		enemyPathList = pathListFile.text.Split(new char[]
		{
			'\n'
		});
		enemies = new GameObject[enemyPathList.Length];
		for (int i = 0; i < enemies.Length; i++)
		{
			enemies[i] = (GameObject)Resources.Load("Prefabs/Enemies/" + enemyPathList[i], typeof(GameObject));
		}
	}

	public static GameObject GetEnemyByType(string enemyType)
	{
			GameObject found = null;
			// The loop does not stop at a match, so if a name appears twice the last index wins.
			for (int i = 0; i < enemyPathList.Length; i++)
			{
				if (enemyPathList[i] == enemyType)
				{
					found = enemies[i];
				}
			}
			GameObject result;
			// A name that matched but whose prefab failed to load also lands here, since enemies
			// holds null for it.
			if (found == null)
			{
				Debug.LogWarning("Enemy type is not found in pool");
				result = null;
			}
			else
			{
				result = found;
			}
			return result;
	}

	public virtual void PlaceNewHole(Vector3 pos, Quaternion rot)
	{
		this.wallHoles[this.lastHoleId].transform.position = pos;
		this.wallHoles[this.lastHoleId].transform.rotation = rot;
		// With 15 decals, the 16th placement moves decal 0 again, so the oldest hole is reused.
		this.lastHoleId = this.ChangeToNextId(this.lastHoleId, this.wallHoles.Length);
	}

	public virtual GameObject[] PrepareWeaponPool(GameObject[] arr, string weaponName)
	{
		for (int i = 0; i < arr.Length; i++)
		{
			GameObject weapon = (GameObject)Instantiate(Resources.Load("Prefabs/Weapons/" + weaponName), base.transform.position + new Vector3(0, -100, 0), Quaternion.identity);
			// Renaming drops the "(Clone)" suffix Instantiate adds, so the object's name equals
			// the names GetWeaponId recognises.
			weapon.name = weaponName;
			arr[i] = weapon;
		}
		return arr;
	}

	public virtual void DropWeapon(int id, Vector3 pos)
	{
		// Ids 0 to 5 and 9 pick a pool; any other id does nothing.
		if (id == 0)
		{
			this.DropWeaponId(this.usps, pos, id);
		}
		if (id == 1)
		{
			this.DropWeaponId(this.colts, pos, id);
		}
		if (id == 2)
		{
			this.DropWeaponId(this.mp5s, pos, id);
		}
		if (id == 3)
		{
			this.DropWeaponId(this.tompsons, pos, id);
		}
		if (id == 4)
		{
			this.DropWeaponId(this.doubleGuns, pos, id);
		}
		if (id == 5)
		{
			this.DropWeaponId(this.spas12s, pos, id);
		}
		if (id == 9)
		{
			this.DropWeaponId(this.grenades, pos, id);
		}
	}

	public virtual Transform ReturnWeapon(int id)
	{
		// This takes the 1-based ids from GetWeaponId: id 1 gives index 0, the USP pool at cursor
		// weaponIds[0]. An id of 0, which GetWeaponId returns for unknown names, gives index -1
		// and so null.
		int index = id - 1;
		return (index != 0) ? ((index != 1) ? ((index != 2) ? ((index != 3) ? ((index != 4) ? ((index != 5) ? null : this.spas12s[this.weaponIds[index]].transform) : this.doubleGuns[this.weaponIds[index]].transform) : this.tompsons[this.weaponIds[index]].transform) : this.mp5s[this.weaponIds[index]].transform) : this.colts[this.weaponIds[index]].transform) : this.usps[this.weaponIds[index]].transform;
	}

	public virtual void DropWeaponId(GameObject[] arr, Vector3 pos, int id)
	{
		// Only a weapon with no parent is moved; a parented one is skipped by advancing the cursor
		// and retrying.
		if (arr[this.weaponIds[id]].transform.parent == null)
		{
			arr[this.weaponIds[id]].transform.position = pos + new Vector3(0, 0.1f, 0);
			Quaternion rotation = arr[this.weaponIds[id]].transform.rotation;
			rotation.eulerAngles = new Vector3(0, 90, 90);
			arr[this.weaponIds[id]].transform.rotation = rotation;
			// The integer Random.Range excludes its maximum, so the extra spin about X is 0 to 359
			// degrees.
			arr[this.weaponIds[id]].transform.Rotate(new Vector3(UnityEngine.Random.Range(0, 360), 0, 0));
			// With SendMessage's default options Unity reports an error if no component on the
			// weapon has a Renew method.
			arr[this.weaponIds[id]].SendMessage("Renew");
			this.weaponIds[id] = this.ChangeToNextId(this.weaponIds[id], arr.Length);
		}
		else
		{
			this.weaponIds[id] = this.ChangeToNextId(this.weaponIds[id], arr.Length);
			this.DropWeaponId(arr, pos, id);
		}
	}

	public virtual int GetWeaponId(string wName)
	{
		int result;
		if (wName == "USP Tactical")
		{
			result = 1;
		}
		else if (wName == "Colt MK5")
		{
			result = 2;
		}
		else if (wName == "Mp5")
		{
			result = 3;
		}
		else if (wName == "Tompson")
		{
			result = 4;
		}
		else if (wName == "DoubleGun")
		{
			result = 5;
		}
		else if (wName == "Spas 12")
		{
			result = 6;
		}
		else
		{
			Debug.Log("there is no such weapon as " + wName);
			result = 0;
		}
		return result;
	}

	public virtual int ChangeToNextId(int id, int limit)
	{
		int next = id + 1;
		// For example, with limit 5, id 4 gives 5, which wraps to 0.
		if (next == limit)
		{
			next = 0;
		}
		return next;
	}
}
