/*
 * Exercises melee combat and enemy AI in the shared dungeon from DungeonScene. Each test builds
 * the dungeon with one or two active players and may place enemies through the extra callback. It
 * runs a few frames so the Director can hand out player dudes, then drives input or sends
 * messages. It then checks health, positions, status flags and the Bloodlust meter. Orc builds a
 * team-1 fighter with a CounterAbility, and Health reads a Damageable's current health.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests : DungeonScene
{
    /// <summary>
    /// The default yaw of 180 turns the orc toward negative z, so it faces a player standing just
    /// below it at z = 0.
    /// </summary>
    GameObject Orc(Vector3 at, float yaw = 180f)
    {
        var orc = Enemy("orc", Make("orc"));
        orc.AddComponent<CounterAbility>();
        orc.transform.position = at;
        orc.transform.eulerAngles = new Vector3(0, yaw, 0);
        return orc;
    }

    int Health(GameObject go) { return go.GetComponent<Damageable>().GetHealth(); }

    [Fact]
    public void PlayerMovesAttacksAfterTheWindUpPushesAndFillsTheWrathMeter()
    {
        GameObject orc = null;
        // The orc stands at x 2, z 1.2, straight ahead of the spot player 1 is put back on before
        // swinging.
        BuildDungeon(new[] { true, false, false, false }, extra: () => orc = Orc(new Vector3(2, 0, 1.2f)));
        Engine.Run(2);
        var p = PlayerDude(1);
        Input.SetAxis("Horizontal_1", 1);
        // Player 1 starts at local x 2 (2 × index 1); five frames at full axis must carry it to
        // 2.5.
        Engine.Run(5);
        Input.SetAxis("Horizontal_1", 0);
        Assert.Equal(2.5f, p.transform.position.x, 3);
        // Resetting position and facing after the walk makes the swing point straight at the orc,
        // whatever the walk did.
        p.transform.position = new Vector3(2, 0, 0);
        p.Look(Vector3.forward);

        Tap("Attack_1");
        Assert.True(p.GetComponent<SwordzDude>().status.attacking);
        // Right after the tap the orc is still at 10: the damage waits for the wind-up, and 0.3 s
        // later it has taken 5 and been knocked past z 1.5.
        Assert.Equal(10, Health(orc));
        Engine.RunSeconds(0.3f);
        Assert.Equal(5, Health(orc));
        Assert.True(orc.transform.position.z > 1.5f);
        // One landed hit puts 15 into the first value of the Bloodlust meter.
        Assert.Equal(15f, GameObject.Find("Bloodlust").GetComponent<CompoundMeter>().currentValues[0]);
        // the combo ability trimmed the three swings to two: the third swing is the first again
        Assert.Equal(2, p.GetComponent<SwordzDude>().mainWeapon.swingPrefabs.Length);
    }

    [Fact]
    public void BlockedHitIsLoweredAndCounteredWithAStun()
    {
        GameObject orc = null;
        BuildDungeon(new[] { true, false, false, false }, extra: () => orc = Orc(new Vector3(2, 0, 1.2f)));
        Engine.Run(2);
        var p = PlayerDude(1).GetComponent<SwordzDude>();
        // With the orc blocking, the swing deals nothing; instead the player is disabled and
        // knocked back below z 0, then freed within 1.25 s.
        orc.SendMessage("OnBlock");
        Tap("Attack_1");
        Engine.RunSeconds(0.25f);
        Assert.Equal(10, Health(orc));
        Assert.True(p.isDisabled);
        Assert.True(p.transform.position.z < 0f);
        Engine.RunSeconds(1f);
        Assert.False(p.isDisabled);

        orc.SendMessage("OnBlockEnd");
        Engine.RunSeconds(1f);
        // The counter pushed the player away, so it is moved back in reach before the unblocked
        // swing, which then costs the orc 5.
        p.transform.position = new Vector3(2, 0, 0);
        Tap("Attack_1");
        Engine.RunSeconds(0.25f);
        Assert.Equal(5, Health(orc));

        // a disarmed player still blocks, with no counter window (an error fails the test)
        p.SendMessage("OnDisarm", p.transform.position);
        Input.SetButton("Block_1", true);
        // A single frame with the button held is enough for status.blocking to turn on.
        Engine.Frame();
        Assert.True(p.status.blocking);
        Input.SetButton("Block_1", false);
    }

    [Fact]
    public void OwnTeamHitsAndDodgedHitsDoNothing()
    {
        GameObject orc = null;
        BuildDungeon(new[] { true, false, false, false }, extra: () => orc = Orc(new Vector3(2, 0, 1.2f)));
        Engine.Run(2);
        // The last DamageEvent argument is the attacking team; team 0 is the player's own, so the
        // hit leaves health at 10.
        PlayerDude(1).SendMessage("OnShot", new DamageEvent(orc, 5, 1f, 0, 0));
        Assert.Equal(10, Health(PlayerDude(1).gameObject));
        Tap("Dodge_1");
        // A team-1 hit during the dodge is ignored, while the same hit one second later, after the
        // dodge, takes 5.
        PlayerDude(1).SendMessage("OnShot", new DamageEvent(orc, 5, 1f, 0, 1));
        Assert.Equal(10, Health(PlayerDude(1).gameObject));
        Engine.RunSeconds(1f);
        PlayerDude(1).SendMessage("OnShot", new DamageEvent(orc, 5, 1f, 0, 1));
        Assert.Equal(5, Health(PlayerDude(1).gameObject));
    }

    [Fact]
    public void SprintSpeedsUpUntilReleased()
    {
        BuildDungeon(new[] { true, false, false, false });
        Engine.Run(2);
        var p = PlayerDude(1);
        var anim = p.GetComponent<SwordzDude>().animated.animation;
        Input.SetButton("Sprint_1", true);
        Engine.Frame();
        // Holding Sprint_1 scales move speed from 5 to 7.5 and the walk animation to 1.5 in one
        // frame; releasing restores 5.
        Assert.Equal(7.5f, p.moveSpeed);
        Assert.Equal(1.5f, anim["bjorn_walk"].speed);
        Assert.True(p.GetComponent<SwordzDude>().status.running);
        Input.SetButton("Sprint_1", false);
        Engine.Frame();
        Assert.Equal(5f, p.moveSpeed);
        Assert.False(p.GetComponent<SwordzDude>().status.running);
    }

    [Fact]
    public void AKillAtFullWrathHealsThePlayersAndResetsTheMeter()
    {
        GameObject orc = null;
        BuildDungeon(new[] { true, false, false, false }, extra: () => orc = Orc(new Vector3(2, 0, 1.2f)));
        Engine.Run(2);
        // Player 1 is brought to 5 so the wrath heal shows as a return to 10.
        PlayerDude(1).GetComponent<Damageable>().AddHealth(-5);
        Kill(orc, PlayerDude(1).gameObject);
        Engine.Run(2);
        Assert.Equal(10, Health(PlayerDude(1).gameObject));
        // After the kill the meter is back at 0, keeps its maximum of 100, and the effect
        // registered as Effects/effect_wrath has been cloned.
        Assert.Equal(0f, GameObject.Find("Bloodlust").GetComponent<CompoundMeter>().currentValues[0]);
        Assert.NotNull(GameObject.Find("wrath(Clone)"));
        Assert.Equal(100f, GameObject.Find("Bloodlust").GetComponent<CompoundMeter>().maxValue);
    }

    [Fact]
    public void WolfHuntsAndStrikesTheNearestPlayerAndWandererRoams()
    {
        GameObject wolf = null, wanderer = null;
        // Players 1 and 2 are active; the wolf at x 2, z 6 is nearer player 1 (x 2) than player 2
        // (x 4), so player 1 must become its prey.
        BuildDungeon(new[] { true, true, false, false }, extra: () =>
        {
            wolf = Enemy("wolf", Make("wolf"));
            // The bjorn child under graphics carries the Animation whose playing clip is read
            // after two frames.
            Make("bjorn", wolf.transform.Find("graphics"), typeof(Animation));
            wolf.AddComponent<Wolfpack>();
            wolf.transform.position = new Vector3(2, 0, 6);
            var avoider = Make("avoider", wolf.transform, typeof(Collider), typeof(WolfpackAvoider));
            avoider.collider.isTrigger = true;
            wanderer = Make("wanderer", null, typeof(Dude), typeof(Wander));
            // The wanderer starts far from everyone, so any change of position comes from Wander
            // itself.
            wanderer.transform.position = new Vector3(-20, 0, -20);
        });
        Engine.Run(2);
        Assert.Equal("bjorn_walk", wolf.transform.Find("graphics/bjorn").animation.playing);
        // Runs up to 150 frames and stops on the first frame player 1 loses health.
        for (int i = 0; i < 150 && Health(PlayerDude(1).gameObject) == 10; i++) Engine.Frame();
        Assert.Same(PlayerDude(1), wolf.GetComponent<Wolfpack>().prey);
        Assert.True(Vector3.Distance(wolf.transform.position, PlayerDude(1).transform.position) <= 1.5f);
        Assert.Equal(5, Health(PlayerDude(1).gameObject));
        Assert.Equal(10, Health(PlayerDude(2).gameObject));
        Assert.NotEqual(new Vector3(-20, 0, -20), wanderer.transform.position);
    }

    [Fact]
    public void AvoiderNoticesAnotherMobInside()
    {
        WolfpackAvoider avoider = null;
        GameObject other = null;
        BuildDungeon(new[] { true, false, false, false }, extra: () =>
        {
            var wolf = Make("wolf");
            wolf.tag = "EnemyMob";
            // The wolf is a bare EnemyMob with a collider; its avoider child has a 4-unit trigger
            // box.
            wolf.AddComponent<Collider>();
            avoider = Make("avoider", wolf.transform, typeof(WolfpackAvoider)).GetComponent<WolfpackAvoider>();
            avoider.gameObject.AddComponent<Collider>().isTrigger = true;
            avoider.collider.size = new Vector3(4, 4, 4);
            other = Enemy("other", Make("other"));
            other.transform.position = new Vector3(30, 0, 0);
        });
        Engine.Run(2);
        Assert.Null(avoider.avoidEnemy);
        // Moving the other enemy from x 30 to x 1 puts it inside the box, and moving it out clears
        // avoidEnemy again a frame later.
        other.transform.position = new Vector3(1, 0, 0);
        Engine.Run(1);
        Assert.Same(other, avoider.avoidEnemy);
        other.transform.position = new Vector3(30, 0, 0);
        Engine.Run(1);
        Assert.Null(avoider.avoidEnemy);
    }
}
