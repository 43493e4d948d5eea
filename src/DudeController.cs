using UnityEngine;

/// <summary>
/// Moves its Dude by the player's axes, "Horizontal_" and "Vertical_" + humanPlayer.
/// </summary>
[AddComponentMenu("DudeWorld/Dude Controller")]
public class DudeController : MonoBehaviour {
	public int humanPlayer = 1;

	private Dude dude;
	private SwordzDude swordz;

	void Start()
	{
		dude = GetComponent<Dude>();
		swordz = GetComponent<SwordzDude>();
	}

	void Update()
	{
		if (swordz != null && swordz.isDisabled) return;
		Vector3 direction = new Vector3(Input.GetAxis("Horizontal_" + humanPlayer), 0, Input.GetAxis("Vertical_" + humanPlayer));
		if (direction.magnitude > 0.1f) {
			dude.RawMovement(direction, true);
		}
	}
}
