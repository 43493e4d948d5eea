using System.Collections;
using UnityEngine;

/// <summary>
/// What a sword fighter is doing; the AI reads it to react.
/// </summary>
[System.Serializable]
public class SwordzStatus {
	public bool attacking;
	public bool blocking;
	public bool dodging;
	public bool dodgingRecovery;
	public bool running;
}

/// <summary>
/// A dude that fights with a MeleeWeapon: attacks after a wind-up, blocks, dodges, is stunned,
/// and is armed and disarmed by messages.
/// </summary>
[AddComponentMenu("DudeWorld/Swordz Dude")]
public class SwordzDude : MonoBehaviour
{
	public MeleeWeapon mainWeapon;
	public Transform animated;
	/// <summary>Seconds of wind-up before a swing lands.</summary>
	public float telegraphRate = 0.2f;
	/// <summary>A stun lasts its power divided by 1 + stunResistance.</summary>
	public float stunResistance = 0f;
	public bool isDisabled;
	public SwordzStatus status = new SwordzStatus();

	public float dodgeSpeed = 3f;
	public float dodgeTime = 0.2f;
	public float dodgeRecovery = 0.3f;
	/// <summary>A swing within this many seconds of the last one continues the combo.</summary>
	public float comboWindow = 1f;

	private Dude dude;
	private int swing;
	private float lastSwing = -999f;

	void Start()
	{
		dude = GetComponent<Dude>();
		if (mainWeapon == null) {
			mainWeapon = GetComponentInChildren(typeof(MeleeWeapon)) as MeleeWeapon;
		}
		if (mainWeapon != null) {
			LoadAbilities();
		}
	}

	void LoadAbilities()
	{
		foreach (DudeAbility ability in GetComponents(typeof(DudeAbility))) {
			ability.OnLoadAbility(mainWeapon.swingPrefabs);
		}
	}

	void OnAttack()
	{
		if (isDisabled || status.attacking || status.dodging || mainWeapon == null) return;
		StartCoroutine(Swing());
	}

	IEnumerator Swing()
	{
		status.attacking = true;
		yield return new WaitForSeconds(telegraphRate);
		status.attacking = false;
		if (isDisabled || mainWeapon == null) yield break;

		if (Time.time - lastSwing > comboWindow) swing = 0;
		lastSwing = Time.time;
		int count = Mathf.Max(1, mainWeapon.swingPrefabs.Length);
		int index = swing % count;
		swing++;
		float knockback = mainWeapon.swingKnockback[Mathf.Min(index, mainWeapon.swingKnockback.Length - 1)];
		if (index < mainWeapon.swingPrefabs.Length && mainWeapon.swingPrefabs[index] != null) {
			Instantiate(mainWeapon.swingPrefabs[index], transform.position + transform.forward, transform.rotation);
		}

		foreach (System.Type type in new System.Type[] { typeof(Damageable), typeof(Destructible) }) {
			foreach (Component target in FindObjectsOfType(type)) {
				if (target.gameObject == gameObject) continue;
				Vector3 to = target.transform.position - transform.position;
				to.y = 0;
				if (to.magnitude > mainWeapon.reach || Vector3.Dot(to, transform.forward) < 0f) continue;
				Dude other = target.GetComponent<Dude>();
				if (other != null && other.team == dude.team) continue;
				target.SendMessage("OnShot", new DamageEvent(gameObject, mainWeapon.damage, knockback, 0, dude.team));
			}
		}
	}

	void OnBlock()
	{
		if (isDisabled || status.attacking || status.dodging) return;
		status.blocking = true;
	}

	void OnBlockEnd()
	{
		status.blocking = false;
	}

	void OnDodge()
	{
		if (isDisabled || status.dodging || status.dodgingRecovery) return;
		StartCoroutine(Dodge());
	}

	IEnumerator Dodge()
	{
		status.dodging = true;
		status.blocking = false;
		Vector3 direction = transform.forward;
		float end = Time.time + dodgeTime;
		while (Time.time < end) {
			dude.RawMovement(direction * dodgeSpeed, false);
			yield return null;
		}
		status.dodging = false;
		status.dodgingRecovery = true;
		yield return new WaitForSeconds(dodgeRecovery);
		status.dodgingRecovery = false;
	}

	void OnStun(float power)
	{
		StartCoroutine(Stun(power / (1f + stunResistance)));
	}

	IEnumerator Stun(float seconds)
	{
		isDisabled = true;
		status.attacking = false;
		status.blocking = false;
		yield return new WaitForSeconds(seconds);
		isDisabled = false;
	}

	/// <summary>
	/// The weapon becomes mainWeapon, held by the dude.
	/// </summary>
	public void EquipWeapon(Transform weapon)
	{
		mainWeapon = weapon.GetComponent<MeleeWeapon>();
		weapon.parent = animated != null ? animated : transform;
		weapon.localPosition = Vector3.zero;
		weapon.localRotation = Quaternion.identity;
		LoadAbilities();
	}

	public void EquipWeaponPrefab(GameObject prefab)
	{
		GameObject weapon = Instantiate(prefab, transform.position, transform.rotation) as GameObject;
		EquipWeapon(weapon.transform);
	}

	/// <summary>
	/// The current weapon is left lying at the position.
	/// </summary>
	void OnDisarm(Vector3 position)
	{
		if (mainWeapon == null) return;
		mainWeapon.transform.parent = null;
		mainWeapon.transform.position = position;
		mainWeapon = null;
	}
}
