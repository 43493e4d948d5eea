using UnityEngine;

/// <summary>
/// A sword or axe: its combo of swings, and what each swing does.
/// </summary>
[AddComponentMenu("DudeWorld/Melee Weapon")]
public class MeleeWeapon : MonoBehaviour {
	/// <summary>Localization key of the weapon's name.</summary>
	public string weaponName;
	/// <summary>One effect per swing of the combo; its length is the combo's length.</summary>
	public GameObject[] swingPrefabs = new GameObject[1];
	public float[] swingKnockback = new float[] { 1f };
	public int damage = 5;
	/// <summary>How far in front of the dude a swing reaches.</summary>
	public float reach = 1.5f;
	public float blockPower = 5f;
	public float stunPower = 1f;
}
