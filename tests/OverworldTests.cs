/*
 * Checks continent generation and the overworld built from it. Continent and
 * OverworldScene.BuildOverworld wire up a 32 by 32 ContinentGenerator with 8 sites. A null
 * worldfile generates a new world, and a path loads a saved one. GenerateAndSave builds a world,
 * saves it through the Coin input, resets the engine and returns the file path; each overworld
 * test deletes that world's folder when done. The scene tests then check site and chunk placement
 * around the focus, the character's load, walk, site entry and save, and new character naming.
 */
using System.IO;
using System.Linq;
using Urverden.Data;
using UnityEngine;
using Xunit;

public class OverworldTests : Scene
{
    /// <summary>
    /// Builds a 32 by 32 continent with 8 sites, loading it from worldfile when one is given, and
    /// runs one frame so generation or loading has finished.
    /// </summary>
    ContinentGenerator Continent(string worldfile)
    {
        ContinentGenerator cg = null;
        Engine.Scene(() =>
        {
            var go = Make("Continent");
            cg = Add<ContinentGenerator>(go, c => { c.width = 32; c.height = 32; c.numSites = 8; c.worldfile = worldfile; });
            // The dungeon generator is attached after Add, on the same object.
            cg.dungeonGen = DungeonGenerator(go);
        });
        Engine.Frame();
        return cg;
    }

    [Fact]
    public void ContinentGeneratesSitesSavesAndLoadsBack()
    {
        var cg = Continent(null);
        foreach (var g in new[] { cg.grid, cg.temperatureGrid, cg.moistureGrid })
            Assert.All(g.Cast<float>(), v => Assert.InRange(v, 0f, 1f));
        Assert.Equal(8, cg.sites.Count);
        foreach (var s in cg.sites)
        {
            // Every site sits on land whose height is between 0.15 and 0.9.
            Assert.InRange(cg.grid[s.position[0], s.position[1]], 0.15f, 0.9f);
            Assert.False(string.IsNullOrEmpty(s.name));
            Assert.DoesNotContain("can't find", s.name);
        }
        var dungeon = cg.sites.First(s => s.siteType == "dungeon").dungeon;
        Assert.InRange(dungeon.floors.Count, 2, 4);
        // A dungeon's lastFloor equals its number of floors, between 2 and 4.
        Assert.Equal(dungeon.lastFloor, dungeon.floors.Count);
        Assert.Contains(cg.sites, s => s.siteType == "village");

        cg.SaveToFile("world.json");
        var loaded = Continent("world.json");
        for (int x = 0; x < 32; x++)
            for (int y = 0; y < 32; y++)
                Assert.InRange(cg.grid[x, y] - loaded.grid[x, y], 0f, 0.0101f);
        // The loaded continent lists site files in the same order as the original sites.
        Assert.Equal(cg.sites.Select(s => s.name), loaded.data.siteFiles.Select(f => SerializedData.BaseData.LoadFromFile<SiteData>(f).name));
    }
}

/// <summary>Builds the overworld scene; its tests, and the intro's, go through it.</summary>
public abstract class OverworldScene : Scene
{
    /// <summary>
    /// Each biome name needs a block material under BlockMaterials/block_ for chunk renderers.
    /// </summary>
    static readonly string[] Biomes = { "grass", "forest", "jungle", "desert", "mountain", "snow", "shrubland", "savannah", "tundra", "taiga", "swamp" };

    protected Overworld overworld;
    protected ContinentGenerator continent;
    protected Minimap minimap;
    protected GameObject player;
    protected OverworldController controller;
    protected DayNightCycle clock;
    protected GameSettings settings;
    protected Transform siteGUI, overworldGUI, inventoryGUI;

