/*
 * When a shot hits an object tagged "EnemyMob", reports a separate DamageEvent of extraWrath
 * damage to the Director's OnDamageDealt.
 */
using UnityEngine;

[AddComponentMenu("DudeWorld/Ability : Coins On Hit")]
public class OnShotHitAbility : MonoBehaviour
{
	public float coinChance = 0.5F;
	public int extraWrath = 10;
	
	void Start()
	{
		
	}
	
	void OnShotHit(DamageEvent data)
	{
		if ( data != null && data.victim != null && data.victim.CompareTag("EnemyMob") ) { 
			DamageEvent wrath = new DamageEvent();
			wrath.damage = extraWrath;
			Director.GetSingleton().SendMessage("OnDamageDealt", wrath);
		}
	}
}
