/*
 * Two dungeon scenarios check pickups. The first builds a weapon-pickup container and lets a
 * random spawner fill it with its single axe. Player 1 then grabs it, and the test checks that the
 * axe and the sword swap places. The second test places a coin dropper, a healing powerup, a death
 * zone, a destructible crate and an item pickup at separate positions. It then walks the player
 * from one to the next, so each check depends on the state the previous step left behind.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PickupTests : DungeonScene
{
    /// <summary>
    /// Builds the container the spawner fills: a weapon_pickup prefab with a MeleeWeaponPickup, a
    /// TextMesh child named label that is expected to show the weapon name, and an empty graphics
    /// child that receives the spawned model.
    /// </summary>
    GameObject Container()
    {
        var pickup = Engine.Prefab("weapon_pickup");
        pickup.AddComponent<MeleeWeaponPickup>();
        Make("label", pickup.transform, typeof(TextMesh));
        Make("graphics", pickup.transform);
        return pickup;
    }

    [Fact]
    public void WeaponPickupDisarmsThenEquipsAndRandomSpawnerFillsItsContainer()
    {
        var axe = Weapon("axe", Engine.Prefab("axe"));
        BuildDungeon(new[] { true, false, false, false }, extra: () =>
        {
            var spawner = Make("spawner");
            spawner.transform.position = new Vector3(2, 0, 1);
            // With one prefab at weight 1 the random choice can only be the axe, so the label and
            // model checks below can name it.
            Add<RandomSpawner>(spawner, r => { r.possiblePrefabs = new[] { axe }; r.weights = new[] { 1f }; r.weaponContainer = Container(); });
        });
        Engine.Run(2);
        var pickup = GameObject.Find("weapon_pickup(Clone)");
        // The spawner object is gone once it has filled the container.
        Assert.Null(GameObject.Find("spawner"));
        Assert.Equal("Axe", pickup.GetComponentInChildren(typeof(TextMesh)).GetComponent<TextMesh>().text);
        Assert.Equal("axe(Clone)", pickup.transform.Find("graphics").Cast<Transform>().First().name);

        var swordz = PlayerDude(1).GetComponent<SwordzDude>();
        var sword = swordz.mainWeapon;
        // Grabbing makes the axe mainWeapon two levels below the dude's transform, while the sword
        // held before is unparented and left at the pickup's spot (2, 0, 1).
        Tap("Grab_1");
        Assert.Equal("axe(Clone)", swordz.mainWeapon.name);
        Assert.Same(swordz.transform, swordz.mainWeapon.transform.parent.parent);
        Assert.Null(sword.transform.parent);
        Assert.Equal(new Vector3(2, 0, 1), sword.transform.position);
        // The held pickup reference is compared with == because the object itself is destroyed by
        // the grab.
        Assert.True(pickup == null);
    }

    [Fact]
    public void TokensPowerupsCoinsItemsAndDeathZonesReachThePlayer()
    {
        var token = Engine.Prefab("BloodCoin");
        token.AddComponent<Collider>().isTrigger = true;
        token.AddComponent<TokenPickup>();
        // Registering the prefab under BloodCoin lets it be loaded by that name, and its trigger
        // collider lets the player collect the spawned coins.
        Resources.Register("BloodCoin", token);
        GameObject powerup = null, zone = null, crate = null, itemPickup = null;
        BuildDungeon(new[] { true, false, false, false }, extra: () =>
        {
            Add<CoinDropper>(Make("dropper"), c => { c.minCoins = 3; c.maxCoins = 4; c.transform.position = new Vector3(10, 0, 0); });
            powerup = Make("meat", null, typeof(Collider), typeof(Powerup));
            powerup.transform.position = new Vector3(20, 0, 0);
            powerup.collider.isTrigger = true;
            zone = Make("pit", null, typeof(Collider), typeof(DeathZone));
            zone.transform.position = new Vector3(30, 0, 0);
            zone.collider.isTrigger = true;
            crate = Make("crate", null, typeof(Collider));
            crate.transform.position = new Vector3(40, 0, 0);
            Add<Destructible>(crate, d => d.explosionPrefab = Engine.Prefab("splinters"));
            Make("lid", crate.transform).transform.localPosition = new Vector3(0, 1, 0);
            itemPickup = Make("scroll", null, typeof(ItemPickup));
            Make("label", itemPickup.transform, typeof(TextMesh));
            itemPickup.GetComponent<ItemPickup>().itemPrefab = Engine.Prefab("scroll_of_fire");
            itemPickup.transform.position = new Vector3(2, 0, 1);
        });
        Engine.Run(2);
        // With minCoins 3 and maxCoins 4 the dropper is expected to leave exactly 3 coins.
        var coins = GameObject.FindGameObjectsWithTag("Untagged").Where(g => g.name == "BloodCoin(Clone)").ToList();
        Assert.Equal(3, coins.Count);
        var p = PlayerDude(1);

        // The player starts on the scroll's spot (2, 0, 1), so Grab_1 picks it up.
        Tap("Grab_1");
        Assert.Contains("Picking up a scroll_of_fire", Debug.log);

        Engine.RunSeconds(0.4f);
        // Standing on the dropper's spot at x 10 collects all three coins, raising director.tokens
        // to 3 and the lives text to Gold: 3.
        p.transform.position = new Vector3(10, 0, 0);
        Engine.RunSeconds(0.5f);
        Assert.Equal(3, director.tokens);
        Assert.Equal("Gold: 3", Text("lives").text);
        Assert.DoesNotContain(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == "BloodCoin(Clone)");

        // Losing 5 health and then touching the powerup at x 20 restores health to 10 and consumes
        // the powerup.
        p.GetComponent<Damageable>().AddHealth(-5);
        p.transform.position = new Vector3(20, 0, 0);
        Engine.Run(2);
        Assert.Equal(10, p.GetComponent<Damageable>().GetHealth());
        Assert.True(powerup == null);

        p.transform.position = new Vector3(30, 0, 0);
        Engine.Run(1);
        Assert.True(p == null);

        // The death zone that removed the player also destroys a crate moved into it, and the
        // Destructible leaves exactly one splinters clone.
        crate.transform.position = new Vector3(30, 0, 0);
        Engine.Run(2);
        Assert.True(crate == null);
        Assert.Single(Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>(), t => t.name == "splinters(Clone)");
    }
}
