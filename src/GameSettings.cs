/*
 * Holds match settings in one scene component reached through a static: Awake stores the instance,
 * so GetSingleton returns null until a GameSettings has woken, and the last one to wake wins.
 */
using UnityEngine;
using Urverden.Data;

public class GameSettings : MonoBehaviour
{
	static private GameSettings singleton;
	public string dungeonFile;
	public string dungeonType = "dungeon";
	public int dungeonLevel = 1;
	
	public bool singlePlayer = false;
	public bool musicDisabled = false;
	
	public bool[] activePlayers = new bool[4];
	public Color[] playerColors = new Color[4];
	
	public void Awake()
	{
		singleton = this;
	}
	
	public static GameSettings GetSingleton()
	{
		return singleton;
	}
	
	public int totalActivePlayers {
		get {
			int tally = 0;
			// Counts only the first four entries; two true entries give 2.
			for (int i=0; i<4; i++) {
				if (activePlayers[i]) {
					tally++;
				}
			}
			return tally;
		}
	}
	
	
	void Start () {
	}
	
	/// <summary>
	/// dungeonFile holds the entered site's file; its dungeon is the current one.
	/// </summary>
	public DungeonData LoadCurrentDungeon()
	{
		return SerializedData.BaseData.LoadFromFile<SiteData>(dungeonFile).dungeon;
	}
}
