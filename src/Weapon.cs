/*
 * A gun that spawns Bullet prefabs, with a fire-rate cooldown, an ammo clip and a timed reload.
 * The fire and special inputs route to PewPew only for the matching kind of weapon. Update drains
 * the cooldowns and starts a reload whenever the clip is empty.
 */
using System;
using UnityEngine;

[Serializable]
public class Weapon : MonoBehaviour
{
    public GameObject bulletPrefab;
    public float damage = 100.0f;
    public float rate = 0.5f;
    public float accuracy = 1f;
    public int range = 9999;
    /// <summary>
    /// A value of -1 means unlimited ammo: ammoCount stays -1, so it never reaches zero and
    /// OnReload does nothing.
    /// </summary>
    public int maxAmmo = 12;
    public float reloadTime = 2.0f;
    public bool isSpecial;
    public Dude owner;
    float cooldown;
    float cooldown_reload;
    int ammoCount;
    bool reloading;

    public virtual void Awake()
    {
        ammoCount = maxAmmo;
    }

    public virtual void Update()
    {
        if (cooldown > 0)
            cooldown -= Time.deltaTime;
        // An empty clip starts a reload on its own, without an input.
        if ((ammoCount == 0) && !reloading)
            OnReload();
        if (reloading)
            if (cooldown_reload > 0)
                cooldown_reload -= Time.deltaTime;
            else
            {
                // The refill lands on the first frame after the reload timer reaches zero or
                // below.
                ammoCount = maxAmmo;
                reloading = false;
            }
    }

    public virtual void PewPew()
    {
        if ((cooldown > 0) || (ammoCount == 0))
            return;
        // The spread scales with inaccuracy. With accuracy 1 it is 0 degrees. With accuracy 0 it
        // falls within ±45 degrees, and with accuracy 0.5 within ±22.5 degrees.
        float variance = (UnityEngine.Random.value - 0.5f)*(1 - accuracy)*90;
        var bullet = (GameObject) Instantiate(bulletPrefab, transform.position, transform.rotation);
        var bulletThing = (Bullet) bullet.GetComponent(typeof(Bullet));
        bulletThing.damage = (int) damage;
        bulletThing.range = range;
        bulletThing.team = owner.team;
        bulletThing.owner = owner.gameObject;
        bullet.transform.Rotate(0, variance, 0);
        // Keeps the new bullet from hitting the shooter immediately.
        Physics.IgnoreCollision(bullet.collider, owner.collider);
        if (maxAmmo != -1)
            ammoCount--;
        cooldown = rate;
    }

    public virtual void OnFire()
    {
        if (!isSpecial)
            PewPew();
    }

    public virtual void OnSpecial()
    {
        if (isSpecial)
            PewPew();
    }

    public virtual void OnReload()
    {
        if (maxAmmo == -1)
            return;
        // Emptying the clip blocks PewPew until Update refills it.
        ammoCount = 0;
        cooldown_reload = reloadTime;
        reloading = true;
    }
}
