using System.IO;
using System.Linq;
using Urverden.Data;
using UnityEngine;
using Xunit;

public class OverworldTests : Scene
{
    ContinentGenerator Continent(string worldfile)
    {
        ContinentGenerator cg = null;
        Engine.Scene(() =>
        {
            var go = Make("Continent");
            cg = Add<ContinentGenerator>(go, c => { c.width = 32; c.height = 32; c.numSites = 8; c.worldfile = worldfile; });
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
            Assert.InRange(cg.grid[s.position[0], s.position[1]], 0.15f, 0.9f);
            Assert.False(string.IsNullOrEmpty(s.name));
            Assert.DoesNotContain("can't find", s.name);
        }
        var dungeon = cg.sites.First(s => s.siteType == "dungeon").dungeon;
        Assert.InRange(dungeon.floors.Count, 2, 4);
        Assert.Equal(dungeon.lastFloor, dungeon.floors.Count);
        Assert.Contains(cg.sites, s => s.siteType == "village");

        cg.SaveToFile("world.json");
        var loaded = Continent("world.json");
        for (int x = 0; x < 32; x++)
            for (int y = 0; y < 32; y++)
                Assert.InRange(cg.grid[x, y] - loaded.grid[x, y], 0f, 0.0101f);
        Assert.Equal(cg.sites.Select(s => s.name), loaded.data.siteFiles.Select(f => SerializedData.BaseData.LoadFromFile<SiteData>(f).name));
    }
}
