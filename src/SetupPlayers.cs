/*
 * Holds inspector references to a player GUI and a start point, plus a settings field.
 */
using UnityEngine;

public class SetupPlayers : MonoBehaviour {
    public Transform playerGUI;
    public Transform playerStart;
    private GameSettings settings;
}
