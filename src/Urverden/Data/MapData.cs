/*
 * Converts a flat array of integer pixel values into a 2D float map, and turns a texture's pixels
 * into integers.
 */
using UnityEngine;

namespace Urverden.Data {
public class MapData : SerializedData.BaseData {

    public int width;
    public int height;
    public int[] heightPixels;

    public float[,] LoadMap() {
        int width = this.width;
        int height = this.height;

        float[,] map = new float[width, height];
        int x, y;

        int pixel = 0;
        // The index runs row-major, so pixel equals y * width + x, and heightPixels needs width *
        // height entries.
        for (y = 0; y < height; ++y) {
            for (x = 0; x < width; ++x) {
                map[x, y] = SerializedData.BaseData.ConvertFakeFloat(heightPixels[pixel]);
                pixel += 1;
            }
        }
        return map;
    }

    public int[] StoreMap(Texture2D texture) {
        Color[] imageMap = texture.GetPixels();
        int[] map = new int[imageMap.Length];

        for (int i = 0; i < map.Length; ++i) {
            // Keeps the red channel scaled by 100 and truncated, so 0.456 becomes 45.
            map[i] = (int)(imageMap[i].r * 100f);
        }
        return map;
    }
}
}
