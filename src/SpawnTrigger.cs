/*
 * When a layer-8 collider enters, it can first clear all enemies, then places enemies at each
 * non-empty spawner group in order and deactivates itself so it fires once.
 */
using UnityEngine;
using System;

[Serializable]
public class SpawnTrigger : MonoBehaviour
{
public bool destroyLastGeneration;
public Transform[] spawners;
public Transform[] spawners2;
public Transform[] spawners3;
public LevelControl levelControl;
public void Start()
{
    levelControl = GameObject.Find ("_global").GetComponent<LevelControl>();
}
public void OnTriggerEnter(Collider col)
{
    if (col.gameObject.layer != 8) return;
    // Clearing runs first, so the groups placed next are not destroyed with the old enemies.
    if (destroyLastGeneration==true) levelControl.DestroyAllEnemies ();
    if (spawners.Length > 0) levelControl.ManualPlaceEnemies (spawners);
    if (spawners2.Length > 0) levelControl.ManualPlaceEnemies (spawners2);
    if (spawners3.Length > 0) levelControl.ManualPlaceEnemies (spawners3);
    gameObject.SetActive (false);
}
}
