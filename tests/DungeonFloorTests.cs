/*
 * Checks that a dungeon site's saved floor is rendered by the Director for the current level. A
 * continent with eight sites is generated and saved. The test then builds a level-2 dungeon that
 * reads one dungeon site's file, so floor index 1 of that site is the one shown. It checks that
 * the placed room types match, that every room sits on the room grid with an empty filler present,
 * and that junctions keep the matching wall. Finally it counts junctions in freshly generated
 * floors.
 */
using System.Linq;
using Urverden.Data;
using UnityEngine;
using Xunit;

public class DungeonFloorTests : DungeonScene
{
    [Fact]
    public void DirectorRendersTheEnteredSitesFloorForItsLevel()
    {
        ContinentGenerator cg = null;
        Engine.Scene(() =>
        {
            var go = Make("Continent");
            cg = Add<ContinentGenerator>(go, c => { c.width = 32; c.height = 32; c.numSites = 8; });
            cg.dungeonGen = DungeonGenerator(go);
        });
        Engine.Frame();
        cg.SaveToFile("world.json");
        var site = cg.sites.First(s => s.siteType == "dungeon");
        // The path repeats the folder layout SaveToFile wrote, which includes the current random
        // seed.
        string siteFile = "./world_" + UnityEngine.Random.seed + "/Sites/site_" + site.id + ".json";
        var floor = site.dungeon.floors[1].rooms;

        Generator_dungeon gen = null;
        BuildDungeon(new[] { true, false, false, false }, level: 2, extra: () =>
        {
            settings.dungeonFile = siteFile;
            director.gameObject.AddComponent<DungeonRenderer>();
            gen = DungeonGenerator(director.gameObject);
        });
        Engine.Run(2);

        // Only root objects named chunk_ count as rooms; empty fillers are kept for the grid check
        // but left out of the type comparison.
        var rooms = Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.name.StartsWith("chunk_") && t.parent == null).ToList();
        var placed = rooms.Where(t => !t.name.StartsWith("chunk_empty")).ToList();
        Assert.Equal(floor.Select(r => r.roomTypeName).OrderBy(n => n), placed.Select(t => t.name).OrderBy(n => n));
        foreach (var room in rooms)
        {
            // Each room's x and z divided by roomSize must be a whole number to three places, e.g.
            // 30 with roomSize 15 gives exactly 2.
            Assert.Equal(0f, Mathf.Abs(room.position.x / gen.roomSize - Mathf.Round(room.position.x / gen.roomSize)), 3);
            Assert.Equal(0f, Mathf.Abs(room.position.z / gen.roomSize - Mathf.Round(room.position.z / gen.roomSize)), 3);
        }
        Assert.Contains(rooms, t => t.name == "chunk_empty(Clone)");
        // Each room with a side rotation must be a chunk_junction at that cell whose subtractors
        // require the opposite rotation, e.g. sideRoomRot -90 requires 90.
        foreach (var junction in floor.Where(r => r.sideRoomRot != 0))
        {
            var t = placed.First(p => p.name == "chunk_junction" && p.position == SerializedData.BaseData.ConvertFakeVector2(junction.position));
            var walls = t.GetComponentsInChildren(typeof(ProcgenSubtractor)).Cast<ProcgenSubtractor>().ToList();
            Assert.Equal(new[] { -(float)junction.sideRoomRot }, walls.Select(w => w.requiredInput));
        }

        // 10 rooms in 3 runs make every 4th room a junction; no big rooms make none
        gen.mainRooms = 10; gen.bigRooms = 3;
        Assert.Equal(2, gen.GenerateFloor(1).rooms.Count(r => r.sideRoomRot != 0));
        gen.bigRooms = 0;
        Assert.Equal(0, gen.GenerateFloor(1).rooms.Count(r => r.sideRoomRot != 0));
    }
}
