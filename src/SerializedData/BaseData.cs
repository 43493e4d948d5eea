using System.IO;
using LitJson;
using UnityEngine;

namespace SerializedData {

/// <summary>
/// Base of every saved record: public fields go to and from JSON files through LitJson.
/// </summary>
public class BaseData {

    public static T LoadFromFile<T>(string path) {
        return Load<T>(File.ReadAllText(path));
    }

    public static T Load<T>(string json) {
        return JsonMapper.ToObject<T>(json);
    }

    /// <summary>
    /// Writes this record as JSON, making the folder when it is missing.
    /// </summary>
    public void SaveToFile(string path) {
        string folder = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(folder)) {
            Directory.CreateDirectory(folder);
        }
        File.WriteAllText(path, JsonMapper.ToJson(this));
    }

    /// <summary>
    /// The whole-number cell [x, z] that holds the point. A point a hair below a whole number,
    /// such as 14.9999 from a turned room, still counts as that number.
    /// </summary>
    public static int[] StoreFakeVector2(Vector3 v) {
        return new int[] { (int)Mathf.Floor(v.x + 0.001f), (int)Mathf.Floor(v.z + 0.001f) };
    }

    public static Vector3 ConvertFakeVector2(int[] p) {
        return new Vector3(p[0], 0, p[1]);
    }

    /// <summary>
    /// Undoes MapData.StoreMap, which keeps a value as whole hundredths.
    /// </summary>
    public static float ConvertFakeFloat(int v) {
        return v / 100f;
    }
}
}
