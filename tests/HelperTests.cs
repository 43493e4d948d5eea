/*
 * Exercises small scene components through the test scene harness: each test builds objects inside
 * Engine.Scene, sets up components through Add callbacks, then advances frames or simulated
 * seconds and checks the results. Objects created inside the setup lambda reach the assertions
 * through captured locals, so those locals are only filled once Engine.Scene has returned. Key
 * presses are simulated by setting a key, running one Engine.Frame and releasing it, so each press
 * counts once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HelperTests : Scene
{
    [Fact]
    public void TerrainAndChunksAreLaidOnTheirGrids()
    {
        // Declared outside the setup lambda so it can assign them and the assertions after
        // Engine.Scene can read them.
        GameObject terrain = null, chunks = null;
        GUIText progress = null;
        Engine.Scene(() =>
        {
            progress = Make("progress", null, typeof(GUIText)).guiText;
            terrain = Make("terrain");
            terrain.transform.position = new Vector3(100, 0, 0);
            // Dimensions of 10 by 20 give 10 × 20 = 200 blocks. With the terrain at x 100, the far
            // corner block sits at x 100 + 9 and z 19, which the check below looks for.
            Add<TerrainGen>(terrain, t => { t.blockPrefab = Engine.Prefab("block"); t.treePrefab = Engine.Prefab("tree"); t.progress = progress; t.dimensions = new Vector3(10, 20, 0); });
            chunks = Make("chunks");
            Add<ChunkMaker>(chunks, c => { c.chunkPrefab = Engine.Prefab("chunk"); c.size = 4; });
        });
        var children = terrain.transform.Cast<Transform>().ToList();
        Assert.Equal(200, children.Count(c => c.name == "block(Clone)"));
        // The progress label ends with the number of blocks generated, here 200.
        Assert.Equal("Generating Terrain\n200", progress.text);
        Assert.All(children.Where(c => c.name == "tree(Clone)"), t => Assert.Equal(2f, t.position.y));
        Assert.Contains(children, c => c.position == new Vector3(109, 0, 19));
        // ChunkMaker has not built its chunks before this frame, so one frame must run before they
        // are counted.
        Engine.Frame();
        // A size of 4 gives 4 × 4 = 16 chunks, each named "x,z" and placed at that coordinate, so
        // "3,2" sits at (3, 0, 2).
        Assert.Equal(16, chunks.transform.childCount);
        Assert.Equal(new Vector3(3, 0, 2), chunks.transform.Find("3,2").position);
    }

    [Fact]
    public void DayNightCycleMovesTheSunAndColoursByTheClock()
    {
        Light sun = null;
        DayNightCycle cycle = null;
        GUIText display = null;
        Color dawnColor = new Color(1, 0.5f, 0), noonColor = Color.white, duskColor = new Color(1, 0.3f, 0.3f);
        Engine.Scene(() =>
        {
            sun = Make("sun", null, typeof(Light)).light;
            display = Make("clock", null, typeof(GUIText)).guiText;
            cycle = Add<DayNightCycle>(Make("cycle"), d =>
            {
                d.sunlight = sun; d.timeDisplay = display; d.sunlightColors = new[] { dawnColor, noonColor, duskColor };
                d.dayFog = Color.white; d.nightFog = Color.black;
            });
        });
        // One frame lets the cycle start before automatic ticking is switched off, so from here on
        // only explicit OnTick calls move the clock.
        Engine.Frame();
        cycle.automaticallyTick = false;

        cycle.gameTime = new System.DateTime(42, 4, 1, 12, 0, 0);
        // A delta of 0 applies the set time without advancing it.
        cycle.OnTick(0);
        // The sun's pitch rises 15 degrees per hour from 6:00, so noon gives (12 − 6) × 15 = 90
        // and 7:30 gives (7.5 − 6) × 15 = 22.5.
        Assert.Equal(90f, sun.transform.eulerAngles.x, 1);
        Assert.Equal(0.6f, sun.intensity, 3);
        Assert.Equal(noonColor, sun.color);
        Assert.Equal(Color.Lerp(new Color(0, 0, 0, 0), Color.white, 0.6f), RenderSettings.skybox.GetColor("_Tint"));
        Assert.Equal(Color.Lerp(Color.black, Color.white, 0.8f), RenderSettings.fogColor);
        Assert.Contains("12:00:00", display.text);

        cycle.gameTime = new System.DateTime(42, 4, 1, 7, 30, 0);
        cycle.OnTick(0);
        Assert.Equal(22.5f, sun.transform.eulerAngles.x, 1);
        Assert.Equal(0.6f * 0.5f, sun.intensity, 3);
        // 7:30 is a quarter of the six hours from 6:00 to noon, so the colour is 0.25 of the way
        // from dawn to noon.
        Assert.Equal(Color.Lerp(dawnColor, noonColor, 0.25f), sun.color);

        cycle.gameTime = new System.DateTime(42, 4, 1, 23, 59, 0);
        // Starting at 23:59, this tick crosses midnight, so the date rolls over to the 2nd and the
        // sun is fully dark.
        cycle.OnTick(120);
        Assert.Equal(2, cycle.gameTime.Day);
        Assert.Equal(0f, sun.intensity);
        Assert.Equal(Color.black, sun.color);
        // At this time the ambient light is 20% of the way from the night value to the day value.
        Assert.Equal(Color.Lerp(cycle.nightAmbient, cycle.dayAmbient, 0.2f), RenderSettings.ambientLight);

        cycle.automaticallyTick = true;
        var before = cycle.gameTime;
        Engine.RunSeconds(1f);
        // With automatic ticking on, one real second advances game time by 60 seconds.
        Assert.Equal(60, (cycle.gameTime - before).TotalSeconds, 0);
    }

    [Fact]
    public void CamerasSwitchAndDebugTogglesThem()
    {
        Transform[] cams = null;
        DebugStuff debug = null;
        Engine.Scene(() =>
        {
            cams = new[] { Make("a", null, typeof(Camera)).transform, Make("b", null, typeof(Camera)).transform, Make("c", null, typeof(Camera)).transform };
            cams[1].gameObject.SetActive(false);
            cams[2].gameObject.SetActive(false);
            Add<CameraSwitcher>(Make("switcher"), s => { s.cameras = cams; s.switchKey = KeyCode.C; });
            debug = Add<DebugStuff>(Make("debug"), d => { d.perspectiveCam = cams[0].camera; d.orthoCam = cams[2].camera; });
        });
        Engine.Frame();
        // One press moves the active camera from a to b, and only one camera is active at a time.
        Input.SetKey(KeyCode.C, true); Engine.Frame(); Input.SetKey(KeyCode.C, false);
        Assert.Equal(new[] { false, true, false }, cams.Select(c => c.gameObject.active));
        Input.SetKey(KeyCode.C, true); Engine.Frame(); Input.SetKey(KeyCode.C, false);
        // Two more presses go past c and wrap back to a.
        Input.SetKey(KeyCode.C, true); Engine.Frame(); Input.SetKey(KeyCode.C, false);
        Assert.Equal(new[] { true, false, false }, cams.Select(c => c.gameObject.active));
        // The Coin input makes DebugStuff switch to the orthographic camera c, and a second tap
        // returns to the perspective camera a.
        Tap("Coin");
        Assert.Equal(new[] { false, false, true }, cams.Select(c => c.gameObject.active));
        Tap("Coin");
        Assert.Equal(new[] { true, false, false }, cams.Select(c => c.gameObject.active));
    }

    [Fact]
    public void LightFlickersSlomoRampsBackAndSceneDataLivesUntilGameOver()
    {
        Light light = null;
        GameObject slomo = null, data = null;
        Engine.Scene(() =>
        {
            light = Make("torch", null, typeof(Light)).light;
            light.intensity = 2f;
            // The curve dips to 0.5 at its midpoint and scales the torch's base intensity of 2,
            // giving 1 at half a second and 2 at one second.
            Add<LightFlicker>(light.gameObject, f => f.flicker = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 0.5f), new Keyframe(1, 1)));
            slomo = Make("slomo", null, typeof(Slomo));
            data = Make("data", null, typeof(SceneData));
        });
        Engine.RunSeconds(0.5f);
        Assert.Equal(1f, light.intensity, 1);
        Engine.RunSeconds(0.5f);
        Assert.Equal(2f, light.intensity, 1);

        // OnSlomo halves the time scale at once, and each later frame eases it back up until it
        // reaches 1 and the flag clears.
        slomo.SendMessage("OnSlomo");
        Assert.Equal(0.5f, Time.timeScale);
        Engine.Frame();
        Assert.InRange(Time.timeScale, 0.5f, 0.52f);
        Engine.RunSeconds(1.1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(slomo.GetComponent<Slomo>().on);

        // After OnLevelChange the data object outlives the level load while the torch does not;
        // after OnGameOver it is gone one frame later.
        data.SendMessage("OnLevelChange");
        Application.LoadLevel("next");
        Engine.Frame();
        Assert.Equal("next", Application.loadedLevelName);
        Assert.True(data != null);
        Assert.True(light == null);
        data.SendMessage("OnGameOver");
        Engine.Frame();
        Assert.True(data == null);
    }
}
