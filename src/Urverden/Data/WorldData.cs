/*
 * Serializable world record holding a generation seed and a game time.
 */
using UnityEngine;

namespace Urverden.Data {
public class WorldData : SerializedData.BaseData {

    public int seed;

    public long time;

}
}
