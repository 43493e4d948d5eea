// The one example: a short host that does the engine's part for the overworld scene. It builds the
// GameObjects that scene holds, runs the stand-in loop with scripted input (generate, save with
// "Coin", load the saved world, walk, enter a site) and prints what the game computed.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Urverden.Data;

/// <summary>
/// Static fields hold the scene objects that Main reads after frames run; each BuildOverworld call
/// overwrites them, so after LoadLevel they point at the loaded world's objects, and controller is
/// set only by a build with a world file.
/// </summary>
static class Program
{
    static ContinentGenerator continent;
    static Overworld overworld;
    static OverworldController controller;
    static DayNightCycle clock;
    static Minimap minimap;
    static GUIText siteLabel;

    /// <summary>
    /// Creates a named GameObject, optionally parented at local origin, and adds each listed
    /// component type in order.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null) { go.transform.parent = parent; go.transform.localPosition = Vector3.zero; }
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>Assets the editor would hold: dungeon rooms, the chunk, site prefabs, block materials.</summary>
    static void Assets()
    {
        foreach (var b in new[] { "grass", "forest", "jungle", "desert", "mountain", "snow", "shrubland", "savannah", "tundra", "taiga", "swamp" })
            Resources.Register("BlockMaterials/block_" + b, new Material { name = "block_" + b });
        foreach (var room in new[] { "chunk_straight", "chunk_turn", "chunk_junction", "chunk_side", "chunk_end" })
            Resources.Register("Chunks/dungeon/" + room, Engine.Prefab(room));
    }

    /// <summary>
    /// A site prefab carries the "OverworldSite" tag, a Site, a trigger collider and a child "name"
    /// with a TextMesh.
    /// </summary>
    static GameObject Site(string type)
    {
        var site = Engine.Prefab(type);
        site.tag = "OverworldSite";
        site.AddComponent<Site>();
        site.AddComponent<Collider>().isTrigger = true;
        Make("name", site.transform, typeof(TextMesh));
        return site;
    }

    /// <summary>The scene 991_urverden_overworld, on a saved world or, without one, a new one.</summary>
    static void BuildOverworld(string worldfile)
    {
        var cg = Make("Continent");
        var gen = cg.AddComponent<Generator_dungeon>();
        gen.turtlePrefab = Engine.Prefab("turtle");
        gen.chunkPrefabs = new[] { (GameObject)Resources.Load("Chunks/dungeon/chunk_straight") };
        gen.turnChunkPrefabs = new[] { (GameObject)Resources.Load("Chunks/dungeon/chunk_turn") };
        gen.junctionChunkPrefabs = new[] { (GameObject)Resources.Load("Chunks/dungeon/chunk_junction") };
        gen.sideChunkPrefabs = new[] { (GameObject)Resources.Load("Chunks/dungeon/chunk_side") };
        gen.endChunkPrefab = (GameObject)Resources.Load("Chunks/dungeon/chunk_end");
        gen.emptyChunkPrefab = Engine.Prefab("chunk_empty");
        // The generator gets one prefab per room kind, and the continent gets a 48 by 48 grid with
        // 10 sites.
        gen.mainRooms = 6; gen.bigRooms = 2;
        continent = cg.AddComponent<ContinentGenerator>();
        continent.dungeonGen = gen; continent.worldfile = worldfile; continent.width = 48; continent.height = 48; continent.numSites = 10;

        var sun = Make("Sun", null, typeof(Light));
        clock = Make("DayNight").AddComponent<DayNightCycle>();
        // The clock gets the sun's Light, an empty colour list and automaticallyTick off.
        clock.sunlight = sun.GetComponent<Light>(); clock.automaticallyTick = false; clock.sunlightColors = new Color[0];

        var chunk = Engine.Prefab("chunk");
        chunk.AddComponent<MeshRenderer>();
        overworld = Make("Overworld").AddComponent<Overworld>();
        overworld.continentGen = continent; overworld.daynight = clock; overworld.chunkPrefab = chunk;
        overworld.villagePrefab = Site("village"); overworld.dungeonPrefab = Site("dungeon");
        overworld.scenery = Make("Scenery").transform; overworld.focusRadius = 8;
        var player = Make("Player", null, typeof(Dude), typeof(Collider));
        player.tag = "Player";
        overworld.focus = player.transform;

        var dot = Make("PlayerDot", null, typeof(GUITexture));
        minimap = Make("Minimap", null, typeof(GUITexture)).AddComponent<Minimap>();
        minimap.overworld = overworld; minimap.playerDot = dot.GetComponent<GUITexture>(); minimap.player = player.transform;
        // worldSize is kept equal to the continent's 48.
        minimap.worldSize = 48; minimap.mapSize = 192;

        var inventory = Make("InventoryGUI");
        var equip = Make("equip", inventory.transform);
        // Builds equip/slot_1..slot_3, each holding an "item" child with a GUITexture.
        for (int i = 1; i <= 3; i++) Make("item", Make("slot_" + i, equip.transform).transform, typeof(GUITexture));
        var siteGUI = Make("SiteGUI");
        siteLabel = Make("label", siteGUI.transform, typeof(GUIText)).guiText;
        // A fresh generation stops here, so its player has no DudeController or
        // OverworldController; only the world-file build attaches them and fills the static
        // controller.
        if (worldfile == null) return;
        player.AddComponent<DudeController>();
        controller = player.AddComponent<OverworldController>();
        controller.overworld = overworld; controller.dayNight = clock;
        controller.inventoryGui = inventory.AddComponent<GUI_Inventory>();
        controller.settings = Make("GameSettings").AddComponent<GameSettings>();
        controller.siteGUI = siteGUI.transform; controller.overworldGUI = Make("OverworldGUI").transform;
    }

