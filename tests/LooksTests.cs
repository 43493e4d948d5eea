/*
 * Checks the components that shape and colour looks. WeaponBuilder stacks handle, hilt and blade
 * parts. BodyColorizer and BodyCustomizer skin and load body parts. BlazonGenerator paints a
 * Blazon that BlazonSetter puts on a material, and smaller components pick a random material,
 * randomise a colour or set 3D label text. Box gives every vertex one mark colour, so a test can
 * tell whether a component recoloured a copy of a mesh or the original.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LooksTests : Scene
{
    static readonly Color Red = new Color(1, 0, 0), Green = new Color(0, 1, 0), Blue = new Color(0, 0, 1);

    /// <summary>A box mesh of the given depth, its vertices marked with one colour, two on the x = 0 line.</summary>
    static Mesh Box(string name, float depth, Color mark)
    {
        var m = new Mesh { name = name };
        m.vertices = new[] { new Vector3(-0.1f, 0, -depth / 2), new Vector3(0.1f, 0, depth / 2), new Vector3(0, 0, depth / 2), new Vector3(0, 0, -depth / 2) };
        m.colors = Enumerable.Repeat(mark, 4).ToArray();
        return m;
    }

    [Fact]
    public void WeaponBuilderStacksColouredParts()
    {
        Color blade = new Color(0.9f, 0.9f, 0.9f), hilt = new Color(0.8f, 0.6f, 0.1f), handle = new Color(0.3f, 0.2f, 0.1f);
        var handleMesh = Box("handle_a", 1f, Blue);
        // the hilt's centreline runs from z -0.02 up to 0.1, so its span is 0.12
        var hiltMesh = Box("hilt_a", 0.2f, Green);
        hiltMesh.vertices = new[] { new Vector3(-0.1f, 0, -0.1f), new Vector3(0.1f, 0, 0.1f), new Vector3(0, 0, -0.02f), new Vector3(0, 0, 0.1f) };
        GameObject sword = null;
        Engine.Scene(() => sword = Make("sword"));
        // The builder is added after the scene is set up, and its meshes and colours are set in
        // the callback before its first frame runs.
        Add<WeaponBuilder>(sword, w =>
        {
            w.handleMeshes = new[] { handleMesh }; w.hiltMeshes = new[] { hiltMesh }; w.bladeMeshes = new[] { Box("blade_a", 2f, Red) };
            w.handleColors = new[] { handle }; w.hiltColors = new[] { hilt }; w.bladeColors = new[] { blade };
        });
        Engine.Frame();
        var parts = sword.transform.Cast<Transform>().ToList();
        // Parts come out in stacking order and take their names from the chosen meshes.
        Assert.Equal(new[] { "handle_a", "hilt_a", "blade_a" }, parts.Select(p => p.name));
        Assert.Equal(new[] { -1.375f, -0.775f, 0.245f }, parts.Select(p => (float)System.Math.Round(p.localPosition.z, 3)));
        Assert.Equal(Vector3.one * 0.75f, sword.transform.localScale);
        // Each part's mesh carries its own colour while handleMesh stays blue, so the builder
        // colours copies rather than the given meshes.
        Assert.All(parts.Zip(new[] { handle, hilt, blade }), p => Assert.Equal(p.Second, p.First.GetComponent<MeshFilter>().sharedMesh.colors[0]));
        Assert.Equal(Blue, handleMesh.colors[0]);
    }

    [Fact]
    public void BodiesAreSkinnedAndColouredPartByPart()
    {
        var skin = new Material { name = "skin" };
        var shared = Box("part", 1f, Green);
        Transform animated = null;
        BodyColorizer colorizer = null;
        var brynhildr = Engine.Prefab("character_brynhildr");
        Make("torso", brynhildr.transform, typeof(MeshFilter)).GetComponent<MeshFilter>().sharedMesh = Box("brynhildr_torso", 1f, Red);
        var hair = Engine.Prefab("hair_ponytail");
        hair.AddComponent<MeshFilter>().sharedMesh = Box("ponytail", 1f, Red);
        // Registered under Meshes/ so BodyCustomizer can load the torso and hair meshes by prefab
        // name.
        Resources.Register("Meshes/character_brynhildr", brynhildr);
        Resources.Register("Meshes/hair_ponytail", hair);
        BodyCustomizer customizer = null;
        Engine.Scene(() =>
        {
            var dude = Make("dude");
            animated = Make("graphics", dude.transform).transform;
            foreach (var path in new[] { "torso", "torso/head", "torso/head/hair", "l_leg", "r_leg", "torso/l_forearm", "torso/r_forearm", "torso/l_forearm/l_hand", "torso/r_forearm/r_hand" })
            {
                // Everything before the last slash is the parent path, so "torso/head" becomes a
                // head under torso, and top-level parts hang off animated.
                int cut = path.LastIndexOf('/');
                var part = Make(path.Substring(cut + 1), cut < 0 ? animated : animated.Find(path.Substring(0, cut)), typeof(MeshFilter), typeof(MeshRenderer));
                part.GetComponent<MeshFilter>().sharedMesh = shared;
            }
            colorizer = Add<BodyColorizer>(dude, b => { b.animated = animated; b.skin = skin; b.colors = new[] { Red, Color.white, Blue, Color.black }; });
            customizer = Add<BodyCustomizer>(dude, b => { b.animated = animated; b.colors = new Color[0]; });
        });
        Engine.Frame();
        // BodyColorizer removes itself once it has run.
        Assert.True(colorizer == null);
        var head = animated.Find("torso/head");
        Assert.Same(skin, head.renderer.sharedMaterial);
        // The head gets its own recoloured mesh and the skin material, while the mesh shared by
        // all parts keeps its green mark.
        Assert.NotSame(shared, head.GetComponent<MeshFilter>().sharedMesh);
        Assert.Equal(Color.white, head.GetComponent<MeshFilter>().sharedMesh.colors[0]);
        Assert.Equal(Green, shared.colors[0]);
        Assert.Equal("brynhildr_torso", customizer.torsoMesh.name);
        Assert.Equal("ponytail", customizer.hairMesh.name);
    }

    [Fact]
    public void BlazonIsPaintedAndSetOnTheMaterial()
    {
        var field = new Texture2D(2, 2);
        field.SetPixels(new[] { Color.white, Color.black, Color.white, Color.black });
        var charge = new Texture2D(2, 2);
        charge.SetPixels(new[] { Color.black, Color.black, Color.black, Color.white });
        Color neutral = new Color(0.5f, 0.5f, 0.5f), primary = new Color(0.8f, 0.1f, 0.1f);
        Renderer shield = null;
        Engine.Scene(() =>
        {
            var go = Make("banner", null, typeof(Blazon));
            go.GetComponent<Blazon>().size = 2;
            Add<BlazonGenerator>(go, b => { b.possibleNeutrals = new[] { neutral }; b.possibleColors = new[] { primary }; b.possibleFields = new[] { field }; b.possibleCharges = new[] { charge }; });
            shield = Make("shield", null, typeof(MeshRenderer)).renderer;
            shield.sharedMaterial = new Material();
            Add<BlazonSetter>(shield.gameObject, s => s.blazon = go.GetComponent<Blazon>());
        });
        // Two frames let the generator paint the blazon before the setter reads it.
        Engine.Run(2);
        var t = (Texture2D)shield.sharedMaterial.mainTexture;
        // Traced pixel by pixel: a white field under a black charge becomes primary, a black field
        // under a black charge becomes neutral, and the one white charge pixel stays white.
        Assert.Equal(new[] { primary, neutral, primary, Color.white }, t.GetPixels());
    }

    [Fact]
    public void RandomMaterialColourAndLabel()
    {
        var mats = new[] { new Material { name = "a" }, new Material { name = "b" } };
        GameObject thing = null, flash = null, label = null;
        Engine.Scene(() =>
        {
            thing = Make("thing", null, typeof(MeshRenderer));
            Add<RandomMaterial>(thing, r => r.possibleMaterials = mats);
            flash = Make("flash", null, typeof(GUITexture), typeof(RandomizeColor));
            label = Make("label", null, typeof(TextMesh));
            Add<Label3D>(label, l => l.text = "Hello");
        });
        // Eight frames give each randomising component time to run.
        Engine.Run(8);
        Assert.Contains(thing.renderer.sharedMaterial, mats);
        Color c = flash.GetComponent<GUITexture>().color;
        Assert.InRange(c.r, 0.1f, 0.9f);
        // The random colour stays within 0.1 to 0.9 in red and differs from plain grey.
        Assert.NotEqual(Color.gray, c);
        Assert.Equal("Hello", label.GetComponent<TextMesh>().text);
        // Label3D also turns the label to a yaw of 45 degrees.
        Assert.Equal(new Vector3(0, 45, 0), label.transform.eulerAngles);
    }
}
