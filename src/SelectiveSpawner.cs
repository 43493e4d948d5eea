/*
 * Keeps only the powerup children whose one-based suffix in "powerup_N" matches an active player
 * slot, destroys the others, then detaches the survivors so they outlive the spawner's own
 * destruction.
 */
using UnityEngine;

public class SelectiveSpawner : MonoBehaviour 
{
		
	// Use this for initialization
	void Start () 
	{	
	}
	
    private void doSpawn() {
        GameSettings settings = GameSettings.GetSingleton();
        for    (int  i = 0; i < settings.activePlayers.Length; i++)  	{
            Transform instance = transform.Find("powerup_" + (i + 1));
            if (!settings.activePlayers[i])
                Destroy(instance.gameObject);
        }
        // Without detaching first, destroying this object would also destroy the kept powerups.
        transform.DetachChildren();
        Destroy(gameObject);
    }

    void OnDrawGizmos() 
	{
        Gizmos.color = new Color(0.9f, 0.8f, 0.2f);
        Gizmos.DrawIcon(transform.position, "gizmo_meat.png");
        Gizmos.DrawWireCube(transform.position, transform.localScale);
    }
}