    /// <summary>The overworld scene, as 991_urverden_overworld holds it.</summary>
    protected void BuildOverworld(string worldfile, bool withPlayer)
    {
        foreach (var b in Biomes) Resources.Register("BlockMaterials/block_" + b, new Material { name = "block_" + b });
        Resources.Register("Icons/sword", new Texture2D(4, 4) { name = "sword" });
        Engine.Scene(() =>
        {
            var cg = Make("Continent");
            continent = Add<ContinentGenerator>(cg, c => { c.width = 32; c.height = 32; c.numSites = 8; c.worldfile = worldfile; });
            continent.dungeonGen = DungeonGenerator(cg);
            var sun = Make("Sun", null, typeof(Light));
            // No sunlight colours and no automatic ticking, so game time only moves when the
            // controller or overworld ticks the clock.
            clock = Add<DayNightCycle>(Make("Clock"), d => { d.sunlight = sun.GetComponent<Light>(); d.automaticallyTick = false; d.sunlightColors = new Color[0]; });
            var chunk = Engine.Prefab("chunk");
            chunk.AddComponent<MeshRenderer>();
            var scenery = Make("Scenery");
            var focus = Make("Focus");
            overworld = Add<Overworld>(Make("Overworld"), o =>
            {
                o.continentGen = continent; o.daynight = clock; o.chunkPrefab = chunk; o.scenery = scenery.transform;
                o.focus = focus.transform; o.focusRadius = 8; o.villagePrefab = Site("village"); o.dungeonPrefab = Site("dungeon");
            });
            var dot = Make("Dot", null, typeof(GUITexture));
            minimap = Add<Minimap>(Make("Minimap", null, typeof(GUITexture)), m => { m.overworld = overworld; m.playerDot = dot.GetComponent<GUITexture>(); m.player = focus.transform; m.worldSize = 32; m.mapSize = 128; });
            // Without a player the scene stops at the map and minimap, which is enough for
            // generating and saving a world.
            if (!withPlayer) return;
            settings = Add<GameSettings>(Make("GameSettings"));
            siteGUI = Make("SiteGUI").transform;
            Make("label", siteGUI, typeof(GUIText));
            overworldGUI = Make("OverworldGUI").transform;
            inventoryGUI = Make("Inventory").transform;
            var equip = Make("equip", inventoryGUI).transform;
            // Three equip slots, each with an item texture, for the controller's inventory
            // display.
            for (int i = 1; i <= 3; i++) Make("item", Make("slot_" + i, equip).transform, typeof(GUITexture));
            player = Make("Player", null, typeof(Dude), typeof(DudeController), typeof(Collider));
            player.tag = "Player";
            // The end result is that the player has no parent and the focus is a child of the
            // player, so the focus follows the player.
            player.transform.parent = focus.transform;
            player.transform.parent = null;
            focus.transform.parent = player.transform;
            controller = Add<OverworldController>(player, c =>
            {
                c.overworld = overworld; c.settings = settings; c.dayNight = clock; c.siteGUI = siteGUI; c.overworldGUI = overworldGUI;
                c.inventoryGui = inventoryGUI.gameObject.AddComponent<GUI_Inventory>();
            });
        });
    }

    /// <summary>
    /// Site prefabs are tagged OverworldSite and carry a trigger collider and a name TextMesh,
    /// which the site tests read.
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

    /// <summary>
    /// Two frames generate the world, and the Coin input saves it under a folder named after the
    /// random seed. The engine is then reset and the seed set to 7, so the caller starts a fresh
    /// scene and must delete the folder.
    /// </summary>
    protected string GenerateAndSave()
    {
        BuildOverworld(null, false);
        Engine.Run(2);
        Tap("Coin");
        string world = "/world_" + UnityEngine.Random.seed + "/world.json";
        Assert.True(File.Exists(world));
        Engine.Reset();
        UnityEngine.Random.seed = 7;
        return world;
    }
}

public class OverworldSceneTests : OverworldScene
{
    [Fact]
    public void OverworldPlacesSitesAndChunksAroundTheFocus()
    {
        string world = GenerateAndSave();
        try
        {
            BuildOverworld(world, false);
            // With the focus at (16,16) and a radius of 8, chunks appear only for x from 12 to 19
            // and only on cells higher than 0.05.
            overworld.focus.position = new Vector3(16, 0, 16);
            Engine.Run(15);
            var data = continent.data;
            Assert.Equal(data.siteFiles.Count, overworld.sites.Count);
            foreach (var site in overworld.sites)
            {
                var s = site.GetComponent<Site>();
                Assert.Equal(s.data.name, site.name);
                Assert.Equal(site.name, site.GetComponentInChildren(typeof(TextMesh)).GetComponent<TextMesh>().text);
                Assert.Equal(new Vector3(s.data.position[0], 0, s.data.position[1]), new Vector3(site.transform.position.x, 0, site.transform.position.z));
                Assert.Contains(s.filename, data.siteFiles);
            }
            var chunks = overworld.scenery.Cast<Transform>().Where(t => t.name == "chunk(Clone)").ToList();
            Assert.NotEmpty(chunks);
            Assert.All(chunks, c =>
            {
                Assert.True(overworld.grid[(int)c.localPosition.x, (int)c.localPosition.z] > 0.05f);
                Assert.InRange(c.localPosition.x, 12, 19);
                Assert.StartsWith("block_", c.GetComponent<Renderer>().sharedMaterial.name);
            });

            overworld.focus.position = new Vector3(8, 0, 20);
            Engine.Run(15);
            Assert.True(overworld.scenery.Cast<Transform>().Count() > chunks.Count + overworld.sites.Count);
            Assert.Same(overworld.mapTexture, minimap.guiTexture.texture);
            // The map is 128 pixels for a 32-cell world, 4 pixels per cell, so a focus at (8, 20)
            // puts the 8 by 8 dot at (32, 80).
            Assert.Equal(new Rect(32, 80, 8, 8), minimap.playerDot.pixelInset);
            Assert.Equal(6, overworld.generateMap(3, 2).Cast<TileType>().Count(t => t == TileType.Grass));
        }
        finally { Directory.Delete(Path.GetDirectoryName(world), true); }
    }

