/*
 * Drives the Director through a whole run. It covers player and GUI setup, enemy spawning and
 * scaling, opening gates, reviving dead players as ghosts, game over, floor completion with a
 * reload, pausing and quitting, and single-player mode. Each test builds the shared dungeon,
 * sometimes with a spawner, gate or exit trigger added in the extra callback. It hooks
 * Application.onLoadLevel to record level loads or to rebuild the scene on one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DirectorTests : DungeonScene
{
    [Fact]
    public void RunSetsUpPlayersSpawnsEnemiesAndOpensGatesWhenAllAreDead()
    {
        Gate gate = null;
        BuildDungeon(new[] { true, true, false, false }, extra: () =>
        {
            // A spawner set to 4 with two players active gives two plain thugs after one second,
            // without an EnemyScaler at level 1.
            Add<SwarmSpawnerDynamic>(Make("Spawner"), s => s.spawnCount = 4);
            gate = Add<Gate>(Make("Gate", null, typeof(Animation), typeof(AudioSource)));
        });
        Engine.Run(2);
        Assert.NotNull(PlayerDude(1));
        Assert.NotNull(PlayerDude(2));
        Assert.Null(GameObject.Find("Dude_P3"));
        // The status line of an active player names it by index; a missing player's status is
        // hidden and its respawn line invites it to join.
        Assert.Equal("Slayer 2", Text("status_P2").text);
        Assert.False(Text("status_P3").gameObject.active);
        Assert.Equal("Press start to join", Text("respawn_P3").text);
        Assert.Equal("Gold: 0", Text("lives").text);
        // Level 1 plays the first name in the jukebox list.
        Assert.Equal("level1", director.audio.clip.name);
        Assert.True(director.audio.isPlaying);

        Engine.RunSeconds(1f);
        var enemies = Enemies();
        Assert.Equal(2, enemies.Length);
        Assert.All(enemies, e => Assert.Equal("thug(Clone)", e.name));
        Assert.Null(enemies[0].GetComponent<EnemyScaler>());

        // After the first kill the gate stays shut; it opens, with sound, only when the second
        // enemy dies.
        Kill(enemies[0], PlayerDude(1).gameObject);
        Engine.RunSeconds(1f);
        Assert.Null(gate.animation.playing);
        Kill(enemies[1], PlayerDude(1).gameObject);
        Engine.RunSeconds(1f);
        Assert.Equal("gate_open", gate.animation.playing);
        Assert.True(gate.audio.isPlaying);
        Assert.Equal(2, director.totalKills);
    }

    [Fact]
    public void DeepLevelsSpawnScaledElitesFromTheFallbackSpawnData()
    {
        BuildDungeon(new[] { true, false, false, false }, level: 5, extra: () => Add<SwarmSpawnerDynamic>(Make("Spawner"), s => s.spawnCount = 6));
        Engine.RunSeconds(1f);
        // At this depth the static limit rises from the 2 set in the DungeonScene constructor to
        // 3.
        Assert.Equal(3, SwordzPlayer.simultaneousAttackers);
        // level 5 plays as level 2 with elites; 6 enemies less 3 missing players, plus level 2 - 3
        var enemies = Enemies();
        Assert.Equal(2, enemies.Length);
        // strength 5 - 3 = 2 and counter (2 - 1) * 2 = 2 and 3: past the thugs, short of the fatties
        Assert.All(enemies, e => Assert.Equal("captain(Clone)", e.name));
        var elite = enemies[0];
        // Elites get 20 maximum health and the torso takes the material registered under
        // Enemies/Materials/swordzdude_thug_elite.
        Assert.Equal(20, elite.GetComponent<Damageable>().maxHealth);
        Assert.Equal("elite", elite.transform.Find("graphics/torso").renderer.sharedMaterial.name);
        Assert.Null(elite.GetComponent<EnemyScaler>());
    }

    [Fact]
    public void DeadPlayerComesBackAsAGhostAndIsRevivedThenGameOverSavesGold()
    {
        BuildDungeon(new[] { true, true, false, false });
        Engine.Run(2);
        // These 5 tokens are what the game-over path later stores as totalGold.
        director.AddTokens(5);
        // With no attacker, Kill sends team 9.
        Kill(PlayerDude(2).gameObject, null);
        Engine.Run(1);
        // activePlayers is zero-based, so index 1 is player 2.
        Assert.False(director.activePlayers[1]);
        Assert.Equal("Press start to join", Text("respawn_P2").text);

        Tap("Start_2");
        var ghost = GameObject.Find("Ghost_P2");
        Assert.NotNull(ghost);
        // Joining again as a ghost takes a life, leaving 3, and the camera follows the ghost in
        // player 2's slot.
        Assert.Equal(3, director.lives);
        Assert.Same(ghost.transform, follow.targets[1]);
        Engine.RunSeconds(1f);
        // One second into the countdown it shows 4; by 5.5 s the player is back at full health of
        // 10 and the ghost is hidden.
        Assert.Equal("REVIVE IN:\n4", Text("respawn_P2").text);
        Engine.RunSeconds(4.5f);
        Assert.True(director.activePlayers[1]);
        Assert.NotNull(PlayerDude(2));
        Assert.Equal(10, PlayerDude(2).GetComponent<Damageable>().GetHealth());
        Assert.False(ghost.active);

        // With no lives left, the next two deaths end the game instead of allowing revives.
        director.lives = 0;
        var loaded = new List<string>();
        Application.onLoadLevel = loaded.Add;
        Application.levels = new[] { "0_menu" };
        Kill(PlayerDude(1).gameObject, null);
        Kill(PlayerDude(2).gameObject, null);
        Engine.Run(1);
        Assert.True(director.gameOver);
        Assert.True(GameObject.Find("GameoverText").active);
        Assert.Equal(5, PlayerPrefs.GetInt("totalGold"));
        // A little over 3 s after game over the menu level is loaded and the Director singleton is
        // gone.
        Engine.RunSeconds(3.1f);
        Assert.Equal(new[] { "0_menu" }, loaded);
        Assert.True(Director.GetSingleton() == null);
    }

    [Fact]
    public void LevelCompleteReloadsOneFloorDeeperWithTheSavedWeapons()
    {
        var axe = Weapon("axe", Engine.Prefab("axe"));
        // Registering the axe under MeleeWeapons/axe lets the reloaded level rebuild it by name.
        Resources.Register("MeleeWeapons/axe", axe);
        // Players 1 and 4 are active; the exit trigger at (2, 0, 5) sends OnLevelComplete to the
        // Director when a Player-tagged object enters.
        BuildDungeon(new[] { true, false, false, true }, extra: () =>
            Add<TriggerArea>(Make("Exit", null, typeof(Collider)), t => { t.triggerOnTag = "Player"; t.sendToDirector = true; t.message = "OnLevelComplete"; t.collider.isTrigger = true; t.transform.position = new Vector3(2, 0, 5); }));
        Application.loadedLevelName = "5_midgard";
        var loaded = new List<string>();
        // The reload rebuilds the scene with null players, so no second GameSettings is made and
        // the old settings and Director must carry the level and weapons over.
        Application.onLoadLevel = level => { loaded.Add(level); BuildDungeon(null); };
        Engine.Run(2);
        PlayerDude(4).GetComponent<SwordzDude>().EquipWeaponPrefab(axe);
        PlayerDude(1).transform.position = new Vector3(2, 0, 5);
        Engine.Run(2);
        Assert.Equal("Floor complete!", GameObject.Find("LevelCompleteText").guiText.text);
        Assert.False(PlayerDude(1).GetComponent<DudeController>().enabled);
        // On completion player 1 loses its controller and plays the ground-stab animation.
        Assert.Equal("attack_stab_ground", PlayerDude(1).GetComponent<SwordzDude>().animated.animation.playing);

        Engine.RunSeconds(5.1f);
        Assert.Equal(new[] { "5_midgard" }, loaded);
        var kept = Director.GetSingleton();
        // Floor 1 done means the reloaded run is at level 2, in both Director and settings, and
        // plays the level2 music.
        Assert.Equal(2, kept.dungeonLevel);
        Assert.Equal(2, GameSettings.GetSingleton().dungeonLevel);
        Assert.Single(Object.FindObjectsOfType(typeof(Director)));
        Assert.Equal("level2", kept.audio.clip.name);
        Assert.Equal("sword(Clone)", kept.playerDudes[0].GetComponent<SwordzDude>().mainWeapon.name);
        Assert.Equal("axe(Clone)", kept.playerDudes[3].GetComponent<SwordzDude>().mainWeapon.name);
    }

    [Fact]
    public void EscapePausesAndUnpausesAndF12Quits()
    {
        BuildDungeon(new[] { true, false, false, false });
        var loaded = new List<string>();
        Application.onLoadLevel = loaded.Add;
        Engine.Run(2);
        // Each press-frame-release of Escape toggles pause: time stops, the paused text shows and
        // the music pauses, then all of it reverts.
        Input.SetKey(KeyCode.Escape, true); Engine.Frame(); Input.SetKey(KeyCode.Escape, false);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(GameObject.Find("PausedText").active);
        Assert.True(director.audio.paused);
        Input.SetKey(KeyCode.Escape, true); Engine.Frame(); Input.SetKey(KeyCode.Escape, false);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(GameObject.Find("PausedText"));

        // Pausing again and pressing F12 quits: time scale goes back to 1, level 0 is loaded and
        // the Director is gone.
        Input.SetKey(KeyCode.Escape, true); Engine.Frame(); Input.SetKey(KeyCode.Escape, false);
        Input.SetKey(KeyCode.F12, true); Engine.Frame();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(new[] { "0" }, loaded);
        Assert.True(Director.GetSingleton() == null);
    }

    [Fact]
    public void SinglePlayerIsOnTheMouseWithFiftyHealthAndACultureName()
    {
        BuildDungeon(new[] { true, false, false, false }, singlePlayer: true);
        Engine.Run(2);
        var p = PlayerDude(1);
        // In single-player mode player 1's controllers switch from index 1 to index 0, the input
        // set that includes the mouse.
        Assert.Equal(0, p.GetComponent<SwordzPlayer>().humanPlayer);
        Assert.Equal(0, p.GetComponent<DudeController>().humanPlayer);
        Assert.Equal(50, p.GetComponent<Damageable>().GetHealth());
        // The status line shows a male name from the base culture file, not the Slayer label.
        Assert.Contains(Text("status_P1").text, Culture.fromFile("cultures_base.json").male);
        Assert.False(Text("respawn_P2").gameObject.active);
        Assert.Equal(new Vector3(0, 8, -5.6f), follow.offset);

        Input.SetMouseButton(0, true);
        Engine.Frame();
        Assert.True(p.GetComponent<SwordzDude>().status.attacking);
        // Five frames on the index-0 axis at -1 move the player from x 2 to 1.5.
        Input.SetAxis("Horizontal_0", -1);
        Engine.Run(5);
        Assert.Equal(1.5f, p.transform.position.x, 2);
    }
}
