/*
 * Caps the main weapon's swing prefab list at abilityLevel entries when the ability loads; a list
 * of that length or shorter is left alone.
 */
using UnityEngine;
using System;

[AddComponentMenu("DudeWorld/Ability : Combo")]
public class ComboAbility : DudeAbility {
	public override void OnLoadAbility (GameObject[] prefabs)
	{
		Apply();
	}
	
	public void Apply(){
		SwordzDude d = GetComponent(typeof(SwordzDude)) as SwordzDude;
		if(d.mainWeapon.swingPrefabs.Length > abilityLevel)
			Array.Resize(ref d.mainWeapon.swingPrefabs, abilityLevel);
	}
}
