// Stand-in for the BitmapFont Unity script, which can't be had: parses an AngelCode BMFont XML
// file and lays out the glyphs of a string. Written from its caller, BitmapFontManager.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

public class BitmapFont
{
    public class Sprite
    {
        public char c;
        public float x, y;
        public Rect texCoords;
    }

    class Glyph { public Rect rect; public float xoffset, yoffset, xadvance; }

    readonly Dictionary<char, Glyph> glyphs = new Dictionary<char, Glyph>();
    readonly Dictionary<string, float> kernings = new Dictionary<string, float>();
    readonly float lineHeight, offsetX, offsetY;

    public BitmapFont(string xml, float offsetX, float offsetY)
    {
        this.offsetX = offsetX; this.offsetY = offsetY;
        var font = XDocument.Parse(xml).Root;
        lineHeight = Num(font.Element("common"), "lineHeight");
        foreach (var ch in font.Descendants("char"))
            glyphs[(char)(int)Num(ch, "id")] = new Glyph
            {
                rect = new Rect(Num(ch, "x"), Num(ch, "y"), Num(ch, "width"), Num(ch, "height")),
                xoffset = Num(ch, "xoffset"), yoffset = Num(ch, "yoffset"), xadvance = Num(ch, "xadvance")
            };
        foreach (var k in font.Descendants("kerning"))
            kernings[(char)(int)Num(k, "first") + "" + (char)(int)Num(k, "second")] = Num(k, "amount");
    }

    static float Num(XElement e, string attribute)
    {
        var a = e == null ? null : e.Attribute(attribute);
        return a == null ? 0f : float.Parse(a.Value, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// One sprite per drawn glyph, placed from the pen at (x, y); y counts down a line per newline.
    /// A sprite's y is the glyph's bottom edge, counted down from the pen, as AddText reads it.
    /// </summary>
    public List<Sprite> GetSprites(string text, float x, float y)
    {
        var result = new List<Sprite>();
        float penX = x, penY = y;
        char previous = '\0';
        foreach (char c in text)
        {
            if (c == '\n') { penX = x; penY += lineHeight; previous = '\0'; continue; }
            Glyph g;
            if (!glyphs.TryGetValue(c, out g)) continue;
            float kern;
            if (kernings.TryGetValue(previous + "" + c, out kern)) penX += kern;
            if (g.rect.width > 0 && g.rect.height > 0)
                result.Add(new Sprite { c = c, x = penX + g.xoffset + offsetX, y = penY + g.yoffset + g.rect.height + offsetY, texCoords = g.rect });
            penX += g.xadvance;
            previous = c;
        }
        return result;
    }
}
