/*
 * Draws one dungeon floor: it loads the dungeon named in GameSettings, picks the floor for the
 * Director's level, and passes that floor's rooms to a Generator_dungeon, which is looked up on
 * this object when unset.
 */
using UnityEngine;
using Urverden.Data;

/// <summary>
/// Renders the entered site's dungeon floor for the Director's current level.
/// </summary>
public class DungeonRenderer : MonoBehaviour {
	public Generator_dungeon generator;

	public void Render()
	{
		GameSettings settings = GameSettings.GetSingleton();
		if (settings == null || string.IsNullOrEmpty(settings.dungeonFile)) return;
		if (generator == null) {
			generator = GetComponent(typeof(Generator_dungeon)) as Generator_dungeon;
		}
		DungeonData dungeon = settings.LoadCurrentDungeon();
		int level = Director.GetSingleton().dungeonLevel;
		// Levels count from 1, and a level past the last floor shows the last one; for example,
		// level 5 with 3 floors gives Min(5, 3) - 1 = floors[2].
		FloorData floor = dungeon.floors[Mathf.Min(level, dungeon.floors.Count) - 1];
		generator.RenderFloor(floor.rooms, level);
	}
}
