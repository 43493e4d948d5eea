// Stand-in for the SpriteManager Unity script, which can't be had: sprites as quads of one shared
// mesh, with pixel to UV conversions, size, colour and hiding. Written from its callers.
using System.Collections.Generic;
using UnityEngine;

public class Sprite
{
    internal SpriteManager manager;
    internal int index;
    internal float width, height;
    internal bool isHidden;
    internal Color color = Color.white;
    public GameObject client { get; internal set; }
    public Vector2 lowerLeftUV, uvDimensions;
    public bool hidden { get { return isHidden; } set { isHidden = value; Transform(); } }
    public void SetColor(Color c) { color = c; manager.Rebuild(); }
    public void SetSizeXY(float w, float h) { width = w; height = h; Transform(); }
    /// <summary>Moves the quad to its client's position; a hidden sprite has no area.</summary>
    public void Transform() { manager.Rebuild(); }
}

public class SpriteManager : MonoBehaviour
{
    public Material material;
    public List<Sprite> sprites = new List<Sprite>();
    public Mesh mesh = new Mesh();

    int textureWidth { get { return material != null && material.mainTexture != null ? material.mainTexture.width : 256; } }
    int textureHeight { get { return material != null && material.mainTexture != null ? material.mainTexture.height : 256; } }

    /// <summary>Pixel coordinates count down from the top of the texture; UVs count up from the bottom.</summary>
    public Vector2 PixelCoordToUVCoord(int x, int y) { return new Vector2(x / (float)textureWidth, 1f - y / (float)textureHeight); }
    public Vector2 PixelSpaceToUVSpace(int w, int h) { return new Vector2(w / (float)textureWidth, h / (float)textureHeight); }

    /// <summary>
    /// The billboarded argument is ignored here, so no sprite turns to face the camera, unlike the
    /// SpriteManager script, whose billboarded sprites do.
    /// </summary>
    public Sprite AddSprite(GameObject client, float width, float height, int left, int bottom, int pixelWidth, int pixelHeight, bool billboarded)
    {
        var s = new Sprite
        {
            manager = this, index = sprites.Count, client = client, width = width, height = height,
            lowerLeftUV = PixelCoordToUVCoord(left, bottom), uvDimensions = PixelSpaceToUVSpace(pixelWidth, pixelHeight)
        };
        sprites.Add(s);
        Rebuild();
        return s;
    }

    internal void Rebuild()
    {
        var verts = new Vector3[sprites.Count * 4];
        var uvs = new Vector2[sprites.Count * 4];
        var cols = new Color[sprites.Count * 4];
        var tris = new int[sprites.Count * 6];
        foreach (var s in sprites)
        {
            // Only the client's position places the quad in this stub, so its rotation and scale
            // are ignored, unlike the SpriteManager script, which applies the client's whole
            // transform.
            Vector3 c = s.client.transform.position;
            float hw = s.isHidden ? 0 : s.width / 2, hh = s.isHidden ? 0 : s.height / 2;
            int v = s.index * 4;
            verts[v] = c + new Vector3(-hw, hh, 0); verts[v + 1] = c + new Vector3(-hw, -hh, 0);
            verts[v + 2] = c + new Vector3(hw, -hh, 0); verts[v + 3] = c + new Vector3(hw, hh, 0);
            Vector2 ll = s.lowerLeftUV, d = s.uvDimensions;
            uvs[v] = ll + new Vector2(0, d.y); uvs[v + 1] = ll; uvs[v + 2] = ll + new Vector2(d.x, 0); uvs[v + 3] = ll + d;
            for (int k = 0; k < 4; k++) cols[v + k] = s.color;
            int t = s.index * 6;
            tris[t] = v; tris[t + 1] = v + 3; tris[t + 2] = v + 1; tris[t + 3] = v + 3; tris[t + 4] = v + 2; tris[t + 5] = v + 1;
        }
        mesh.vertices = verts; mesh.uv = uvs; mesh.colors = cols; mesh.triangles = tris;
    }
}
