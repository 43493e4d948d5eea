/*
 * Health pickup: a trigger contact from a Player-tagged object adds healthRecharge and destroys
 * the pickup, but only below max health and, when playerNum is nonzero, only for that human
 * player.
 */
using UnityEngine;

public class Powerup : MonoBehaviour {

	public int playerNum = 0;
	public int healthRecharge = 10;
	
	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("Player")) {
			Dude dude = other.GetComponent<Dude>();
			SwordzPlayer player = other.GetComponent<SwordzPlayer>();
			Damageable dmg = other.GetComponent<Damageable>();
			if (dude != null) {
				if (playerNum == 0 || player.humanPlayer == playerNum) {
					if (dmg.GetHealth() < dmg.maxHealth) {
						dmg.AddHealth(healthRecharge);
						Destroy(gameObject);
					}
				}
			}
		}
	}
	
}
