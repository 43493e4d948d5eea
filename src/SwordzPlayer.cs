using UnityEngine;

/// <summary>
/// Turns a player's buttons into the SwordzDude's messages: "Attack_", "Block_", "Dodge_",
/// "Grab_" and "Sprint_" + humanPlayer; in single player the left mouse button also attacks and
/// the right one blocks.
/// </summary>
[AddComponentMenu("DudeWorld/Swordz Player")]
public class SwordzPlayer : MonoBehaviour
{
	public static int simultaneousAttackers = 2;

	public int humanPlayer = 1;
	public bool mouseControls;

	void Update()
	{
		string n = humanPlayer.ToString();
		if (Input.GetButtonDown("Attack_" + n) || (mouseControls && Input.GetMouseButtonDown(0))) {
			SendMessage("OnAttack");
		}
		if (Input.GetButtonDown("Block_" + n) || (mouseControls && Input.GetMouseButtonDown(1))) {
			SendMessage("OnBlock");
		}
		if (Input.GetButtonUp("Block_" + n) || (mouseControls && Input.GetMouseButtonUp(1))) {
			SendMessage("OnBlockEnd");
		}
		if (Input.GetButtonDown("Dodge_" + n)) {
			SendMessage("OnDodge");
		}
		if (Input.GetButtonDown("Grab_" + n)) {
			SendMessage("OnGrab");
		}
		if (Input.GetButtonDown("Sprint_" + n)) {
			SendMessage("OnSprint", SendMessageOptions.DontRequireReceiver);
		}
		if (Input.GetButtonUp("Sprint_" + n)) {
			SendMessage("OnSprintEnd", SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnTokenPickup(int amount)
	{
		Director.GetSingleton().AddTokens(amount);
	}

	/// <summary>
	/// A fall puts the player back at the camera's centre, as the Director does with strays.
	/// </summary>
	void OnFall()
	{
		SmoothCoOpFollow follow = FindObjectOfType(typeof(SmoothCoOpFollow)) as SmoothCoOpFollow;
		if (follow != null) {
			transform.position = follow.center + Vector3.up * 0.5f;
		}
	}
}
