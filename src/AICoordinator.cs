/*
 * Exposes a public list of player GameObjects and has no behaviour of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class AICoordinator : MonoBehaviour {

	public List<GameObject> players;
}
