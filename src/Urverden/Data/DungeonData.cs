using UnityEngine;
using System.Collections.Generic;

namespace Urverden.Data {

/**
 * Simple serialized data containing the information
 * necessary to reconstruct a dungeon from data.
 */
public class DungeonData : SerializedData.BaseData {

    public string name;
    /// <summary>
    /// Same uint type as SiteData.id.
    /// </summary>
    public uint siteId;

    // the floor the player is currently on
    public int currentFloor = 1;

    // the last visited floor
    public int lastFloor;

    // the generatedFloors
    public List<FloorData> floors;

}
}
