/*
 * Plays background music chosen by the Director's dungeon level, unless the musicDisabled
 * preference is 1.
 */
using UnityEngine;

[AddComponentMenu("DudeWorld/Dungeons/Dungeon Jukebox")]
public class LevelJukebox : MonoBehaviour
{
	public string[] levelMusicNames;
	
	void Start()
	{
		PickLevelMusic();
	}
	
	public void PickLevelMusic()
	{
		int dungeonLevel = Director.GetSingleton().dungeonLevel;
		
		// Levels count from 1 and levels past the end reuse the last track: level 1 plays
		// names[0], level 5 with three names plays names[2]; level 0 or an empty list gives index
		// 0 and no music.
		int index = Mathf.Min(dungeonLevel, levelMusicNames.Length);
		if (PlayerPrefs.GetInt("musicDisabled") == 1) {
			// music disabled
			Debug.Log("Music disabled.");
			audio.Stop();
		} else if (index > 0){
			Debug.Log("picking music " + (index-1));
			
			AudioClip clip = Resources.Load("Music/" + levelMusicNames[index-1]) as AudioClip;
			audio.clip = clip;
			audio.Play();
		} else {
			Debug.Log("No music available for this dungeon level!");
		}
	}
	
}
