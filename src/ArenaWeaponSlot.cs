/*
 * Runs the arena shop, the player's level and money, and static helpers for AI targeting,
 * cutscenes, translation and objectives. ArenaStore.Configure loads the weapon and support tables,
 * creates the terminal UI and sends Initialize to every child, which is how each ArenaWeaponSlot
 * registers its button in the shared SlotButton array. Each purchase takes its cost from
 * Exp.cache, calls UpdateStats and then sends Refresh through the terminal so child widgets can
 * redraw. Exp keeps level, experience and money in static fields, loaded from PlayerPrefs and a
 * colon-separated level table. AIHelper's search methods return a bool and leave the chosen target
 * in the shared static enemy field.
 */
using UnityEngine; using System; using System.Collections; using System.Collections.Generic; using UnityScript.Lang; using Boo.Lang; 
using UnityEngine.UI;

 [System.Serializable] 
public class ArenaWeaponSlot : MonoBehaviour
{

	/// <summary>
	/// Zero-based index into ArenaStore.SlotButton; ArenaStore.selectedSlot stores the same slot as
	/// slotId + 1.
	/// </summary>
	public int slotId;

	public Button slotButton;

	public Image weaponIcon;

	/// <summary>
	/// Row index into ArenaStore.setList of the weapon shown in this slot; BuyWeapon compares
	/// against it to refuse a weapon that is already equipped.
	/// </summary>
	public int currentWeaponId;


	/// <summary>
	/// Reached through the Initialize message that Configure sends, after SlotButton has been
	/// allocated with two entries, so slotId must be 0 or 1.
	/// </summary>
	public virtual void Initialize ()
	{
		slotButton = GetComponent<Button>();
		slotButton.onClick.AddListener(delegate () {SelectSlot();});
		ArenaStore.SlotButton[slotId] = slotButton;
		Color green;
		ColorBlock cb;
		Color gray;
		ColorBlock cb2;
		// selectedSlot is one-based, so slot 0 is highlighted when selectedSlot is 1, which is
		// Configure's default.
		if(ArenaStore.selectedSlot == (slotId + 1))
		{
			green = new Color(0.7f,0.9f,0.38f,1);
			// ColorBlock is a struct, so it is copied, changed and assigned back; changing the
			// copy alone would not alter the button.
			cb = slotButton.colors;
			cb.normalColor = green;
			slotButton.colors = cb;
		}
		else
		{
			gray = Color.gray;
			cb2 = slotButton.colors;
			cb2.normalColor = gray;
			slotButton.colors = cb2;
		}
	}

	/// <summary>
	/// Marks this slot as the purchase target and recolors both registered buttons so only this one
	/// shows green.
	/// </summary>
	public virtual void SelectSlot ()
	{
		ArenaStore.selectedSlot = (slotId + 1);
		// Assumes Initialize has already filled both SlotButton entries; the bound 2 matches the
		// array size set in Configure.
		for(int i = 0;i < 2;i ++)
		{
			Color green;
			ColorBlock cb;
			Color gray;
			ColorBlock cb2;
			if(i == slotId)
			{
				green = new Color(0.7f,0.9f,0.38f,1);
				cb = ArenaStore.SlotButton[i].colors;
				cb.normalColor = green;
				ArenaStore.SlotButton[i].colors = cb;
			}
			else
			{
				gray = Color.gray;
				cb2 = ArenaStore.SlotButton[i].colors;
				cb2.normalColor = gray;
				ArenaStore.SlotButton[i].colors = cb2;
			}
		}
	}

	/// <summary>
	/// Called by BuyWeapon through SendMessage. Field 4 of the weapon's row is the Resources path
	/// of its icon sprite.
	/// </summary>
	public virtual void UpdateSlot (int weaponId)
	{
		string[] weaponFile;
		weaponFile = ArenaStore.setList[weaponId].Split(':');
		weaponIcon.sprite = ((Sprite)Resources.Load(weaponFile[4],typeof(Sprite)));
		currentWeaponId = weaponId;
	}

	public virtual void Main ()
	{
	}

}
 [System.Serializable] 
public class ArenaStore
{

	[System.NonSerialized]
	public static int slot1WeaponId = 1;

	[System.NonSerialized]
	public static int slot2WeaponId;

	[System.NonSerialized]
	public static GameObject arenaTerminal;

	[System.NonSerialized]
	public static Text lvlText;

	[System.NonSerialized]
	public static Image expBar;

	[System.NonSerialized]
	public static Text cacheText;

