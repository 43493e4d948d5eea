using UnityEngine;
using System.Collections.Generic;

namespace Urverden.Data {

/// <summary>
/// Serialized floor, holding the rooms it is made of.
/// </summary>
public class FloorData : SerializedData.BaseData {

    // a list of rooms
    public List<RoomData> rooms;
    
}
}
