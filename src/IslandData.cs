using System;
using UnityEngine;

/// <summary>
/// An island a boat can anchor at; the boat's landing party goes ashore at landingSpot.
/// </summary>
[Serializable]
public class IslandData : MonoBehaviour
{
	public Transform landingSpot;
	public GameObject party;

	/// <summary>
	/// Puts the SailboatController's dudePrefab ashore, once.
	/// </summary>
	public virtual void LandParty()
	{
		if (party != null) return;
		SailboatController boat = (SailboatController)FindObjectOfType(typeof(SailboatController));
		Vector3 spot = landingSpot != null ? landingSpot.position : transform.position;
		party = (GameObject)Instantiate(boat.dudePrefab, spot, Quaternion.identity);
	}
}
