/*
 * Runs a locked-in ambush: a layer 8 collider entering the trigger shuts the doors, shows a boss
 * bar, places the first enemies, then refills freed slots from a newline-split text list in
 * Resources. While the ambush runs, Update calls CheckIfNeedRespawn each frame.
 * LevelControl.enemiesWaitingForRespawn counts the slots to refill, and lastSpawnTimer spaces each
 * placement and the final all-dead check by spawnTime. Once the list is used up and every enemy in
 * levelControl.enemiesOnSector is dead, EndAmbush reopens the doors and hides the bar. Start must
 * run before the trigger, since it creates the timer and loads the list.
 */
using UnityEngine;
using System;

/// <summary>
/// Like GasStationAutospawn, but it locks the sector and cell doors for the ambush, uses random
/// spawners and ends only when every listed enemy is dead.
/// </summary>
[Serializable]
public class SawmillAutospawn : MonoBehaviour
{
public Transform[] cellDoors;
public SectorDoor sectorDoor;
public Transform[] spawners;
[NonSerialized]
public LevelControl levelControl;
[NonSerialized]
public MainDamageReciever damRec;
[NonSerialized]
public Timer lastSpawnTimer;
public float spawnTime=5;
public string spawnListName;
[NonSerialized]
public string spawnPathCode;
[NonSerialized]
public TextAsset spawnListFile;
public string[] spawnList;
[NonSerialized]
public int nextSpawnId;
[NonSerialized]
public int randomSpawner;
public Sprite bossImage;
public string bossNameCode;

/// <summary>
/// Unlike the other state fields it is serialized, so an Inspector value is kept.
/// </summary>
public bool ambushStarted;

public void Start()
{
    lastSpawnTimer = new Timer();
    levelControl = GameObject.Find ("_global").GetComponent<LevelControl> ();
    // Replaces the code with its translated name, so the field holds display text after Start.
    bossNameCode = LevelControl.gameGui.GetMenuTranslatedString (bossNameCode);
    SplitSettingsFile ();
}

public void Update ()
{
    // Length+1 lets the end check run after the last entry is placed.
    if (ambushStarted==true && nextSpawnId<spawnList.Length+1) CheckIfNeedRespawn ();
}
public void SplitSettingsFile ()
{
    spawnListFile = Resources.Load ("Settings/" + spawnListName, typeof(TextAsset)) as TextAsset;
    // One entry per line; a trailing newline gives an empty last entry, which counts toward
    // Length.
    spawnList = spawnListFile.text.Split ('\n');
}
public void OnTriggerEnter (Collider col)
{
    // Only layer 8 starts it; the collider is disabled so the ambush starts once.
    if (col.gameObject.layer != 8) return;
    gameObject.GetComponent<Collider>().enabled = false;
    StartAction ();
}
public void StartAction ()
{
    // Doors close before enemies are placed, so the player is shut in first.
    CloseSectorDoor ();
    CloseCellDoors ();
    LevelControl.gameGui.SetBossHealthBar (bossImage, bossNameCode);
    // The bar starts at 0 and nothing here updates it.
    LevelControl.gameGui.UpdateBossHealth (0);
    FirstGeneration ();
    ambushStarted = true;
    LevelControl.enemiesWaitingForRespawn = 0;
}
public void EndAmbush ()
{
    OpenSectorDoor ();
    OpenCellDoors ();
    // Pushes nextSpawnId past the Update bound: with 4 entries it goes from 4 to 5, and 5 < 5
    // fails, so checks stop.
    nextSpawnId++;
    LevelControl.gameGui.HideBossHealthBar ();
    ambushStarted = false;
}
public void OpenCellDoors ()
{
    // Each door gets OpenDoor by SendMessage; an empty array does nothing.
    if (cellDoors.Length == 0) return;
    for (int i = 0; i < cellDoors.Length; i++)
        cellDoors[i].SendMessage ("OpenDoor");
}
public void CloseCellDoors ()
{
    if (cellDoors.Length == 0) return;
    for (int i = 0; i < cellDoors.Length; i++)
        cellDoors[i].SendMessage ("CloseDoor");
}
public void OpenSectorDoor ()
{
    // The sector door is optional; a null reference skips it.
    if (sectorDoor) sectorDoor.OpenSectorDoor ();
}
public void CloseSectorDoor ()
{
    if (sectorDoor) sectorDoor.CloseDoorFast ();
}
public void FirstGeneration ()
{
    levelControl.DestroyAllEnemies ();
    // With no spawners the initial placement is skipped.
    if (spawners.Length > 0) levelControl.ManualPlaceEnemies (spawners);
}
public void CheckIfNeedRespawn ()
{
    // The end check shares lastSpawnTimer with placement, so a reset here also delays the next
    // respawn by spawnTime.
    if (nextSpawnId == spawnList.Length && lastSpawnTimer.Seconds () > spawnTime)
    {
        lastSpawnTimer.Reset ();
        if ( AllEnemiesAreDead () ) EndAmbush ();
    }
    // Each pending request places one list entry, at most one per spawnTime.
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
    // Keeps the last waiting slot seen; if none is waiting, slot 0 is reused.
    int waitingSlot = 0;
    bool sameTypeFound = false;
    // Random spawner per enemy; with no spawners the lookup below fails.
    randomSpawner = UnityEngine.Random.Range (0, spawners.Length);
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
    if (sameTypeFound==true)
    {
        levelControl.enemiesOnSector[waitingSlot].position = spawners[randomSpawner].position;
        levelControl.enemiesOnSector[waitingSlot].rotation = spawners[randomSpawner].rotation;
        levelControl.enemiesOnSector[waitingSlot].SendMessage ("MainRevive");
        levelControl.enemiesOnSector[waitingSlot].SendMessage ("makeEnemyRun");
    }
    else
    {
        Transform newEnemy = GenerateNewEnemy (spawnPath);
        // An entry with no prefab leaves the slot as it is.
        if (!newEnemy) return;
        // The new enemy exists before the old one is destroyed, so the slot is never left empty.
        newEnemy.SendMessage ("makeEnemyRun");
        Destroy (levelControl.enemiesOnSector[waitingSlot].gameObject);
        levelControl.enemiesOnSector[waitingSlot] = newEnemy;
    }
}
public Transform GenerateNewEnemy(string type)
{
    // Uses the object pool first and Resources only as a fallback; returns null when neither has
    // the type.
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
    // Relies on randomSpawner set by PlaceNewEnemyFromList before this call.
    GameObject spawn = Instantiate (prefab, spawners[randomSpawner].position, spawners[randomSpawner].rotation);
    return spawn.transform;
}
public bool AllEnemiesAreDead()
{
    // An empty enemiesOnSector counts as all dead.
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
}
