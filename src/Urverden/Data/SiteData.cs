/*
 * Serializable site record; siteType selects the scene OverworldController loads on entry.
 */
using UnityEngine;

namespace Urverden.Data {
public class SiteData : SerializedData.BaseData {

    public uint id;
    public string name;
    public int[] position;
    public string siteType;
    public DungeonData dungeon;

}
}
