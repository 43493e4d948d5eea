/*
 * Weapon pickup: Start uses a child MeleeWeapon or instantiates weaponPrefab, parents it under the
 * "graphics" child and labels it with the weapon's localized name; a grab by a SwordzDude hands
 * the weapon over through messages and destroys the pickup.
 */
using UnityEngine;

public class MeleeWeaponPickup : MonoBehaviour {
	
	public GameObject weaponPrefab;
	
	TextMesh label;
	
	MeleeWeapon meleeWeapon;
	
	void Start () {
		label = transform.GetComponentInChildren(typeof (TextMesh)) as TextMesh;
		meleeWeapon = transform.GetComponentInChildren(typeof (MeleeWeapon)) as MeleeWeapon;

		// weaponPrefab is read here in Start, so a spawner that sets it right after instantiating
		// still takes effect.
		if (meleeWeapon == null && weaponPrefab != null) {
			GameObject newWeapon = Instantiate(weaponPrefab, transform.position, Quaternion.identity) as GameObject;
			meleeWeapon = newWeapon.GetComponent(typeof(MeleeWeapon)) as MeleeWeapon;
		}
		
		OnSetWeapon(meleeWeapon);
		
		// for now, just hard code the translation
		Localization.SetFont(label.gameObject);
		
		if (meleeWeapon == null) {
			label.text = "Weapon Pickup";
		} else {
			label.text = Localization.Get(meleeWeapon.weaponName);
		}

		transform.eulerAngles = new Vector3(0, Camera.main.transform.eulerAngles.y, 0);
	}
	
	void OnSetWeapon(MeleeWeapon waffe)
	{
		meleeWeapon = waffe;
		if (waffe == null) { return; }
		waffe.transform.parent = transform.Find("graphics");
		waffe.transform.localPosition = Vector3.zero;
		waffe.transform.localRotation = Quaternion.identity;
	}
	
	void OnGrabbed(Dude dude)
	{
		SwordzDude player = dude.GetComponent(typeof (SwordzDude)) as SwordzDude;
		if (player == null || meleeWeapon == null) { return; }
		
		Debug.Log("Picking up a " + meleeWeapon.weaponName);
		
		Vector3 empty = Vector3.zero;
		Quaternion rot = Quaternion.identity;
		
		// SendMessage calls receivers immediately, so both run before the Destroy below; the
		// weapon is still a child of the pickup unless EquipWeapon moves it.
		player.gameObject.SendMessage("OnDisarm", transform.position);
		// Both messages need a receiver on the player.
		player.gameObject.SendMessage("EquipWeapon", meleeWeapon.transform);

		// that's it! destroy the pickup
		Destroy(gameObject);
		
	}
	
}