    [Fact]
    public void CharacterLoadsWalksEntersASiteAndIsSaved()
    {
        string world = GenerateAndSave();
        try
        {
            // The first site's data is read from the saved world so the character can start on it.
            var site = SerializedData.BaseData.LoadFromFile<SiteData>(SerializedData.BaseData.LoadFromFile<ContinentData>(world).siteFiles[0]);
            // The saved character stands on that site with a sword in the first slot.
            new CharacterData { name = "Leif Eriksson", worldPosition = site.position, equipped = new[] { "sword", null, null } }.SaveToFile("../Save/leif.json");
            PlayerPrefs.SetString("characterFile", "../Save/leif.json");
            var loaded = new System.Collections.Generic.List<string>();
            Application.onLoadLevel = loaded.Add;
            BuildOverworld(world, true);
            Engine.Run(3);

            float h = overworld.grid[site.position[0], site.position[1]] * overworld.maxElevation;
            // The player stands at the centre of the site's cell, raised by grid height ×
            // maxElevation plus 0.5.
            Assert.Equal(new Vector3(site.position[0] + 0.5f, 0.5f + h, site.position[1] + 0.5f), player.transform.position);
            Assert.Equal("sword", inventoryGUI.Find("equip/slot_1/item").guiTexture.texture.name);
            Assert.Equal(Color.black, inventoryGUI.Find("equip/slot_1/item").guiTexture.color);
            Assert.Null(inventoryGUI.Find("equip/slot_2/item").guiTexture.texture);
            Assert.Equal("Enter " + site.name, siteGUI.GetComponentInChildren(typeof(GUIText)).GetComponent<GUIText>().text);

            // Dodge_1 hides the overworld GUI before walking.
            Tap("Dodge_1");
            Assert.False(overworldGUI.gameObject.active);
            var before = clock.gameTime;
            Input.SetAxis("Horizontal_1", 1);
            Engine.Run(3);
            Input.SetAxis("Horizontal_1", 0);
            // Three frames of walking advance the game clock by about 7.2 seconds.
            Assert.InRange((clock.gameTime - before).TotalSeconds, 7.1, 7.3);
            Assert.True(player.transform.position.x > site.position[0] + 0.7f);

            // Attack_1 enters the site: it loads the level for the site's type, records the site's
            // dungeon file in the settings singleton, removes the player and saves the character's
            // position and clock ticks.
            Tap("Attack_1");
            Assert.Equal(new[] { site.siteType == "dungeon" ? "995_urverden_dungeon" : "992_urverden_village" }, loaded);
            Assert.Equal(controller.settings, GameSettings.GetSingleton());
            Assert.Contains("site_" + site.id, GameSettings.GetSingleton().dungeonFile);
            Assert.Null(GameObject.Find("Player"));
            var saved = SerializedData.BaseData.LoadFromFile<CharacterData>("../Save/leif.json");
            Assert.Equal(site.position, saved.worldPosition);
            Assert.Equal(clock.gameTime.Ticks, saved.time);
        }
        finally { Directory.Delete(Path.GetDirectoryName(world), true); }
    }

    [Fact]
    public void NewCharacterIsNamedByTheCultureAndStartsAtASite()
    {
        string world = GenerateAndSave();
        try
        {
            BuildOverworld(world, true);
            // With newCharacter set, the controller names the character from the base culture and
            // places them on a site's cell.
            controller.newCharacter = true;
            Engine.Run(3);
            var culture = Culture.fromFile("cultures_base.json");
            Assert.Contains(controller.data.name.Split(' ')[0], culture.male);
            Assert.Contains(overworld.sites, s => s.transform.position.x == controller.data.worldPosition[0] && s.transform.position.z == controller.data.worldPosition[1]);
        }
        finally { Directory.Delete(Path.GetDirectoryName(world), true); }
    }
}
