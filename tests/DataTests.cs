/*
 * Checks the Urverden.Data records and lookup helpers. Records are saved to JSON files and loaded
 * back, positions are turned into integer grid cells and back, and text assets are looked up by
 * name. The overworld picks each chunk's biome from saved continent maps. The last test writes a
 * continent file, registers biome materials, then runs ContinentGenerator and Overworld together
 * and reads back the material each chunk received.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Urverden.Data;
using UnityEngine;
using Xunit;

public class DataTests : Scene
{
    [Fact]
    public void RecordsWithNestedListsRoundTripThroughTheirFiles()
    {
        var site = new SiteData
        {
            id = 3, name = "Grim Halls", position = new[] { 4, 5 }, siteType = "dungeon",
            dungeon = new DungeonData { siteId = 3, lastFloor = 2, floors = new List<FloorData> { new FloorData { rooms = new List<RoomData> { new RoomData { roomTypeName = "chunk_turn", position = new[] { 15, -30 }, yRotation = 270, sideRoomRot = -90 } } } } }
        };
        site.SaveToFile("deep/folder/site.json");
        var back = SerializedData.BaseData.LoadFromFile<SiteData>("deep/folder/site.json");
        // id comes back as the unsigned 3u, so the record stores it as a uint.
        Assert.Equal(3u, back.id);
        Assert.Equal(new[] { 4, 5 }, back.position);
        var room = back.dungeon.floors[0].rooms[0];
        Assert.Equal(("chunk_turn", 270, -90), (room.roomTypeName, room.yRotation, room.sideRoomRot));
        Assert.Equal(new[] { 15, -30 }, room.position);

        // 5 << 40 is far beyond int range, so this checks a 64-bit time survives the file, along
        // with a dictionary of stats.
        new CharacterData { name = "Ivar", time = 5L << 40, stats = new Dictionary<string, int> { { "str", 3 } } }.SaveToFile("c.json");
        var ch = SerializedData.BaseData.LoadFromFile<CharacterData>("c.json");
        Assert.Equal((5L << 40, 3), (ch.time, ch.stats["str"]));
    }

    [Fact]
    public void FakeVectorsKeepTurnedRoomsOnTheirGridAndPlayersInTheirCell()
    {
        // The turtle turns to face +x and walks 15 to (15, 0, 0), then turns to face -z and walks
        // 15 to (15, 0, -15).
        var turtle = new GameObject("turtle").transform;
        turtle.Rotate(0, 90, 0);
        turtle.Translate(0, 0, 15);
        turtle.Rotate(0, 90, 0);
        turtle.Translate(0, 0, 15);
        Assert.Equal(new[] { 15, -15 }, SerializedData.BaseData.StoreFakeVector2(turtle.position));
        // Only x and z are kept and fractions are dropped, so 10.5 and 3.99 become cell 10, 3 and
        // y = 4 is ignored; converting back gives y 0.
        Assert.Equal(new[] { 10, 3 }, SerializedData.BaseData.StoreFakeVector2(new Vector3(10.5f, 4f, 3.99f)));
        Assert.Equal(new Vector3(15, 0, -15), SerializedData.BaseData.ConvertFakeVector2(new[] { 15, -15 }));
    }

    [Fact]
    public void TextAssetsAreFoundByTheirNamesAndMissingOnesThrow()
    {
        // A culture file is found whether or not the .txt suffix is given.
        Assert.Equal(Culture.fromFile("cultures_base.json").male, Culture.fromFile("cultures_base.json.txt").male);
        // Surnames are drawn at random, so fifty draws are taken and Eriksson must show up at
        // least once.
        Assert.Contains("Eriksson", Enumerable.Range(0, 50).Select(_ => Culture.fromFile("cultures_base.json").createSurname()).ToList());
        Assert.Contains("grim", CSVReader.read("Data/adjectives"));
        Assert.Throws<FileNotFoundException>(() => Utils.LoadJsonFromFile("nothing.json"));
        Assert.Throws<FileNotFoundException>(() => CSVReader.read("Data/nothing"));
    }

    [Fact]
    public void ChunksTakeTheBiomeOfTheirElevationTemperatureAndMoisture()
    {
        // Each triple is elevation, temperature and moisture for one column x; Map(k) collects
        // field k across the twelve columns into a 12×1 map.
        int[][] cells =
        {
            new[] { 90, 50, 50 }, new[] { 90, 10, 50 }, new[] { 50, 10, 60 }, new[] { 50, 10, 40 }, new[] { 50, 30, 20 }, new[] { 50, 30, 40 },
            new[] { 50, 30, 70 }, new[] { 50, 60, 10 }, new[] { 50, 60, 40 }, new[] { 50, 60, 60 }, new[] { 50, 60, 80 }, new[] { 0, 60, 80 }
        };
        // Expected biomes line up with the columns: for example column 1 (elevation 90,
        // temperature 10) is snow where column 0 at temperature 50 is mountain, and column 11 at
        // elevation 0 gets no chunk at all.
        string[] expected = { "mountain", "snow", "taiga", "tundra", "tundra", "shrubland", "taiga", "savannah", "grass", "forest", "swamp", null };
        MapData Map(int k) { return new MapData { width = 12, height = 1, heightPixels = cells.Select(c => c[k]).ToArray() }; }
        new ContinentData { heightMap = Map(0), temperatureMap = Map(1), moistureMap = Map(2) }.SaveToFile("world.json");
        // Every biome material is registered under BlockMaterials/block_ plus its name, including
        // jungle and desert, which no column here should pick.
        foreach (var b in new[] { "grass", "forest", "jungle", "desert", "mountain", "snow", "shrubland", "savannah", "tundra", "taiga", "swamp" })
            Resources.Register("BlockMaterials/block_" + b, new Material { name = b });
        Overworld overworld = null;
        Engine.Scene(() =>
        {
            var cg = Add<ContinentGenerator>(Make("continent"), c => { c.worldfile = "world.json"; c.width = 12; c.height = 1; });
            var chunk = Engine.Prefab("chunk");
            chunk.AddComponent<MeshRenderer>();
            overworld = Add<Overworld>(Make("overworld"), o => { o.continentGen = cg; o.chunkPrefab = chunk; o.scenery = Make("scenery").transform; o.focus = Make("focus").transform; o.focusRadius = 32; });
        });
        // A focus at x 6 with radius 32 covers all twelve columns.
        overworld.focus.position = new Vector3(6, 0, 0);
        Engine.Run(40);
        // Chunks are keyed by their whole local x, so a column with no chunk has no entry and
        // compares as null.
        var found = overworld.scenery.Cast<Transform>().ToDictionary(t => (int)t.localPosition.x, t => t.GetComponent<Renderer>().sharedMaterial.name);
        for (int x = 0; x < 12; x++)
            Assert.Equal(expected[x], found.TryGetValue(x, out var m) ? m : null);
    }
}