    /// <summary>
    /// Holds the button down for one frame and up for the next, so the press and its release fall
    /// in separate frames.
    /// </summary>
    static void Tap(string button)
    {
        Input.SetButton(button, true); Engine.Frame();
        Input.SetButton(button, false); Engine.Frame();
    }

    static void Main(string[] args)
    {
        // With no argument the seed is 2026, giving the world file "/world_2026/world.json"; a
        // non-numeric argument makes int.Parse throw.
        int seed = args.Length > 0 ? int.Parse(args[0]) : 2026;
        string work = Path.Combine(Path.GetTempPath(), "urverden-example", "run");
        Directory.CreateDirectory(work);
        // Relative paths used by the game now resolve inside this temp folder.
        Environment.CurrentDirectory = work;
        Engine.Reset();
        UnityEngine.Random.seed = seed;
        Assets();
        // LoadLevel calls this hook; only the overworld scene name rebuilds the scene, and it does
        // so from the file saved under this seed.
        Application.onLoadLevel = level =>
        {
            Console.WriteLine("Application.LoadLevel(\"" + level + "\")");
            if (level == "991_urverden_overworld") BuildOverworld("/world_" + seed + "/world.json");
        };

        Console.WriteLine("== Generate a continent (seed " + seed + ") ==");
        // The first scene passes no world file, so the continent is generated rather than loaded.
        Engine.Scene(() => BuildOverworld(null));
        Engine.Run(2);
        var heights = continent.grid.Cast<float>().ToList();
        // A cell counts as land when its height is above 0.05.
        Console.WriteLine("height grid {0}x{1}, land cells {2}, highest {3:F2}", continent.grid.GetLength(0), continent.grid.GetLength(1), heights.Count(h => h > 0.05f), heights.Max());
        foreach (var s in continent.sites)
            Console.WriteLine("  site {0,2} at [{1,2},{2,2}] {3,-8} {4}{5}", s.id, s.position[0], s.position[1], s.siteType, s.name,
                s.dungeon == null ? "" : " (" + s.dungeon.floors.Count + " floors, " + s.dungeon.floors.Sum(f => f.rooms.Count) + " rooms)");

        Console.WriteLine("== Press \"Coin\": the world is saved ==");
        Tap("Coin");
        string world = "/world_" + seed + "/world.json";
        Console.WriteLine("saved " + world + " and " + continent.sites.Count + " site files under " + Path.Combine(work, "world_" + seed, "Sites"));

        // Through the hook above, this rebuilds the scene with the world file, which is what
        // creates the controller read below.
        Application.LoadLevel("991_urverden_overworld");
        Engine.Run(5);
        Console.WriteLine("== The saved world, loaded ==");
        Console.WriteLine("sites placed: " + string.Join(", ", overworld.sites.Select(s => s.name)));
        Console.WriteLine("new character {0}, on cell [{1},{2}], {3}", controller.data.name, controller.data.worldPosition[0], controller.data.worldPosition[1], clock.gameTime.ToString("yyyy-MM-dd HH:mm"));
        Console.WriteLine("site prompt: " + siteLabel.text);

        // DudeController's default humanPlayer is 1, so it reads "Horizontal_1"; the dude moves
        // along +x by moveSpeed times the frame time each frame.
        Input.SetAxis("Horizontal_1", 1);
        Engine.Run(20);
        Input.SetAxis("Horizontal_1", 0);
        // Ten frames at rest let the overworld settle after the walk before chunks and the site
        // prompt are checked.
        Engine.Run(10);
        int chunks = overworld.scenery.Cast<Transform>().Count(t => t.name == "chunk(Clone)");
        Console.WriteLine("walked to {0}; clock {1}; {2} land chunks built; minimap dot at {3}; site prompt shown: {4}", controller.transform.position, clock.gameTime.ToString("HH:mm:ss"), chunks, minimap.playerDot.pixelInset, siteLabel.gameObject.active);

        // Twenty frames on -1 mirror the twenty on +1.
        Input.SetAxis("Horizontal_1", -1);
        Engine.Run(20);
        Input.SetAxis("Horizontal_1", 0);
        Console.WriteLine("back on the site: " + siteLabel.text);
        Console.WriteLine("== Press \"Attack_1\": enter the site ==");
        // Captured before the tap, because the press loads another scene and the settings are read
        // afterwards.
        var settings = controller.settings;
        Tap("Attack_1");
        Console.WriteLine("GameSettings.dungeonFile = " + settings.dungeonFile + " (kept: " + (GameSettings.GetSingleton() != null) + ")");
        Console.WriteLine("loaded scene: " + Application.loadedLevelName);
        Console.WriteLine("character saved to " + PlayerPrefs.GetString("characterFile"));
        // Removes the saved world so the next run of the same seed starts without it.
        Directory.Delete("/world_" + seed, true);
        // Any error the game logged is printed and turns into exit code 1.
        if (Debug.errors.Count > 0) { Console.WriteLine(string.Join("\n", Debug.errors)); Environment.Exit(1); }
    }
}
