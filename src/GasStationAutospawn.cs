/*
 * Runs a timed ambush. When a layer-8 collider enters the trigger, enemies are placed at the
 * spawners, and a boss health bar shows how much ambush time remains. Each enemy waiting for
 * respawn is replaced, one per spawnTime, from a list loaded from Resources. The ambush ends and
 * loads levelToLoad when ambushTime runs out, or when the list is used up and every sector enemy
 * is dead, unless the player is dead. Spawn positions cycle through the spawners in order.
 */
using UnityEngine;
using System;

[Serializable]
public class GasStationAutospawn : MonoBehaviour
{
public Transform[] spawners;
public int lastSpawnerId;
[NonSerialized]
public LevelControl levelControl;
[NonSerialized]
public MainDamageReciever damRec;
[NonSerialized]
public Timer lastSpawnTimer;
/// <summary>
/// Seconds between list spawns, and between end-of-list checks.
/// </summary>
public float spawnTime=5;
public string spawnListName;
[NonSerialized]
public string spawnPathCode;
[NonSerialized]
public TextAsset spawnListFile;
/// <summary>
/// One spawn path per line of the settings text asset, taken in order through nextSpawnId.
/// </summary>
public string[] spawnList;
[NonSerialized]
public int nextSpawnId;
[NonSerialized]
public int randomSpawner;
public Sprite bossImage;
public string bossNameCode;

[NonSerialized]
public bool ambushStarted;
/// <summary>
/// Length of the ambush in seconds; the boss bar drains over this time.
/// </summary>
public float ambushTime=120;
[NonSerialized]
public Timer ambushTimer;
public int levelToLoad=5;

public void Start()
{
    lastSpawnTimer = new Timer();
    levelControl = GameObject.Find ("_global").GetComponent<LevelControl> ();
    bossNameCode = LevelControl.gameGui.GetMenuTranslatedString (bossNameCode);
    SplitSettingsFile ();
    ambushTimer = new Timer();
}

public void Update ()
{
    if (ambushStarted)
    {
        // Respawn checks run while nextSpawnId is at most the list length; EndAmbush's increment
        // pushes it past.
        if (nextSpawnId<spawnList.Length+1)
            CheckIfNeedRespawn ();
        if (ambushTimer.Seconds ()<ambushTime)
        {
            // This is the fraction of ambush time left. With ambushTime 120 and 30 s passed, (120
            // - 30) / 120 = 0.75 is shown as boss health.
            float damage = ambushTime-ambushTimer.Seconds ();
            damage/=ambushTime;
            LevelControl.gameGui.UpdateBossHealth (damage);
        }
        else
            EndAmbush ();
    }
}
public void SplitSettingsFile ()
{
    spawnListFile = Resources.Load ("Settings/" + spawnListName, typeof(TextAsset)) as TextAsset;
    // Splitting on '\n' alone means a trailing newline adds a final empty entry, which counts
    // toward the list length.
    spawnList = spawnListFile.text.Split ('\n');
}
public void OnTriggerEnter (Collider col)
{
    // Only layer-8 colliders start the ambush, and disabling the collider makes it start once.
    if (col.gameObject.layer != 8) return;
    gameObject.GetComponent<Collider>().enabled = false;
    StartAction ();
}
public void StartAction ()
{
    LevelControl.gameGui.SetBossHealthBar (bossImage, bossNameCode);
    LevelControl.gameGui.UpdateBossHealth (1);
    FirstGeneration ();
    ambushTimer.Reset ();
    ambushStarted = true;
    // Clears the shared count of enemies waiting for respawn, which PlaceNewEnemyFromList
    // decrements once per placed entry.
    LevelControl.enemiesWaitingForRespawn = 0;
}
public void EndAmbush ()
{
    // While the player is dead this returns at once, so the ambush stays running and no level
    // loads.
    if (LevelControl.playerDamage.dead==true) return;
    nextSpawnId++;
    LevelControl.gameGui.HideBossHealthBar ();
    ambushStarted = false;
    Application.LoadLevel (levelToLoad);
}
public void FirstGeneration ()
{
    levelControl.DestroyAllEnemies ();
    if (spawners.Length > 0) levelControl.ManualPlaceEnemies (spawners);
}
public void CheckIfNeedRespawn ()
{
    // Once every list entry has been taken, the sector is checked every spawnTime seconds, and the
    // ambush ends early if all enemies are dead.
    if (nextSpawnId == spawnList.Length && lastSpawnTimer.Seconds () > spawnTime)
    {
        lastSpawnTimer.Reset ();
        if ( AllEnemiesAreDead () ) EndAmbush ();
    }
    // While any enemy waits for respawn, one list entry is placed per spawnTime interval.
    if (LevelControl.enemiesWaitingForRespawn>0)
    {
        if (lastSpawnTimer.Seconds ()>spawnTime)
        {
            lastSpawnTimer.Reset ();
            PlaceNewEnemyFromList ();
        }
    }
}
public void PlaceNewEnemyFromList()
{
    LevelControl.enemiesWaitingForRespawn--;
    string spawnPath = spawnList[nextSpawnId];
    spawnPathCode = spawnPath;
    nextSpawnId++;
    int waitingSlot = 0;
    bool sameTypeFound = false;
    // Uses the current spawner for this spawn, then advances lastSpawnerId for the next one.
    randomSpawner = lastSpawnerId;
    NextSpawnerId ();
    // Looks for a ready-to-respawn enemy whose respawnPath matches the entry. With no match,
    // waitingSlot is the last ready slot found, or 0 if none is ready. For example, with ready
    // slots 1 and 3 and no match, slot 3 is used.
    for (int i = 0; i < levelControl.enemiesOnSector.Length; i++)
    {
        damRec = levelControl.enemiesOnSector[i].GetComponent<MainDamageReciever>();
        if (damRec.readyToRespawn==true)
        {
            waitingSlot = i;

            if (damRec.respawnPath==spawnPath)
            {
                sameTypeFound = true;
                break;
            }
        }
    }
    // A matching enemy is reused: it is moved to the spawner, revived and made to run.
    if (sameTypeFound==true)
    {
        levelControl.enemiesOnSector[waitingSlot].position = spawners[randomSpawner].position;
        levelControl.enemiesOnSector[waitingSlot].rotation = spawners[randomSpawner].rotation;
        levelControl.enemiesOnSector[waitingSlot].SendMessage ("MainRevive");
        levelControl.enemiesOnSector[waitingSlot].SendMessage ("makeEnemyRun");
    }
    else
    {
        // The new enemy is made before the old one is destroyed, so the slot is never left empty;
        // an entry with no prefab leaves the slot as it is.
        Transform newEnemy = GenerateNewEnemy (spawnPath);
        if (!newEnemy) return;
        Destroy (levelControl.enemiesOnSector[waitingSlot].gameObject);
        levelControl.enemiesOnSector[waitingSlot] = newEnemy;
        newEnemy.SendMessage ("makeEnemyRun");
    }
}
public Transform GenerateNewEnemy(string type)
{
    // The pooled prefab is tried first and Resources is the fallback. If neither finds the type,
    // null is returned, so the caller leaves the slot unchanged.
    GameObject prefab = ObjectPools.GetEnemyByType (type);
    if (!prefab)
    {
        prefab = Resources.Load ("Prefabs/Enemies/" + type, typeof(GameObject)) as GameObject;
        Debug.LogWarning ("Loading enemy from Resources. It's very drastic!");
        if (!prefab)
        {
            Debug.LogWarning ("Can't spawn enemy. Check spawn list");
            return null;
        }
    }
    // Placed at the spawner picked in PlaceNewEnemyFromList before NextSpawnerId advanced.
    GameObject spawn = Instantiate (prefab, spawners[randomSpawner].position, spawners[randomSpawner].rotation);
    return spawn.transform;
}
public bool AllEnemiesAreDead()
{
    // Returns true for an empty sector; the loop stops at the first living enemy.
    bool result = true;
    for (int i = 0; i < levelControl.enemiesOnSector.Length; i++)
    {
        damRec = levelControl.enemiesOnSector[i].GetComponent<MainDamageReciever>();
        if (damRec.dead==false)
        {
            result = false;
            break;
        }
    }
    return result;
}
/// <summary>
/// Cycles 0, 1, …, Length - 1 and back to 0; with three spawners, 2 wraps to 0.
/// </summary>
public void NextSpawnerId()
{
    lastSpawnerId++;
    if (lastSpawnerId == spawners.Length) lastSpawnerId = 0;
}
}
