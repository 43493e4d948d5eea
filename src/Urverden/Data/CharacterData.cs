/*
 * Serializable save record for one character: identity, stats, inventory, equipment, world grid
 * position and game time in ticks. The filename property builds the save path from the name, so
 * renaming a character changes its path.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Urverden.Data {
public class CharacterData : SerializedData.BaseData {

    public int gender = Gender.Man;
    public string name;
    public bool dead = false;

    public int[] worldPosition;
    public Dictionary<string, int> stats;

    public string[] skillTrees;
    public Dictionary<string, string> inventory;
    public string[] equipped = new string[3];
    public string[] slots = new string[4];

    public long time;

    public string filename {
        get {
            return string.Format("../Save/character_{0}.json", this.name);
        }
    }
    
}
}
