using UnityEngine;

/// <summary>
/// Health, and what a hit (an OnShot DamageEvent) does: blocked, dodged, or taken with its push
/// and effects, reported to the attacker and the Director, and death at zero.
/// </summary>
[AddComponentMenu("DudeWorld/Damageable")]
public class Damageable : MonoBehaviour
{
	public int maxHealth = 10;
	/// <summary>Knockback is multiplied by this into a push.</summary>
	public float knockbackScale = 10f;

	private int health;
	private bool dead;

	void Start()
	{
		health = maxHealth;
	}

	public int GetHealth()
	{
		return health;
	}

	public void AddHealth(int amount)
	{
		health = Mathf.Max(0, Mathf.Min(maxHealth, health + amount));
	}

	void OnShot(DamageEvent d)
	{
		Dude dude = GetComponent<Dude>();
		SwordzDude swordz = GetComponent<SwordzDude>();
		if (dead || (dude != null && d.team == dude.team)) return;
		if (swordz != null && swordz.status.dodging) return;

		d.victim = gameObject;
		bool blocked = swordz != null && swordz.status.blocking && swordz.mainWeapon != null;
		if (blocked) {
			d.damage = Mathf.Max(0, d.damage - (int)swordz.mainWeapon.blockPower);
			SendMessage("OnShotBlocked", d, SendMessageOptions.DontRequireReceiver);
		}
		health -= d.damage;

		if (!blocked) {
			if (dude != null && d.owner != null && d.knockback > 0f) {
				Vector3 away = transform.position - d.owner.transform.position;
				away.y = 0;
				dude.AddForce(away.normalized * d.knockback * knockbackScale);
			}
			foreach (var effect in d.effects) {
				SendMessage(effect.Key, effect.Value, SendMessageOptions.DontRequireReceiver);
			}
		}

		Director director = Director.GetSingleton();
		SwordzPlayer player = GetComponent<SwordzPlayer>();
		if (director != null && player != null) {
			director.SendMessage("OnPlayerHit", d);
		}
		if (d.owner != null) {
			d.owner.SendMessage("OnShotHit", d, SendMessageOptions.DontRequireReceiver);
			if (director != null && d.owner.GetComponent<SwordzPlayer>() != null) {
				director.SendMessage("OnDamageDealt", d);
			}
		}

		if (health <= 0) {
			dead = true;
			if (director != null) {
				if (dude != null) director.SendMessage("OnDudeDeath", dude);
				if (player != null) director.SendMessage("OnPlayerDeath", player.humanPlayer);
			}
			if (player != null) {
				// A player is gone at the end of the frame, after the rest of its hit (a fall).
				Destroy(gameObject);
			} else {
				// Any other dude leaves the scene at once, so the enemies are counted without it,
				// but is destroyed only after the Director's half-second wait counts its kill.
				gameObject.SetActive(false);
				Destroy(gameObject, 1f);
			}
		}
	}
}
