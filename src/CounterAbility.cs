/*
 * Opens a counter window when a block starts, and if a non-ranged hit is blocked within
 * counterDelay seconds, sends the attacker a damage event that carries knockback and stun.
 */
using UnityEngine;

[AddComponentMenu("DudeWorld/Ability : Counter")]
public class CounterAbility : DudeAbility {
	
    public GameObject counterEffect;
    public GameObject counterEnabledEffect;

    public float counterDelay = 0.5f;

    float blockStartTime;

    SwordzDude swordz;
    Dude dude;

    void Start() {
        dude = GetComponent(typeof(Dude)) as Dude;
        swordz = GetComponent(typeof(SwordzDude)) as SwordzDude;
    }

    void OnBlock() {
        // No window opens while dodging or attacking, or without a weapon that has positive block
        // power, so blockStartTime keeps its old value.
        if (swordz.status.dodging || swordz.status.attacking || swordz.mainWeapon == null || swordz.mainWeapon.blockPower <= 0f)
            return;

        blockStartTime = Time.time;

        if (counterEnabledEffect != null) {
            var go = Instantiate(counterEnabledEffect, transform.position + transform.forward * 0.3f, transform.rotation) as GameObject;
            // The particle lifetime equals counterDelay, so the effect lasts exactly as long as
            // the window.
            go.particleEmitter.minEnergy = counterDelay;
            go.particleEmitter.maxEnergy = counterDelay;
        }
    }

    public void OnShotBlocked(DamageEvent d) {
        if (swordz.mainWeapon == null || d.ranged)
            return;

        // With counterDelay 0.5, a hit blocked 0.4 seconds after the block starts counters, but
        // one blocked at 0.6 seconds does not.
        if (counterDelay > 0.0f && Time.time - blockStartTime <= counterDelay && d.owner != null) {
            var their = d.owner.GetComponent(typeof(Dude)) as Dude;
            if (their != null) {
                var weapon = swordz.mainWeapon;
                var knockback = weapon.swingKnockback[0];
                var diff = (their.transform.position - transform.position).normalized;

                var ev = new DamageEvent(gameObject, 0, weapon.swingKnockback[0], 0, dude.team);
                ev.effects["OnStun"] = weapon.stunPower;

                their.SendMessage("OnShot", ev);
                if (counterEffect != null) {
                    Instantiate(counterEffect, their.transform.position, their.transform.rotation);
                }
            }
        }
    }
}