	[System.NonSerialized]
	public static Animation cacheAni;

	[System.NonSerialized]
	public static Text pistolBulletText;

	[System.NonSerialized]
	public static Text smgText;

	[System.NonSerialized]
	public static Text shotgunText;

	[System.NonSerialized]
	public static Text grenadesText;

	[System.NonSerialized]
	public static Text medPackText;

	[System.NonSerialized]
	public static Transform weaponStore;

	[System.NonSerialized]
	public static Transform ammoStore;

	[System.NonSerialized]
	public static Transform supportStore;

	[System.NonSerialized]
	public static GameObject global;

	/// <summary>
	/// Indexed by weapon row id, where 1 means bought; it has 20 entries, so ids must be below 20.
	/// </summary>
	[System.NonSerialized]
	public static int[] weaponStatus;

	[System.NonSerialized]
	public static TextAsset setFile;

	[System.NonSerialized]
	public static string[] setList;

	[System.NonSerialized]
	public static TextAsset supportFile;

	[System.NonSerialized]
	public static string[] supportList;

	/// <summary>
	/// One-based number of the slot that receives the next weapon; subtract 1 to index SlotButton.
	/// </summary>
	[System.NonSerialized]
	public static int selectedSlot;

	/// <summary>
	/// Filled by each ArenaWeaponSlot.Initialize at its own slotId.
	/// </summary>
	[System.NonSerialized]
	public static Button[] SlotButton;

	/// <summary>
	/// Must run before OpenStore or any Buy method, because they all use the references cached
	/// here.
	/// </summary>
	public static void Configure ()
	{
		weaponStatus = new int[20];
		// Weapon 1 starts as owned, so equipping it never costs money.
		weaponStatus[1] = 1;
		SlotButton = new Button[2];
		selectedSlot = 1;
		setFile = ((TextAsset)Resources.Load("Settings/ArenaWeapon",typeof(TextAsset)));
		// One row per line, and a weapon's id is its line number. Rows are split on ':', with
		// field 2 the cost, field 3 the prefab path and field 4 the icon path.
		setList = setFile.text.Split("\n"[0]);
		supportFile = ((TextAsset)Resources.Load("Settings/ArenaSupport",typeof(TextAsset)));
		supportList = supportFile.text.Split("\n"[0]);
		arenaTerminal = ((GameObject)Resources.Load("Prefabs/Gui/Arena/ArenaTerminal",typeof(GameObject)));
		// Only logs a warning; the code still goes on to Instantiate.
		if(!arenaTerminal)
		{
			Debug.LogWarning("Can't find terminal prefab");
		}
		arenaTerminal = MonoBehaviour.Instantiate(arenaTerminal,new Vector3(0,0,0),Quaternion.identity) as GameObject;
		weaponStore = arenaTerminal.transform.Find("WeaponStore");
		ammoStore = arenaTerminal.transform.Find("AmmoStore");
		supportStore = arenaTerminal.transform.Find("SupportStore");
		weaponStore.gameObject.SetActive(true);
		ammoStore.gameObject.SetActive(true);
		supportStore.gameObject.SetActive(true);
		TranslateAllMenus();
		lvlText = arenaTerminal.transform.Find("MoneyNCache/Lvl").GetComponent<Text>();
		expBar = arenaTerminal.transform.Find("MoneyNCache/ExpBar").GetComponent<Image>();
		cacheText = arenaTerminal.transform.Find("MoneyNCache/D").GetComponent<Text>();
		cacheAni = cacheText.gameObject.GetComponent<Animation>();
		pistolBulletText = arenaTerminal.transform.Find("AmmoStore/CurrentStats/PB/Count/BulletText").GetComponent<Text>();
		smgText = arenaTerminal.transform.Find("AmmoStore/CurrentStats/SMG/Count/BulletText").GetComponent<Text>();
		shotgunText = arenaTerminal.transform.Find("AmmoStore/CurrentStats/SG/Count/BulletText").GetComponent<Text>();
		grenadesText = arenaTerminal.transform.Find("AmmoStore/CurrentStats/GREN/Count/BulletText").GetComponent<Text>();
		medPackText = arenaTerminal.transform.Find("AmmoStore/CurrentStats/HP/Count/BulletText").GetComponent<Text>();
		// Needs the cacheText, cacheAni, expBar and lvlText references cached just above, and
		// reads Exp's current values.
		UpdateStats();
		global = GameObject.Find("_global");
		// The leading slash makes this an absolute path from the scene root.
		Transform theCanvas = global.transform.Find("/_global/Menu Canvas");
		arenaTerminal.transform.SetParent(theCanvas);
		// Scale is set to 1 after reparenting under the canvas.
		arenaTerminal.transform.localScale = new Vector3(1,1,1);
		Transform[] children = arenaTerminal.GetComponentsInChildren<Transform>(true);
		{
			for(int i = 0;i < children.Length;i ++)
			{
				Transform obj;
				obj = children[i];
				// The true argument includes inactive children, so slots under hidden objects
				// still register their buttons; DontRequireReceiver skips objects that have no
				// Initialize.
				obj.SendMessage("Initialize",SendMessageOptions.DontRequireReceiver);
			}
		}
		// The terminal stays hidden until OpenStore.
		arenaTerminal.SetActive(false);
	}

