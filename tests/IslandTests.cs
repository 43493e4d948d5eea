/*
 * Checks the two island generators. WorldGen scatters island prefabs on a grid, turns town_spawn
 * markers into towns and can test a spot for overlap. WorldIslandGen builds a coast outline,
 * derives a neighbouring region from it, rasterises points and lines into a bool grid, flood-fills
 * it and places one marker per cell.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class IslandTests : Scene
{
    [Fact]
    public void WorldGenPlacesIslandsApartWithSomeTowns()
    {
        var islandPrefab = Engine.Prefab("island");
        // The town_spawn marker on the prefab shows where a town may go; every marker is consumed,
        // and with seed 3 and a chance of 0.5 at least one but not all six islands get a town.
        Make("town_spawn", islandPrefab.transform).transform.localPosition = new Vector3(1, 0, 0);
        WorldGen gen = null;
        Engine.Scene(() => gen = Add<WorldGen>(Make("world"), w => { w.seed = 3; w.islandPrefabs = new[] { islandPrefab }; w.townPrefab = Engine.Prefab("town"); w.townChance = 0.5f; w.totalIslands = 6; }));
        Engine.Frame();
        var islands = Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.name == "island(Clone)").ToList();
        Assert.Equal(6, islands.Count);
        Assert.All(islands, i => Assert.Null(i.Find("town_spawn")));
        int towns = islands.Count(i => i.Find("town(Clone)") != null);
        Assert.InRange(towns, 1, 5);
        // Island x positions land on multiples of 5.
        Assert.All(islands, i => Assert.Equal(0f, i.position.x % 5));
        // a new island overlaps none placed before it
        Assert.False(gen.overlap(new Vector2(islands[0].position.x, islands[0].position.z), new UnityScript.Lang.Array(), 60));
        // A spot one unit from an existing island overlaps once placed islands are passed in,
        // within a radius of 60.
        Assert.True(gen.overlap(new Vector2(islands[0].position.x + 1, islands[0].position.z), new UnityScript.Lang.Array(islands.Select(i => i.gameObject).ToArray()), 60));
    }

    [Fact]
    public void WorldIslandGenBuildsACoastAndItsToolsWorkOnIt()
    {
        WorldIslandGen gen = null;
        // The marker prefab is given a renderer so the debug colouring at the end has a material
        // to read.
        Engine.Scene(() => gen = Add<WorldIslandGen>(Make("islandgen"), w => { w.vertexprefab = Engine.Prefab("marker"); w.vertexprefab.AddComponent<MeshRenderer>().sharedMaterial = new Material(); }));
        Engine.Frame();
        // Start places a 32 by 32 field of markers.
        Assert.Equal(32 * 32, gen.transform.childCount);

        ArrayList coast = gen.Generate();
        // Every coast point lies within a Manhattan distance of 2 × (20 + 15 + 15) = 100 of the
        // origin.
        Assert.Equal(264, coast.Count);
        Assert.All(coast.Cast<Vector3>(), p => Assert.InRange(Mathf.Abs(p.x) + Mathf.Abs(p.z), 0f, 2 * (20 + 15 + 15)));
        // The child region has as many points as the parent, reuses the parent's first point and
        // lies towards positive z.
        var child = gen.createChildRegion(coast, 0);
        Assert.Equal(264, child.Count);
        Assert.Contains(coast[0], child.Cast<object>());
        // the child's side after the shared one starts where the parent's side starts
        Assert.Equal(coast[0], child[198]);
        Assert.True(child.Cast<Vector3>().Average(p => p.z) > 20);

        var points = coast.Cast<Vector3>().ToArray();
        bool[,] grid = gen.Gridify(points);
        // Gridify sets exactly one cell for each distinct floored (x, z) of the points.
        Assert.Equal(points.Select(p => (Mathf.Floor(p.x), Mathf.Floor(p.z))).Distinct().Count(), grid.Cast<bool>().Count(b => b));
        grid = new bool[9, 8];
        // Four lines trace the outline of the square from (1,1) to (6,6): 6 × 4 − 4 = 20 cells.
        gen.GridLine(grid, new Vector2(1, 1), new Vector2(6, 1));
        gen.GridLine(grid, new Vector2(6, 1), new Vector2(6, 6));
        gen.GridLine(grid, new Vector2(6, 6), new Vector2(1, 6));
        gen.GridLine(grid, new Vector2(1, 6), new Vector2(1, 1));
        Assert.Equal(20, grid.Cast<bool>().Count(b => b));
        // Filling from (3,3) inside the outline adds the 4 × 4 interior, giving the 6 × 6 = 36
        // cells, while cells outside it stay clear.
        gen.Fill(grid, new Vector3(3, 0, 3));
        Assert.Equal(36, grid.Cast<bool>().Count(b => b));
        Assert.False(grid[0, 0] || grid[7, 3]);

        foreach (Transform t in gen.transform) Object.Destroy(t.gameObject);
        Engine.Frame();
        // A line from (0,0,0) to (5,0,3) places one marker per step along its longer axis, which
        // is 5; the line to (3,0,0) adds 3.
        gen.PlaceLine(new Vector3(0, 0, 0), new Vector3(5, 0, 3));
        Assert.Equal(5, gen.transform.childCount);
        gen.PlaceLine(new Vector3(0, 0, 0), new Vector3(3, 0, 0));
        Assert.Equal(5 + 3, gen.transform.childCount);
        // One more set cell makes 37, and PlacePoints adds one marker for each set cell.
        grid[8, 7] = true;
        gen.PlacePoints(grid);
        Assert.Equal(8 + 37, gen.transform.childCount);

        gen.debug = true;
        // With debug on, the Fire1_1 input leaves ten markers, and the first has a red channel of
        // 255.
        Tap("Fire1_1");
        Assert.Equal(8 + 2, gen.transform.childCount);
        Assert.Equal(255f, gen.transform.Cast<Transform>().First().renderer.material.color.r);
    }
}
