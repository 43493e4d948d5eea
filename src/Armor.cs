/*
 * Starts each armor at full health, copied from maxHealth on Start.
 */
using UnityEngine;

public class Armor : MonoBehaviour {
    public int maxHealth = 10;

    public int Health { get; private set; }

    void Start() {
        Health = maxHealth;
    }
}