	/// <summary>
	/// Treats the current content of every Text under the terminal, inactive ones included, as a
	/// translation code and replaces it with the translated string.
	/// </summary>
	public static void TranslateAllMenus ()
	{
		Text tx = null;
		Text[] txArray = arenaTerminal.GetComponentsInChildren<Text>(true);
		System.Collections.IEnumerator enumerator = txArray.GetEnumerator();
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is Text)) current = Boo.Lang.Runtime.RuntimeServices.Coerce(current, typeof (Text));
			tx = ((Text)current);
			string txt;
			txt = tx.text;
			string translated;
			translated = GetTranslate.ByCode(txt);
			// ByCode returns the code itself when it has no translation, so untranslated labels
			// keep their text.
			if(translated != null)
			{
				tx.text = translated;
			}
			else
			{
				Boo.Lang.Builtins.print(txt + " not found in translation");
			}
		}
	}

	/// <summary>
	/// True only when the status is exactly 1.
	/// </summary>
	public static bool IsWeaponBought (int id)
	{
		if(weaponStatus[id] == 1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Refuses a weapon already in either slot, charges only on first purchase, then puts the
	/// weapon in the selected slot and hands a new instance to the player.
	/// </summary>
	public static void BuyWeapon (int id)
	{
		string[] weaponFile;
		weaponFile = setList[id].Split(':');
		bool haveAlready;
		haveAlready = false;
		int i;
		for(i = 0;i < 2;i ++)
		{
			if(SlotButton[i].gameObject.GetComponent<ArenaWeaponSlot>().currentWeaponId == id)
			{
				haveAlready = true;
			}
		}
		if(haveAlready)
		{
			MonoBehaviour.print("already have this weapon");
			return;
		}
		// Already-bought weapons skip this charge, so re-equipping one is free. For example, a
		// cost field of "150" lowers a cache of 500 to 350.
		if(!IsWeaponBought(id))
		{
			float cost;
			cost = float.Parse(weaponFile[2]);
			Exp.cache -= cost;
			weaponStatus[id] = 1;
			UpdateStats();
		}
		// Converts the one-based selectedSlot to an array index.
		SlotButton[selectedSlot - 1].gameObject.SendMessage("UpdateSlot",id);
		Transform[] children = arenaTerminal.GetComponentsInChildren<Transform>(true);
		{
			for(int j = 0;j < children.Length;j ++)
			{
				Transform obj;
				obj = children[j];
				obj.SendMessage("Refresh",SendMessageOptions.DontRequireReceiver);
			}
		}
		GameObject weaponPrefab;
		weaponPrefab = ((GameObject)Resources.Load(weaponFile[3],typeof(GameObject)));
		GameObject weapon;
		weapon = MonoBehaviour.Instantiate(weaponPrefab) as GameObject;
		// Passes the one-based slot number, not the array index.
		LevelControl.playerWeapon.SetBoughtWeapon(weapon.transform,selectedSlot);
	}

	/// <summary>
	/// Redraws money, level and the exp bar. For example, currentExp 30 and expToUpgrade 120 fill
	/// the bar to 0.25.
	/// </summary>
	public static void UpdateStats ()
	{
		cacheText.text = "$" + Exp.cache;
		// Rewinding to time 0 and cross-fading with no fade time replays the bump on every call.
		cacheAni["TextBump"].normalizedTime = 0;
		cacheAni.CrossFade("TextBump",0);
		expBar.fillAmount = ((Exp.currentExp / Exp.expToUpgrade));
		lvlText.text = "LVL:" + Exp.currentLvl;
	}

	/// <summary>
	/// Shows each stock as current/max using the level caps in Exp; the health pack's maximum is
	/// always 1.
	/// </summary>
	public static void UpdateAmmo ()
	{
		pistolBulletText.text = LevelControl.playerWeapon.mm42 + "/" + Exp.maxPR;
		smgText.text = LevelControl.playerWeapon.bullets + "/" + Exp.maxBL;
		shotgunText.text = LevelControl.playerWeapon.shells + "/" + Exp.maxSS;
		grenadesText.text = LevelControl.playerWeapon.grenades + "/" + Exp.maxGN;
		medPackText.text = LevelControl.playerWeapon.gotHealthPack + "/1";
	}

	/// <summary>
	/// Shows the terminal, refreshes the weapon and ammo widgets, then leaves only the weapon tab
	/// visible. The game is slowed rather than paused.
	/// </summary>
	public static void OpenStore ()
	{
		arenaTerminal.SetActive(true);
		weaponStore.gameObject.SetActive(true);
		ammoStore.gameObject.SetActive(true);
		supportStore.gameObject.SetActive(true);
		Transform[] weaponStoreChildren = weaponStore.GetComponentsInChildren<Transform>(true);
		{
			for(int i = 0;i < weaponStoreChildren.Length;i ++)
			{
				Transform obj;
				obj = weaponStoreChildren[i];
				obj.SendMessage("Refresh",SendMessageOptions.DontRequireReceiver);
			}
		}
		Transform[] ammoStoreChildren = ammoStore.GetComponentsInChildren<Transform>(true);
		{
			for(int i = 0;i < ammoStoreChildren.Length;i ++)
			{
				Transform obj;
				obj = ammoStoreChildren[i];
				obj.SendMessage("Refresh",SendMessageOptions.DontRequireReceiver);
			}
		}
		UpdateStats();
		UpdateAmmo();
		// Ammo and support panels are hidden again after their refresh, so the terminal opens on
		// the weapon tab.
		ammoStore.gameObject.SetActive(false);
		supportStore.gameObject.SetActive(false);
		Cursor.visible = true;
		Cursor.lockState = CursorLockMode.Confined;
		InGameGUI.arenaStats.gameObject.SetActive(false);
		LevelControl.guiHolder.gameObject.SetActive(false);
		arenaTerminal.transform.localPosition = new Vector3(0,0,1);
		// CloseStore sets these back to 1 and 0.02.
		Time.timeScale = 0.0100f;
		Time.fixedDeltaTime = 0.0010f;
	}

	/// <summary>
	/// Hides every panel, hands the cursor back to the game and restores normal time speed.
	/// </summary>
	public static void CloseStore ()
	{
		weaponStore.gameObject.SetActive(false);
		ammoStore.gameObject.SetActive(false);
		supportStore.gameObject.SetActive(false);
		Cursor.visible = false;
		arenaTerminal.SetActive(false);
		Cursor.lockState = CursorLockMode.Locked;
		InGameGUI.arenaStats.gameObject.SetActive(true);
		InGameGUI.UpdateArenaStats();
		LevelControl.guiHolder.gameObject.SetActive(true);
		Time.fixedDeltaTime = 0.0200f;
		Time.timeScale = 1;
	}

	/// <summary>
	/// type selects the stock: 0 pistol, 1 SMG, 2 shotgun, 3 grenade, 4 health pack. The charge is
	/// made only while the stock is below its cap, so bullets 40 with maxBL 120 charges for type 1.
	/// count is not used for types 3 and 4, which add a single item.
	/// </summary>
	public static void BuyAmmo (int type, float cost, int count)
	{
		if(type == 0)
		{
			if(LevelControl.playerWeapon.mm42 < Exp.maxPR)
			{
				Exp.cache -= cost;
				LevelControl.playerWeapon.AddMm42(count);
				UpdateStats();
			}
		}
		else if(type == 1)
		{
			if(LevelControl.playerWeapon.bullets < Exp.maxBL)
			{
				Exp.cache -= cost;
				LevelControl.playerWeapon.AddBullets(count);
				UpdateStats();
			}
		}
		else if(type == 2)
		{
			if(LevelControl.playerWeapon.shells < Exp.maxSS)
			{
				Exp.cache -= cost;
				LevelControl.playerWeapon.AddShells(count);
				UpdateStats();
			}
		}
		else if(type == 3)
		{
			if(LevelControl.playerWeapon.grenades < Exp.maxGN)
			{
				Exp.cache -= cost;
				LevelControl.playerWeapon.AddGrenade();
				UpdateStats();
			}
		}
		else if(type == 4)
		{
			if(LevelControl.playerWeapon.gotHealthPack != 1)
			{
				Exp.cache -= cost;
				LevelControl.playerWeapon.AddHealthPack();
				UpdateStats();
			}
		}
		// Runs even when nothing was bought, including for a type outside 0 to 4.
		UpdateAmmo();
		Transform[] children = arenaTerminal.GetComponentsInChildren<Transform>(true);
		{
			for(int i = 0;i < children.Length;i ++)
			{
				Transform obj;
				obj = children[i];
				obj.SendMessage("Refresh",SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// No ownership check, so every call charges again and spawns another support prefab (field 3)
	/// at the wave generator's support spawn point.
	/// </summary>
	public static void BuySupport (int id)
	{
		string[] supportData;
		supportData = supportList[id].Split(':');
		float cost;
		cost = float.Parse(supportData[2]);
		Exp.cache -= cost;
		UpdateStats();
		GameObject supportPrefab;
		supportPrefab = ((GameObject)Resources.Load(supportData[3],typeof(GameObject)));
		GameObject support;
		support = MonoBehaviour.Instantiate(supportPrefab,ArenaWaveGenerator.supportSpawn.position,ArenaWaveGenerator.supportSpawn.rotation) as GameObject;
		Transform[] children = arenaTerminal.GetComponentsInChildren<Transform>(true);
		{
			for(int i = 0;i < children.Length;i ++)
			{
				Transform obj;
				obj = children[i];
				obj.SendMessage("Refresh",SendMessageOptions.DontRequireReceiver);
			}
		}
	}

}
[System.Serializable] 
public class AIHelper
{

	/// <summary>
	/// Output of the search methods. FoundEnemy and FoundBotEnemy also set it to the closest
	/// candidate checked so far when they return false, and a false result leaves the earlier value
	/// in place.
	/// </summary>
	[System.NonSerialized]
	public static Transform enemy;

	/// <summary>
	/// Strictly closer than stoppingDist; a distance exactly equal returns false.
	/// </summary>
	public static bool ArrivedAtPosition (Vector3 ai, Vector3 target, float stoppingDist)
	{
		if(Vector3.Distance(ai,target) < stoppingDist)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Goes through the overlap results in the order Physics returns them. It returns true at the
	/// first candidate that is closer than all earlier candidates and also has line of sight and
	/// lies in the view angle. A visible candidate that is farther than an earlier, hidden one is
	/// skipped.
	/// </summary>
	public static bool FoundEnemy (Transform ai, float radius, float angle, int layer, string tag)
	{
		Collider[] enemysCol;
		enemysCol = Physics.OverlapSphere(ai.position,radius,layer);
		float currentDistance;
		currentDistance = radius;
		{
			for(int i = 0;i < enemysCol.Length;i ++)
			{
				Collider col;
				col = enemysCol[i];
				if(col.tag == "Player" || col.tag == "EveryonesEnemy" || col.tag == tag)
				{
					float distance;
					distance = Vector3.Distance(col.transform.position,ai.position);
					if(distance < currentDistance)
					{
						currentDistance = distance;
						enemy = col.transform;
						bool LOS;
						// Both ends are raised 1.5 units and only layer 9 is tested, so only
						// colliders on layer 9 can block sight.
						LOS = !Physics.Linecast(col.transform.position + new Vector3(0,1.5f,0),ai.position + new Vector3(0,1.5f,0),1 << 9);
						bool InAngle;
						InAngle = InViewAngle(ai,col.transform,angle);
						if(LOS && InAngle)
						{
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Same search as FoundEnemy, except that colliders tagged Player are not targets.
	/// </summary>
	public static bool FoundBotEnemy (Transform ai, float radius, float angle, int layer, string tag)
	{
		Collider[] enemysCol;
		enemysCol = Physics.OverlapSphere(ai.position,radius,layer);
		float currentDistance;
		currentDistance = radius;
		{
			for(int i = 0;i < enemysCol.Length;i ++)
			{
				Collider col;
				col = enemysCol[i];
				if(col.tag == "EveryonesEnemy" || col.tag == tag)
				{
					float distance;
					distance = Vector3.Distance(col.transform.position,ai.position);
					if(distance < currentDistance)
					{
						currentDistance = distance;
						enemy = col.transform;
						bool LOS;
						LOS = !Physics.Linecast(col.transform.position + new Vector3(0,1.5f,0),ai.position + new Vector3(0,1.5f,0),1 << 9);
						bool InAngle;
						InAngle = InViewAngle(ai,col.transform,angle);
						if(LOS && InAngle)
						{
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Picks uniformly among colliders in range that are neither selfTag nor tagged
	/// EveryonesEnemyInactive. The array is sized for all hits, but only the first currentPos
	/// entries are filled, and Random.Range with an int maximum excludes currentPos.
	/// </summary>
	public static bool FindRandomEnemyInRadius (Transform ai, float radius, int layer, string selfTag)
	{
		Collider[] enemysCol;
		enemysCol = Physics.OverlapSphere(ai.position,radius,layer);
		int currentPos;
		currentPos = 0;
		Transform[] tempEnemyArray;
		tempEnemyArray = new Transform[enemysCol.Length];
		{
			for(int i = 0;i < enemysCol.Length;i ++)
			{
				Collider col;
				col = enemysCol[i];
				if(!(col.tag == selfTag) && !(col.tag == "EveryonesEnemyInactive"))
				{
					tempEnemyArray[currentPos] = col.transform;
					currentPos++;
				}
			}
		}
		if(currentPos > 0)
		{
			int randEnemy;
			randEnemy = UnityEngine.Random.Range(0,currentPos);
			enemy = tempEnemyArray[randEnemy];
			return true;
		}
		return false;
	}

	/// <summary>
	/// Vector3.Angle is unsigned and at most 180, so angle is a half-cone; 60 accepts a 120-degree
	/// field of view.
	/// </summary>
	public static bool InViewAngle (Transform ai, Transform enemyToSee, float angle)
	{
		Vector3 dirToEnemy;
		dirToEnemy = enemyToSee.position - ai.position;
		float angleFromForward;
		angleFromForward = Vector3.Angle(ai.forward,dirToEnemy);
		if(angleFromForward < angle)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// dirToCurrentTarget points from the target toward the AI, so points within 90 degrees of it
	/// lie away from the target. The farthest of those is chosen, and if none qualify the random
	/// point picked first is returned. patrolPoints needs at least one child.
	/// </summary>
	public static Vector3 FindSafePlace (Transform ai, Transform currentTarget, GameObject patrolPoints)
	{
		Vector3 dirToCurrentTarget;
		dirToCurrentTarget = ai.position - currentTarget.position;
		Transform safestPatrolPoint;
		safestPatrolPoint = patrolPoints.transform.GetChild(UnityEngine.Random.Range(0,patrolPoints.transform.childCount));
		int safestRange;
		safestRange = 0;
		int i;
		for(i = 0;i < patrolPoints.transform.childCount;i ++)
		{
			Vector3 dirToPoint;
			dirToPoint = patrolPoints.transform.GetChild(i).position - ai.position;
			float angleFromTarget;
			angleFromTarget = Vector3.Angle(dirToCurrentTarget,dirToPoint);
			if(angleFromTarget < 90)
			{
				float distanceFromAI;
				distanceFromAI = Vector3.Distance(ai.position,patrolPoints.transform.GetChild(i).position);
				if(distanceFromAI > safestRange)
				{
					// The distance is truncated to int, so with 12.7 stored as 12, a later point
					// at 12.9 still wins.
					safestRange = ((int)distanceFromAI);
					safestPatrolPoint = patrolPoints.transform.GetChild(i);
				}
			}
		}
		return safestPatrolPoint.position;
	}

	/// <summary>
	/// Casts 20 units along the target's facing from 1.5 units up, against layer 9 only; it returns
	/// the hit point, or the target's own position when nothing is hit.
	/// </summary>
	public static Vector3 GetProbablisticPositionOf (Transform target)
	{
		RaycastHit hit;
		hit = new RaycastHit();
		if(Physics.Raycast(target.position + new Vector3(0,1.5f,0),target.forward,out hit,20,1 << 9))
		{
			return hit.point;
		}
		return target.position;
	}

	/// <summary>
	/// Chooses randomly among the children other than currentPoint. The array has childCount - 1
	/// entries, so at least two children are needed; if currentPoint is not a child, the last child
	/// is left out by the counter limit.
	/// </summary>
	public static Transform GetRandomPatrolPoint (GameObject patrolPoints, Transform currentPoint)
	{
		int counter;
		counter = 0;
		Transform[] tempPatrolPointArray;
		tempPatrolPointArray = new Transform[patrolPoints.transform.childCount - 1];
		int i;
		for(i = 0;i < patrolPoints.transform.childCount && counter < tempPatrolPointArray.Length;i ++)
		{
			if(currentPoint != patrolPoints.transform.GetChild(i))
			{
				tempPatrolPointArray[counter] = patrolPoints.transform.GetChild(i);
				counter++;
			}
		}
		return tempPatrolPointArray[UnityEngine.Random.Range(0,tempPatrolPointArray.Length)];
	}

	/// <summary>
	/// Unlike GetRandomPatrolPoint, this can return the point the bot is already at.
	/// </summary>
	public static Transform GetNextPatrolPoint (GameObject patrolPoints, Transform ai)
	{
		if(!patrolPoints)
		{
			Debug.LogWarning("Probably bot don't get pp's yet");
			return null;
		}
		Transform targetPoint;
		targetPoint = patrolPoints.transform.GetChild(UnityEngine.Random.Range(0,patrolPoints.transform.childCount));
		if(!targetPoint)
		{
			Debug.LogError("Bot can't get random PP. Trying to get first PP");
			return patrolPoints.transform.GetChild(0);
		}
		return targetPoint;
	}

}
[System.Serializable] 
public class CutsceneHelper
{

	public static void SetActive (Transform[] transformArray, bool activeState)
	{
		if(transformArray.Length > 0)
		{
			int i;
			for(i = 0;i < transformArray.Length;i ++)
			{
				transformArray[i].gameObject.SetActive(activeState);
			}
		}
	}

	/// <summary>
	/// Looks up LevelControl on the object named _global; logs an error and returns null when the
	/// component is missing.
	/// </summary>
	public static LevelControl FindLevelControl ()
	{
		LevelControl tmpLevelControl;
		tmpLevelControl = null;
		tmpLevelControl = GameObject.Find("_global").GetComponent<LevelControl>();
		if(tmpLevelControl != null)
		{
			return tmpLevelControl;
		}
		Debug.LogError("Can't find level control!");
		return null;
	}

}

 /// <summary>
 /// Carries one hit's data: who fired, where it landed, the push force and the damage amount.
 /// </summary>
 [System.Serializable] 
public class DamageParams
{
	public Transform shootSource;

	public Vector3 hitPoint;

	public float pushForce;

	public float damage;

	public DamageParams (Transform source, Vector3 hitp, float push, float dam)
	{
		shootSource = source;
		hitPoint = hitp;
		pushForce = push;
		damage = dam;
	}

}
[System.Serializable] 
public class UpGui
{

	public static void OverNode ()
	{
		Time.fixedDeltaTime = Time.time;
	}

}
/// <summary>
/// Base credit reward; GainExp multiplies it by the current level's cacheM.
/// </summary>
[System.Serializable] 
public class Cred
{

	public float credits;


	public Cred (float c)
	{
		credits = (c);
	}

}
[System.Serializable] 
public class Exp
{

	/// <summary>
	/// Row index into expList; UpdateExpData reads the caps for this level.
	/// </summary>
	[System.NonSerialized]
	public static int currentLvl;

	[System.NonSerialized]
	public static float currentExp;

	[System.NonSerialized]
	public static int maxPR;

	[System.NonSerialized]
	public static int maxBL;

	[System.NonSerialized]
	public static int maxSS;

	[System.NonSerialized]
	public static int maxGN;

	/// <summary>
	/// The player's money. UpdateExpData raises it to the level's minimum, and purchases subtract
	/// from it.
	/// </summary>
	[System.NonSerialized]
	public static float cache;

	[System.NonSerialized]
	public static float cacheM;

	[System.NonSerialized]
	public static string[] expList;

	[System.NonSerialized]
	public static string currentExpString;

	[System.NonSerialized]
	public static float expToUpgrade;

	[System.NonSerialized]
	public static bool lastLvl;

	[System.NonSerialized]
	public static string levelKey;

	[System.NonSerialized]
	public static string expKey;

	/// <summary>
	/// Missing PlayerPrefs keys start level and experience at 0. UpdateExpData must follow, since
	/// it turns currentLvl into caps and thresholds.
	/// </summary>
	public static void LoadExpData ()
	{
		levelKey = "ExpLvlW4";
		expKey = "ExpExpW4";
		if(!PlayerPrefs.HasKey(levelKey))
		{
			currentLvl = 0;
		}
		else
		{
			currentLvl = PlayerPrefs.GetInt(levelKey);
		}
		if(!PlayerPrefs.HasKey(expKey))
		{
			currentExp = 0;
		}
		else
		{
			currentExp = PlayerPrefs.GetFloat(expKey);
		}
		TextAsset expText;
		expText = ((TextAsset)Resources.Load("Settings/Exp",typeof(TextAsset)));
		expList = expText.text.Split("\n"[0]);
		UpdateExpData();
	}

	/// <summary>
	/// Row fields: 1 to 4 are the pistol, SMG, shotgun and grenade caps, 5 is the money multiplier,
	/// 6 is the exp needed to level up, 7 marks the last level when above 0, and 8 is the minimum
	/// money. Field 0 is not read.
	/// </summary>
	public static void UpdateExpData ()
	{
		string[] expData;
		expData = expList[currentLvl].Split(':');
		maxPR = int.Parse(expData[1]);
		maxBL = int.Parse(expData[2]);
		maxSS = int.Parse(expData[3]);
		maxGN = int.Parse(expData[4]);
		cacheM = float.Parse(expData[5]);
		expToUpgrade = float.Parse(expData[6]);
		float upCache;
		upCache = float.Parse(expData[8]);
		// Acts as a floor: cache 40 with a minimum of 100 becomes 100, while 250 stays 250.
		if(!(cache >= upCache))
		{
			cache = upCache;
		}
		if(int.Parse(expData[7]) > 0)
		{
			lastLvl = true;
		}
		else
		{
			lastLvl = false;
		}
	}

	/// <summary>
	/// Money is added at every level, but experience only below the last level. Credits 25 with
	/// cacheM 1.5 add Mathf.Round(37.5) = 38, while the message shows the unrounded 37.5.
	/// </summary>
	public static void GainExp (float exp, Cred reward)
	{
		cache += Mathf.Round(reward.credits * cacheM);
		InGameGUI.ArenaMessage("+" + (reward.credits * cacheM) + "$");
		InGameGUI.UpdateArenaStats();
		if(lastLvl)
		{
			return;
		}
		currentExp += exp;
		// Strictly greater than the threshold. Experience resets to 0, so any excess is lost and
		// one call raises at most one level.
		if(currentExp > expToUpgrade)
		{
			currentLvl ++;
			currentExp = 0;
			PlayerPrefs.SetInt(levelKey,currentLvl);
			PlayerPrefs.SetFloat(expKey,0);
			UpdateExpData();
			SaveExp();
			InGameGUI.MakeWaveMessage(GetTranslate.ByCode("LEVELUP"),1);
			// Only these three caps are pushed to the weapon; maxGN is used by BuyAmmo and
			// UpdateAmmo.
			LevelControl.playerWeapon.maximumBullets.pistolBullets = maxPR;
			LevelControl.playerWeapon.maximumBullets.autoBullets = maxBL;
			LevelControl.playerWeapon.maximumBullets.shotgunBullets = maxSS;
		}
		InGameGUI.UpdateArenaStats();
	}

	public static void SaveExp ()
	{
		PlayerPrefs.SetInt(levelKey,currentLvl);
		PlayerPrefs.SetFloat(expKey,currentExp);
		PlayerPrefs.Save();
	}

}
[System.Serializable] 
public class GetTranslate
{

	[System.NonSerialized]
	public static string currentLanguage;

	[System.NonSerialized]
	public static TextManager translate;

	public static void SetUP ()
	{
		// A missing Language key returns an empty string, which is what TextManager then receives.
		currentLanguage = PlayerPrefs.GetString("Language");
		translate = new TextManager(currentLanguage);
	}

	/// <summary>
	/// Sets up the translator on first use, and returns the code unchanged when the translation is
	/// null or empty.
	/// </summary>
	public static string ByCode (string code)
	{
		if(translate == null)
		{
			SetUP();
		}
		string s;
		s = translate.GetText(code);
		if(string.IsNullOrEmpty(s))
		{
			return code;
		}
		else
		{
			return s;
		}
	}

}
/// <summary>
/// Forwards objective changes to LevelControl.gameGui, which must be set before any call.
/// </summary>
[System.Serializable] 
public class NoteHelper
{

	public static void AddNote (string code)
	{
        LevelControl.gameGui.AddNewObjective(code);
	}

	public static void AddNote (string code, Sprite pic)
	{
        LevelControl.gameGui.AddNewObjective(code, pic);
	}

	public static void RemoveNote (string code)
	{
        LevelControl.gameGui.RemoveObjectiveByCode(code);
	}

	public static void RemoveAllNotes ()
	{
		LevelControl.gameGui.RemoveAllObjectives();
	}

}
