using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Enemy resource names per role, loaded from Enemies/. fattys, captains and thugs must be
/// non-empty; support may be empty.
/// </summary>
public class SpawnData: SerializedData.BaseData
{
	public string[] support;
	public string[] elites;
	
	public string[] fattys;
	public string[] captains;
	public string[] thugs;

	public SpawnData() { }
}	

public class SwarmSpawnerDynamic : MonoBehaviour {

	// swarm spawner that takes into account dungeonlevel and amount of players when spawning enemies
	// the type of enemy is adjusted based on these states 
	public int spawnCount = 4;
	public int spawnStrength = 5;
	public int spawnType = 1;
	public int spawnStrengthOffset = 0;

	public bool destroyOnSpawn;
	public bool spawnOnAwake = true;
	
	private int dungeonLevel = 1;
	private int totalPlayers = 1;
	private bool elite = false;
	
	private GameObject prefab;

	private SpawnData data;
	
	// check dungeonlevel and player state and set spawn strength accordingly
	void Start () {
        // for debugging
        if (renderer != null)
		    renderer.enabled = false;
		  
		int level = Director.GetSingleton() != null ? Director.GetSingleton().dungeonLevel : dungeonLevel;
		// open the serialized json datafile based on the currentlevel
		string filename = "spawndata_" + level +".json";
		string text;
		try
		{
			// Any failure loading the level file, e.g. spawndata_3.json, falls back to
			// spawndata.json.
			text = Utils.LoadJsonFromFile(filename);
		}
		catch
		{
			// could not open the data for the requested level
			text = Utils.LoadJsonFromFile("spawndata.json");
		}
		data = SpawnData.Load<SpawnData>(text);

        // if it triggers on awake make it spawn quick
        if (spawnOnAwake)
			doSpawn();
	}

    void OnDrawGizmos() {
        Gizmos.color = new Color(0.8f, 0.2f, 0.2f);
        Gizmos.DrawIcon(transform.position, "gizmo_rat.png");
        Gizmos.DrawWireCube(transform.position, transform.localScale);
    }
	
	/// <summary>
	/// Changes spawnCount, spawnStrength and dungeonLevel in place, so a second call would compound
	/// them. Without a Director they stay as set.
	/// </summary>
	void doSpawn() {
		Director director = Director.GetSingleton();
       	if(director != null)
		{
			dungeonLevel = director.dungeonLevel;			
			totalPlayers = director.totalActivePlayers;		

			// use player strength to adjust spawnStrength max 4 difficulty
			if(spawnCount > 4)
			{
				// decrease strength of bonus enemies by players not in game
				spawnCount -= 4 - totalPlayers;
				// E.g. 6 enemies at strength 5 with two players leaves 4 enemies at strength 3.
				spawnStrength -= 4 - totalPlayers;
			}		
			
			// from level 5 on the elites come
			if (dungeonLevel >= 5) 
			{
				// Level 5 and up plays three levels lower with elite enemies, e.g. level 5 acts as
				// level 2.
				dungeonLevel -= 3;
				elite = true;
			}
			
			// select type of critter to spawn based on the dungeonlevel	
			// decrease spawnCount for lower levels
			
			int lowLevelDir = dungeonLevel -3;
			// Offset from level 3: level 1 turns the default 4 into 2, level 4 into 5; never below
			// 2.
			spawnCount +=  lowLevelDir;
			if(spawnCount < 2)
				spawnCount = 2;		
			
			Debug.Log("bonuscount: " + spawnCount + "   level:" + dungeonLevel);
		}
		
		Spawn();		
        if (destroyOnSpawn)
            Destroy(this.gameObject, 1f);
	}
	
	// spawn pattern is choosen slected enemy is spawned
	void Spawn() {
		Vector3 pos = Vector3.up;
		int tries = 0;
		
		List<Vector3> spawnPosistions = new List<Vector3>(spawnCount);
		for(int i = 0; i < spawnCount; i++) {
	        while(spawnPosistions.Contains(pos) || tries == 0) {
	            Vector2 temp = Random.insideUnitCircle * (transform.localScale.x / 2);
	            pos = temp;
	            pos.x = Random.value -.5f;
	            pos.z = Random.value -.5f;
	            pos.y = 1;
	            pos = transform.TransformPoint(pos);
	            pos.x = Mathf.Round(pos.x);
	            pos.z = Mathf.Round(pos.z);
	            tries += 1;
	            if (tries > 10)
	                break;
	        }
			tries = 0;
			spawnPosistions.Add(pos);
		}
		
		spawnWave(spawnPosistions);
	}
	
	void spawnWave(List<Vector3> spawnPositions)
	{
		// By counter: below S a thug, S to 2S-1 a captain, 2S to 3S-1 fatty2, 3S and up fatty.
		int thugStr = spawnStrength;
		int captainStr = thugStr + spawnStrength;
		int fattyStr = captainStr + spawnStrength;
		
		// select randomy the enemy which should be spawned
		
		string support = "";
		if (data.support.Length > 0)
			support = data.support[Random.Range(0, data.support.Length)];
		
		// One name per role per wave, so all enemies of a role match; fatty and fatty2 may differ.
		string fatty = data.fattys[Random.Range(0, data.fattys.Length)];
		string fatty2 = data.fattys[Random.Range(0, data.fattys.Length)];
	    string captain = data.captains[Random.Range(0, data.captains.Length)];
		string thug = data.thugs[Random.Range(0, data.thugs.Length)];
		
		// Starts higher on deeper levels and rises per enemy: strength 5 at level 3 starts at 4, a
		// thug then captains.
		int strCounter = spawnStrengthOffset + ((dungeonLevel-1) * 2);
		
		foreach(Vector3 pos in spawnPositions)
		{
			if (strCounter >= fattyStr) 
			{
				prefab = Resources.Load("Enemies/" + fatty) as GameObject;
			}
			else if (strCounter >= captainStr)
			{
				prefab = Resources.Load("Enemies/" + fatty2) as GameObject;
			}
			else if (strCounter >= thugStr)
			{
				prefab = Resources.Load("Enemies/" + captain) as GameObject;
			}
			else 
			{
				prefab = Resources.Load("Enemies/" + thug) as GameObject;
			}
			
        	// prefab is passed in because the field is reassigned on the next iteration.
        	StartCoroutine( SpawnSingle(prefab, pos));
		
			strCounter++;
		}
	}
	

	IEnumerator SpawnSingle(GameObject prefab, Vector3 pos)
	{				
		yield return new WaitForSeconds(Random.value * 0.5f);		
		
		float height = pos.y;
		Vector3 scale = prefab.transform.localScale;
		pos.y = height + scale.y;
		
		GameObject clone = Instantiate(prefab, pos, Quaternion.identity) as GameObject;
		
		if (elite) 
		{
			EnemyScaler scaler = clone.AddComponent<EnemyScaler>();
			
			scaler.newMaterial = Resources.Load("Enemies/Materials/swordzdude_thug_elite") as Material;
			scaler.OnScale();
		}
		
		
		GameObject boomEffect = Resources.Load("Effects/boom_enemy_spawn") as GameObject;
		Instantiate(boomEffect, pos, Quaternion.identity);
	}	
	
}
