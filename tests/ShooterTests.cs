/*
 * Tests components on plain scenes: a player shooting at a destroyable target, weapons with fire
 * rate, magazine, reload and unlimited ammunition, an inventory with a selection wheel worked by
 * player 1 buttons, and a platform walker beside a Mecanim-driven character. Each test sets input
 * axes and buttons, then advances time with Engine.Frame, Run or RunSeconds before reading state.
 * Spawned objects are counted by clone name, so a count covers every live object with that name.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShooterTests : Scene
{
    /// <summary>
    /// Each call makes a fresh prefab: a Bullet with a trigger collider, scaled to 0.2.
    /// </summary>
    static GameObject BulletPrefab()
    {
        var bullet = Engine.Prefab("bullet");
        bullet.AddComponent<Bullet>();
        bullet.AddComponent<Collider>().isTrigger = true;
        bullet.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        return bullet;
    }

    /// <summary>
    /// Matches names exactly, so spawned copies must be given as name(Clone).
    /// </summary>
    static int Count(string name) { return Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == name); }

    [Fact]
    public void PlayerMovesAndFiresOnReleaseAndBulletsExplodeADestroyable()
    {
        GameObject player = null, target = null, trail = null;
        Engine.Scene(() =>
        {
            player = Make("player", null, typeof(CharacterController));
            Add<Player>(player, p => { p.bulletPrefab = BulletPrefab(); p.speed = 2; });
            target = Make("target", null, typeof(Collider));
            target.collider.isTrigger = true;
            target.transform.position = new Vector3(5, 0, 0);
            Add<Destroyable>(target, d => d.explosionType = Engine.Prefab("explosion"));
            trail = Make("trail", target.transform, typeof(TrailRenderer));
        });
        Input.SetAxis("Horizontal", 1);
        Engine.RunSeconds(0.5f);
        Input.SetAxis("Horizontal", 0);
        // At speed 2, half a second moves the player 1 unit along +x and turns it to face a yaw of
        // 90.
        Assert.Equal(1f, player.transform.position.x, 2);
        Assert.Equal(90f, player.transform.eulerAngles.y, 2);

        // Shots leave on release: holding Fire1 spawns nothing, and letting go spawns one bullet.
        Input.SetButton("Fire1", true); Engine.Frame();
        Assert.Equal(0, Count("bullet(Clone)"));
        Input.SetButton("Fire1", false); Engine.Frame();
        Assert.Equal(1, Count("bullet(Clone)"));
        var bullet = GameObject.Find("bullet(Clone)");
        // A 60-damage hit leaves the target at 40, so it starts with 100 hit points.
        bullet.GetComponent<Bullet>().damage = 60;
        Engine.RunSeconds(0.3f);
        Assert.Equal(40, target.GetComponent<Destroyable>().hitPoints);
        Assert.Contains("HP is now 40", Debug.log);

        Tap("Fire1");
        // The first bullet may still exist, so the new one is picked by its position near the
        // player, x below 3.
        GameObject.FindGameObjectsWithTag("Untagged").First(g => g.name == "bullet(Clone)" && g.transform.position.x < 3).GetComponent<Bullet>().damage = 60;
        Engine.RunSeconds(0.3f);
        // A second 60 hit takes the remaining 40 below zero. The target is destroyed, one
        // explosion spawns, and the trail is unparented with autodestruct set.
        Assert.True(target == null);
        Assert.Equal(1, Count("explosion(Clone)"));
        Assert.Null(trail.transform.parent);
        Assert.True(trail.GetComponent<TrailRenderer>().autodestruct);
    }

    [Fact]
    public void WeaponKeepsItsRateAmmunitionAndReloadAndMinusOneIsUnlimited()
    {
        Weapon gun = null, blaster = null;
        Engine.Scene(() =>
        {
            var owner = Make("owner", null, typeof(Dude), typeof(Collider));
            owner.GetComponent<Dude>().team = 2;
            gun = Add<Weapon>(Make("gun"), w => { w.bulletPrefab = BulletPrefab(); w.maxAmmo = 2; w.rate = 0.1f; w.reloadTime = 1f; w.owner = owner.GetComponent<Dude>(); w.range = 3; });
            blaster = Add<Weapon>(Make("blaster"), w => { w.bulletPrefab = BulletPrefab(); w.maxAmmo = -1; w.rate = 0.1f; w.owner = owner.GetComponent<Dude>(); });
        });
        Engine.Frame();
        // Two shots in the same frame give one bullet because 0.1 s has not passed. The bullet
        // takes team 2 from its owner and carries damage 100.
        gun.SendMessage("OnFire");
        gun.SendMessage("OnFire");
        Assert.Equal(1, Count("bullet(Clone)"));
        var first = GameObject.Find("bullet(Clone)").GetComponent<Bullet>();
        Assert.Equal(2, first.team);
        Assert.Equal(100, first.damage);
        // Each 0.12 s wait is longer than the 0.1 s rate, so only ammunition limits these shots.
        Engine.RunSeconds(0.12f);
        gun.SendMessage("OnFire");
        Engine.RunSeconds(0.12f);
        gun.SendMessage("OnFire");
        // the magazine of 2 is spent: the third shot waits for the reload, and the first bullet is gone
        Assert.Equal(1, Count("bullet(Clone)"));
        // After the 1 s reload no bullet is left, and the next OnFire spawns again.
        Engine.RunSeconds(1.1f);
        Assert.Equal(0, Count("bullet(Clone)"));
        gun.SendMessage("OnFire");
        Assert.Equal(1, Count("bullet(Clone)"));

        // maxAmmo -1 never runs out, so all 20 spaced shots spawn. The blaster sets no range, so
        // each of its bullets carries range 9999.
        for (int i = 0; i < 20; i++) { blaster.SendMessage("OnFire"); Engine.RunSeconds(0.12f); }
        Assert.Equal(20, Object.FindObjectsOfType(typeof(Bullet)).Count(b => ((Bullet)b).range == 9999));
    }

    [Fact]
    public void InventoryWheelGrabsUsesFiresDropsAndUnequips()
    {
        GameObject dude = null, gun = null, slotIcon = null;
        var icon = new Texture2D(2, 2) { name = "gun" };
        Resources.Register("Icons/gun", icon);
        Engine.Scene(() =>
        {
            var cam = Make("cam", null, typeof(Camera));
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 0, -10);
            var gui = Make("gui", null, typeof(GUI_Inventory));
            var inv = Make("inventory", gui.transform);
            for (int i = 1; i <= 4; i++) { var slot = Make("slot_" + i, inv.transform); var item = Make("item", slot.transform, typeof(GUITexture)); if (i == 1) slotIcon = item; }
            dude = Make("dude", null, typeof(Dude), typeof(Collider), typeof(Inventory), typeof(InventoryController));
            dude.GetComponent<InventoryController>().humanPlayer = 1;
            gun = Make("gun", null, typeof(Item), typeof(MeshRenderer));
            gun.GetComponent<Item>().itemType = "gun";
            gun.GetComponent<Item>().icon = icon;
            Add<Weapon>(gun, w => w.bulletPrefab = BulletPrefab());
            gun.transform.position = new Vector3(1, 0, 0);
        });
        // four frames to a physics step, so most presses and releases fall between steps
        Engine.frameTime = 0.005f;
        Engine.Frame();
        // Fire3_1 picks up the gun one unit away: it fills slot 0, its renderer is hidden, and the
        // slot_1 icon shows its texture.
        Tap("Fire3_1");
        var stash = dude.GetComponent<Inventory>();
        Assert.Same(gun.GetComponent<Item>(), stash.slots[0]);
        Assert.False(gun.renderer.enabled);
        Assert.Same(icon, slotIcon.guiTexture.texture);

        GUI.drawn.Clear();
        // Holding Fire1_1 draws the wheel as one Box per slot plus the gun's texture. Pushing
        // Vertical up and then releasing equips the gun and makes the dude its Weapon owner.
        Input.SetButton("Fire1_1", true);
        Engine.Frame();
        Assert.Equal(4, GUI.drawn.Count(d => d.StartsWith("Box:")));
        Assert.Contains("Texture:gun", GUI.drawn);
        Input.SetAxis("Vertical_1", 1);
        Engine.Run(2);
        Input.SetAxis("Vertical_1", 0);
        Input.SetButton("Fire1_1", false);
        Engine.Frame();
        var held = dude.GetComponent<Dude>().equippedItem;
        Assert.Same(gun.GetComponent<Item>(), held);
        Assert.Same(dude.GetComponent<Dude>(), gun.GetComponent<Weapon>().owner);

        // With the gun equipped, Fire2_1 fires it once.
        Tap("Fire2_1");
        Assert.Equal(1, Count("bullet(Clone)"));

        // Tapping Fire1_1 again unequips the gun and leaves it hidden.
        Tap("Fire1_1");
        Assert.Null(dude.GetComponent<Dude>().equippedItem);
        Assert.False(gun.renderer.enabled);

        gun.GetComponent<Item>().SendMessage("OnUse", dude.GetComponent<Dude>());
        dude.transform.position = new Vector3(3, 2, 0);
        // Fire3_1 now drops the item at the dude's x with y set to 0. This clears the slot and its
        // icon and shows the gun again, unparented.
        Tap("Fire3_1");
        Assert.Null(stash.slots[0]);
        Assert.Null(slotIcon.guiTexture.texture);
        Assert.Equal(new Vector3(3, 0, 0), gun.transform.position);
        Assert.Null(gun.transform.parent);
        Assert.True(gun.renderer.enabled);
    }

    [Fact]
    public void PlatformWalkerWalksAndJumpsAndMecanimDrivesItsAnimator()
    {
        GameObject walker = null, mecanim = null;
        Engine.Scene(() =>
        {
            walker = Make("walker", null, typeof(PlatformWalker));
            mecanim = Make("mecanim", null, typeof(CharacterController));
            mecanim.AddComponent<Animator>().layerCount = 2;
            mecanim.AddComponent<MecanimController>();
        });
        // Adding only PlatformWalker still leaves the object with a CharacterController.
        Assert.NotNull(walker.GetComponent<CharacterController>());
        Engine.Run(2);
        Input.SetAxis("Horizontal", 1);
        Engine.RunSeconds(0.5f);
        // Half a second at full Horizontal puts the walker about 3 units along x, checked only to
        // the nearest whole unit.
        Assert.Equal(3f, walker.transform.position.x, 0);
        // Holding Jump for 0.2 s lifts the walker above 0.5, and one more second brings it back to
        // y 0.
        Input.SetButton("Jump", true);
        Engine.RunSeconds(0.2f);
        Input.SetButton("Jump", false);
        Assert.True(walker.transform.position.y > 0.5f);
        Engine.RunSeconds(1f);
        Assert.Equal(0f, walker.transform.position.y);

        var animator = mecanim.GetComponent<Animator>();
        // Layer 1 starts at weight 1. A second of full Vertical_0 and Horizontal_0 gives Speed 2,
        // a yaw of 90, a Direction above 0.9 and some distance moved.
        Assert.Equal(1f, animator.GetLayerWeight(1));
        Input.SetAxis("Vertical_0", 1);
        Input.SetAxis("Horizontal_0", 1);
        Engine.RunSeconds(1f);
        Assert.Equal(2f, animator.GetFloat("Speed"));
        Assert.Equal(90f, mecanim.transform.eulerAngles.y, 0);
        Assert.True(animator.GetFloat("Direction") > 0.9f);
        Assert.True(mecanim.transform.position.magnitude > 0.5f);
    }
}
