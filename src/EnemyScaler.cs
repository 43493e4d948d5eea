/*
 * Scales a sibling enemy's health, move speed, telegraph rate and stun resistance by eliteness
 * when OnScale is called, optionally reskins its body parts, then removes itself so scaling
 * applies once.
 */
using UnityEngine;

[AddComponentMenu("DudeWorld/AI/Enemy Scaler")]
public class EnemyScaler : MonoBehaviour {
    public Material newMaterial;
	
	private SwordzDude swordz;
	private Dude dude;
	private Damageable damageable;
	
	public float eliteness = 1.0f;
	private float scaleHP = 2.0f;
	private float scaleMoveSpeed = 1.5f;
	private float scaleTelepgraph = 0.75f;
	private float addStunResist = 1.0f;
	
	public void OnScale(){
		dude = GetComponent<Dude>();
		swordz = GetComponent<SwordzDude>();
		damageable = GetComponent<Damageable>();
		
		// With eliteness 1.5 and the default factors, a maxHealth of 10 becomes 30, moveSpeed is
		// multiplied by 2.25 and telegraphRate by 0.5.
		damageable.maxHealth = (int)(damageable.maxHealth * eliteness * scaleHP);
		
		dude.moveSpeed *= eliteness * scaleMoveSpeed;
		
		swordz.telegraphRate *= scaleTelepgraph / eliteness;
		swordz.stunResistance += eliteness * addStunResist;
		
		if(newMaterial != null){
			string[] partNames = {
				"torso",
				"r_leg",
				"l_leg",
				"torso/l_forearm",
				"torso/r_forearm",
				"r_forearm"
			};
			
			foreach(string name in partNames){
				var part = swordz.animated.FindChild(name);
				if(part != null){
					part.renderer.sharedMaterial = newMaterial;
				}
			}
		}
		
		Destroy(this);
	}
}
