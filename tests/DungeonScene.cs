/*
 * Base for the dungeon scene tests. The constructor registers the shared music, effects, weapons
 * and enemy prefabs in Resources before each test. BuildDungeon creates the named objects the
 * Director and GUI look up, with four player dudes and ghosts under PlayerStart. Fighter, Enemy,
 * Player and Weapon build the pieces, and Kill and PlayerDude let tests hit and reach players. The
 * director, settings, follow and playerGUI fields are set only inside BuildDungeon's scene
 * callback. PlayerDude works only after the engine has run and the Director has filled its
 * playerDudes.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// A dungeon scene as the editor would hold it: the Director with its GUI, player starts with four
/// dudes and their ghosts, the camera, the wrath meter and the enemy, weapon and effect assets.
/// </summary>
public abstract class DungeonScene : Scene
{
    /// <summary>
    /// These are set inside BuildDungeon; settings keeps its earlier value when BuildDungeon is
    /// called with null players.
    /// </summary>
    protected Director director;
    protected GameSettings settings;
    protected SmoothCoOpFollow follow;
    protected Transform playerGUI;
    protected GameObject swordPrefab;

    protected DungeonScene()
    {
        Localization.SetLanguage("en");
        // The attacker limit is static, so it is set back to 2 for every test, since tests may
        // raise it.
        SwordzPlayer.simultaneousAttackers = 2;
        Resources.Register("Effects/boom_enemy_spawn", Engine.Prefab("boom"));
        Resources.Register("Effects/effect_wrath", Engine.Prefab("wrath"));
        Resources.Register("Music/level1", new AudioClip { name = "level1" });
        Resources.Register("Music/level2", new AudioClip { name = "level2" });
        swordPrefab = Weapon("sword", Engine.Prefab("sword"));
        Resources.Register("MeleeWeapons/sword", swordPrefab);
        // Enemies are registered as thug, captain and fatty, so spawned copies are named like
        // thug(Clone).
        foreach (var name in new[] { "thug", "captain", "fatty" }) Resources.Register("Enemies/" + name, Enemy(name, Engine.Prefab(name)));
        Resources.Register("Enemies/Materials/swordzdude_thug_elite", new Material { name = "elite" });
    }

    /// <summary>
    /// Each weapon gets three empty swing slots, and its third swing knocks back twice as hard as
    /// the first two.
    /// </summary>
    protected static GameObject Weapon(string name, GameObject go)
    {
        var w = go.AddComponent<MeleeWeapon>();
        w.weaponName = "weapon_" + name;
        w.swingPrefabs = new GameObject[3];
        w.swingKnockback = new[] { 1f, 1f, 2f };
        return go;
    }

    /// <summary>A sword fighter: the parts that EnemyScaler and BodyColorizer look for hang under "graphics".</summary>
    protected static GameObject Fighter(GameObject go, int team)
    {
        go.AddComponent<Dude>().team = team;
        go.AddComponent<Damageable>();
        go.AddComponent<CharacterController>();
        var graphics = Make("graphics", go.transform, typeof(Animation));
        foreach (var part in new[] { "torso", "r_leg", "l_leg" }) Make(part, graphics.transform, typeof(MeshRenderer));
        go.AddComponent<SwordzDude>().animated = graphics.transform;
        return go;
    }

    protected static GameObject Enemy(string name, GameObject go)
    {
        go.tag = "EnemyMob";
        Fighter(go, 1);
        Weapon("claws", Make("claws", go.transform));
        return go;
    }

    /// <summary>
    /// Player i sits at local x 2i under the start and uses index i for both its player and its
    /// controller.
    /// </summary>
    protected GameObject Player(int i, Transform start)
    {
        var go = Fighter(Make("Dude_P" + i, start), 0);
        go.tag = "Player";
        go.transform.localPosition = new Vector3(i * 2, 0, 0);
        go.AddComponent<SwordzPlayer>().humanPlayer = i;
        go.AddComponent<DudeController>().humanPlayer = i;
        go.AddComponent<CounterAbility>();
        go.AddComponent<SprintAbility>();
        go.AddComponent<ComboAbility>().abilityLevel = 2;
        go.AddComponent<OnShotHitAbility>();
        Make("LifeMeter", go.transform);
        Weapon("sword", Make("sword", go.transform));
        return go;
    }

    /// <summary>Builds the scene; with settings, a GameSettings from the overworld or the menu comes first.</summary>
    protected void BuildDungeon(bool[] players, int level = 1, bool singlePlayer = false, System.Action extra = null)
    {
        Engine.Scene(() =>
        {
            // Passing null players skips GameSettings, as a reload does when the earlier settings
            // should carry on.
            if (players != null)
                settings = Add<GameSettings>(Make("GameSettings"), s => { s.activePlayers = players; s.dungeonLevel = level; s.singlePlayer = singlePlayer; });
            Make("StartChunk");
            playerGUI = Make("PlayerGUI").transform;
            for (int i = 1; i <= 4; i++)
            {
                Make("status_P" + i, playerGUI, typeof(GUIText));
                Make("respawn_P" + i, playerGUI, typeof(GUIText));
            }
            Make("lives", playerGUI, typeof(GUIText));
            var start = Make("PlayerStart").transform;
            for (int i = 1; i <= 4; i++)
            {
                Player(i, start);
                Make("Ghost_P" + i, start);
            }
            foreach (var text in new[] { "GameoverText", "PausedText", "LevelCompleteText" }) Make(text, null, typeof(GUIText));
            var camera = Make("Camera", null, typeof(Camera));
            camera.tag = "MainCamera";
            follow = camera.AddComponent<SmoothCoOpFollow>();
            Make("Bloodlust", null, typeof(CompoundMeter));
            var boom = Engine.Prefab("respawn_boom");
            boom.AddComponent<Collider>().isTrigger = true;
            var d = Make("Director", null, typeof(AudioSource));
            // activePlayers starts all false here.
            director = Add<Director>(d, x => { x.GUIPrefab = Engine.Prefab("GUI"); x.respawnBoomPrefab = boom; x.activePlayers = new bool[4]; });
            Add<WrathAbility>(d);
            Add<LevelJukebox>(d, j => j.levelMusicNames = new[] { "level1", "level2" });
            // extra runs last inside the scene, so it can use director, settings and the other
            // objects already made.
            if (extra != null) extra();
        });
    }

    protected GameObject[] Enemies() { return GameObject.FindGameObjectsWithTag("EnemyMob"); }

    protected static void Kill(GameObject target, GameObject by)
    {
        // Kill deals 1000 damage as the attacker's team, or team 9 when there is no attacker.
        target.SendMessage("OnShot", new DamageEvent(by, 1000, 0f, 0, by == null ? 9 : by.GetComponent<Dude>().team));
    }

    /// <summary>
    /// Player numbers are 1-based; index 0 of playerDudes is player 1.
    /// </summary>
    protected Dude PlayerDude(int i) { return director.playerDudes[i - 1]; }
    protected GUIText Text(string name) { return playerGUI.Find(name).guiText; }
}
