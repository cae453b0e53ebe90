/*
 * Serializable inspector data for encounters: each EncounterObject pairs an encounter transform
 * with the enemy prefabs and locators spawned there.
 */
using UnityEngine;
using System;

[Serializable]
public class EncounterObject
{
	public Transform encounter;
	public EnemyLoc[] enemiesLoc;
}

[Serializable]
public class EnemyLoc
{
	public GameObject EnemyPrefab;
	public Transform location;
}

[Serializable]
public class EnemySet
{
	public EnemyLoc[] enemiesLoc;
}

/// <summary>
/// 企劃定義的不同場景的敵人配置法則(Ex:前後面敵人數量位置)
/// </summary>
[Serializable]
public class TutorialEnemyMap
{
	public eTutorialState TutorialState;
	public EnemySet TutorialEnemySet;
}
