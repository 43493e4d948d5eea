/*
 * Checks the bitmap font and sprite components together. BitmapFontManager reads the XML font
 * below, and a BitmapFontText writes one glyph child per visible character through a SpriteManager
 * that shares a 128×64 atlas with a SpriteRenderer and a SpriteObject. The test checks glyph names
 * and positions, the sprite count, UVs and quad sizes. After a second frame it checks the
 * orthographic camera setup.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FontTests : Scene
{
    /// <summary>
    /// Glyph A is 10×12 at the atlas origin, B is 8×8 at x 10, the space has only a 5-unit advance,
    /// and A followed by B kerns by -2.
    /// </summary>
    const string Xml = @"<?xml version=""1.0""?>
<font>
  <info face=""Test"" size=""16""/>
  <common lineHeight=""20"" base=""16"" scaleW=""128"" scaleH=""64""/>
  <chars count=""3"">
    <char id=""65"" x=""0"" y=""0"" width=""10"" height=""12"" xoffset=""1"" yoffset=""2"" xadvance=""11""/>
    <char id=""66"" x=""10"" y=""0"" width=""8"" height=""8"" xoffset=""0"" yoffset=""6"" xadvance=""9""/>
    <char id=""32"" x=""0"" y=""0"" width=""0"" height=""0"" xoffset=""0"" yoffset=""0"" xadvance=""5""/>
  </chars>
  <kernings count=""1""><kerning first=""65"" second=""66"" amount=""-2""/></kernings>
</font>";

    [Fact]
    public void BitmapFontTextWritesGlyphSpritesThroughTheSpriteManager()
    {
        SpriteManager sprites = null;
        GameObject text = null, single = null, obj = null, cam = null;
        Engine.Scene(() =>
        {
            var fonts = Make("fonts");
            sprites = fonts.AddComponent<SpriteManager>();
            var atlas = new Texture2D(128, 64);
            sprites.material = new Material { mainTexture = atlas };
            var mgr = Add<BitmapFontManager>(fonts, m => m.fontXML = new TextAsset(Xml));
            text = Make("score");
            // The text sits at 0.1, 0.25 of the screen; on 800×600 that is the 80 and 150 in the
            // expected positions.
            text.transform.position = new Vector3(0.1f, 0.25f, 0);
            Add<BitmapFontText>(text, t => { t.mgr = mgr; t.text = "A B"; });
            single = Make("ship");
            single.transform.localScale = new Vector3(2, 2, 1);
            Add<SpriteRenderer>(single, s => { s.spriteManager = sprites; s.left = 0; s.bottom = 64; s.width = 32; s.height = 64; });
            obj = Make("rock");
            Add<SpriteObject>(obj, s => { s.spriteManager = sprites; s.width = 16; s.height = 16; });
            cam = Make("cam", null, typeof(Camera), typeof(Orthographic));
        });
        Engine.Frame();
        var glyphs = text.transform.Cast<Transform>().ToList();
        Assert.Equal(new[] { "Glyph \"A\"", "Glyph \"B\"" }, glyphs.Select(g => g.name));
        // x: pen + xoffset + 80 + half the width; y: the glyphs' bottom edges meet on the baseline,
        // 600 - 150 - (yoffset + height), and each is centred half its height above it
        Assert.Equal(new Vector3(1 + 80 + 5, 600 - 150 - 14 + 6, 0), glyphs[0].localPosition);
        // B's pen is A's advance 11 plus the space's 5, giving 16; kerning does not apply because
        // the space stands between A and B.
        Assert.Equal(new Vector3(16 + 80 + 4, 600 - 150 - 14 + 4, 0), glyphs[1].localPosition);
        // Four sprites: the two glyphs, the ship and the rock; the space produces no sprite.
        Assert.Equal(4, sprites.sprites.Count);
        // UV v counts from the atlas bottom, so B's 8-pixel-tall cell at the top gives a lower
        // edge of 1 - 8/64.
        Assert.Equal(new Vector2(10 / 128f, 1 - 8 / 64f), sprites.sprites[2].lowerLeftUV);
        var quad = sprites.mesh.vertices.Skip(12).Take(4).ToArray();
        Assert.Equal(1f, quad[2].x - quad[0].x, 4);
        Assert.Equal(2f, quad[0].y - quad[1].y, 4);
        Assert.Equal(new Vector2(16 / 128f, 16 / 64f), sprites.sprites[0].uvDimensions);

        // The camera is set up on the second frame: orthographic with size 300, centred at 400,
        // 300.
        Engine.Frame();
        Assert.True(cam.camera.orthographic);
        Assert.Equal(300f, cam.camera.orthographicSize);
        Assert.Equal(new Vector3(400, 300, -1), cam.transform.position);
    }
}
