/*
 * Serializable record of a player's skill points and skill tree names.
 */
using UnityEngine;

namespace Urverden.Data {
public class PlayerData : SerializedData.BaseData {

    public int skillPoints;

    public string[] skillTrees;
}
}
