/*
 * Builds one scene with a camera carrying a compass needle and a wind indicator, a wind of 5 along
 * +x, a boat with Sailboat and SailboatController, and an island. The island's shallow-water
 * trigger is 20 wide around z 100. The first test steers by input axes and the Anchor_1 button.
 * The second calls Sailboat methods directly to check the wind force bands and the limits on
 * throttle and jib.
 */
using UnityEngine;
using Xunit;

public class SailingTests : Scene
{
    Sailboat boat;
    SailboatController controller;
    Wind wind;
    Transform needle, windex;
    GameObject island;

    /// <summary>
    /// Each test calls this first to fill the fields; the closing Engine.Frame runs the new scene
    /// once before any input is set.
    /// </summary>
    void Build()
    {
        Engine.Scene(() =>
        {
            var cam = Make("Camera", null, typeof(Camera));
            cam.tag = "MainCamera";
            needle = Make("needle", Make("compass", cam.transform).transform).transform;
            windex = Make("windex", cam.transform).transform;
            wind = Add<Wind>(Make("Wind"), w => { w.wind = new Vector3(5, 0, 0); w.indicator = Make("indicator", null, typeof(GUIText)).guiText; });
            var go = Make("boat", null, typeof(Collider));
            go.AddComponent<Rigidbody>().mass = 50;
            var gib = Make("gib_line", go.transform);
            Make("gib_sheet", gib.transform, typeof(MeshRenderer));
            Make("rudder line", go.transform);
            Make("main_sheet", Make("halyard", Make("mast", go.transform).transform).transform, typeof(MeshRenderer));
            boat = Add<Sailboat>(go, b => b.wind = wind);
            var party = Engine.Prefab("party");
            controller = Add<SailboatController>(go, c => { c.wind = wind; c.dudePrefab = party; });
            island = Make("island", null, typeof(IslandData));
            island.transform.position = new Vector3(0, 0, 100);
            var shallows = Make("shallows", island.transform, typeof(Collider));
            shallows.tag = "ShallowWater";
            shallows.collider.isTrigger = true;
            shallows.collider.size = new Vector3(20, 4, 20);
            var spot = Make("beach", island.transform);
            spot.transform.localPosition = new Vector3(0, 1, 5);
            island.GetComponent<IslandData>().landingSpot = spot.transform;
        });
        Engine.Frame();
    }

    [Fact]
    public void BoatSailsByTheWindHeelsAndAnchorsToLandAParty()
    {
        Build();
        Input.SetAxis("Vertical_1", 1);
        Engine.RunSeconds(1f);
        Input.SetAxis("Vertical_1", 0);
        // One second of full forward throttle leaves the halyard scaled to 0.5, and the boat heels
        // to 357.5, which is -2.5 degrees wrapped into 0 to 360.
        Assert.Equal(0.5f, boat.transform.Find("mast/halyard").localScale.y, 2);
        Assert.True(boat.transform.position.z > 0.1f);
        Assert.Equal(357.5f, boat.transform.localEulerAngles.z, 1);
        Assert.Equal("Wind:5 knots", wind.indicator.text);

        Input.SetAxis("Horizontal_1", 1);
        Engine.Frame();
        Input.SetAxis("Horizontal_1", 0);
        // One frame of full right rudder turns the rudder line to 335, which is -25 degrees
        // wrapped into 0 to 360.
        Assert.Equal(335f, boat.transform.Find("rudder line").localEulerAngles.y, 2);
        Engine.Frame();
        float yaw = boat.transform.eulerAngles.y;
        Assert.NotEqual(0f, yaw);
        // The needle counter-rotates the yaw and the windex is offset by 90: for a yaw of 20 the
        // needle reads 340 and the windex 290.
        Assert.Equal((360f - yaw) % 360f, needle.localEulerAngles.y, 1);
        Assert.Equal((yaw - 90f + 360f) % 360f, windex.localEulerAngles.z, 1);

        // Anchoring is refused while the boat is moving, and refused again after reversing and
        // stopping, because the boat is outside the shallows.
        Tap("Anchor_1");
        Assert.Contains(Debug.log, l => l.StartsWith("You're moving too fast!"));
        boat.rigidbody.velocity = Vector3.zero;
        boat.rigidbody.angularVelocity = Vector3.zero;
        Input.SetAxis("Vertical_1", -1);
        Engine.RunSeconds(1.2f);
        Input.SetAxis("Vertical_1", 0);
        boat.rigidbody.velocity = Vector3.zero;
        boat.rigidbody.angularVelocity = Vector3.zero;
        Tap("Anchor_1");
        Assert.Contains("not in shallow water!", Debug.log);
        Assert.False(boat.anchorDown);

        // z 95 lies inside the shallows spanning z 90 to 110. Anchoring there disables the
        // controller and lands the party at the beach: island (0, 0, 100) plus local (0, 1, 5)
        // gives (0, 1, 105).
        boat.transform.position = new Vector3(0, 0, 95);
        Engine.Run(2);
        Tap("Anchor_1");
        Assert.True(boat.anchorDown);
        Assert.False(controller.enabled);
        var party = island.GetComponent<IslandData>().party;
        Assert.Equal(new Vector3(0, 1, 105), party.transform.position);
    }

    [Fact]
    public void WindAngleBandsSetTheForceAndThrottleIsClampedButJibIsNot()
    {
        Build();
        foreach (var (angle, force) in new[] { (30f, 1f), (60f, 4f), (90f, 5f), (140f, 3.5f), (175f, 3f) })
        {
            // A yaw of 90 - angle points the bow that many degrees off the +x wind; for example,
            // 30 gives a yaw of 60. The expected force peaks at 5 with the wind abeam and drops to
            // 3 with it nearly astern.
            boat.transform.eulerAngles = new Vector3(0, 90 - angle, 0);
            Assert.Equal(force, boat.GetForceFromWind(), 3);
        }
        // A total throttle of 2.5 still shows a halyard scale of 1. The jib is not clamped: 0.9 +
        // 0.5 = 1.4, which turns the gib line to 1.4 * 35 = 49 degrees.
        boat.AddThrottle(2f);
        boat.AddThrottle(0.5f);
        Engine.Frame();
        Assert.Equal(1f, boat.transform.Find("mast/halyard").localScale.y, 3);
        boat.AddGib(0.9f);
        boat.AddGib(0.5f);
        Assert.Equal(1.4f * 35f, boat.transform.Find("gib_line").localEulerAngles.z, 2);
    }
}
