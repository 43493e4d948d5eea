using UnityEngine;

namespace Urverden.Data {

public class RoomData : SerializedData.BaseData {

    public string roomTypeName;

    /// <summary>
    /// Integer array, like the other serialized positions.
    /// </summary>
    public int[] position;

    // main rotation
    public int yRotation;

    // side room rotation
    public int sideRoomRot;
}
}
