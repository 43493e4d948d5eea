/*
 * Serializable continent description: generation seed, list of site files, and the height,
 * temperature and moisture maps.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Urverden.Data {
public class ContinentData : SerializedData.BaseData {

    public int seed;

    public List<string> siteFiles;

    public MapData heightMap;
    public MapData temperatureMap;
    public MapData moistureMap;
}
}
