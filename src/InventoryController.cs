/*
 * Turns one human player's buttons and stick into movement and inventory actions on a sibling Dude
 * and Inventory. Every input name gets the player number as a suffix, so humanPlayer 2 reads
 * "Fire1_2". While Fire1 is held, OnGUI draws up to four slots around the character, and a stick
 * push in Update uses the slot in that direction. The itemUsed flag blocks any further use and
 * hides the slots until Fire1 is released.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;

[Serializable]
public class InventoryController : MonoBehaviour
{
	public int humanPlayer;

	public bool cardinalMovement;

	public Wind wind;

	private Transform compass_needle;

	private Transform windex;

	private Vector3 forward;

	private Dude dude;

	private Inventory stash;

	/// <summary>
	/// Set when a slot is used during a Fire1 press, and cleared when Fire1 is released.
	/// </summary>
	private bool itemUsed;

	private Camera cam;

	public InventoryController()
	{
		forward = Vector3.forward;
	}

	public virtual void Start()
	{
		dude = (Dude)GetComponent(typeof(Dude));
		stash = (Inventory)GetComponent(typeof(Inventory));
		cam = Camera.main;
	}

	public virtual void OnGUI()
	{
		if (!Input.GetButton("Fire1_" + humanPlayer) || itemUsed) return;
		// Projects a point one unit above the character. The y is then flipped because screen
		// coordinates start at the bottom, while GUI coordinates start at the top.
		Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position + new Vector3(0, 1, 0));
		screenPos.y = Screen.height - screenPos.y;
		int size = 32;
		// Slots 0 to 3 sit above, right, below and left, matching the stick directions in
		// Update.
		Rect[] slotRects = new Rect[4]
		{
			new Rect(screenPos.x - size / 2, screenPos.y - size, size, size),
			new Rect(screenPos.x + size / 2, screenPos.y, size, size),
			new Rect(screenPos.x - size / 2, screenPos.y + size, size, size),
			new Rect(screenPos.x - size - size / 2, screenPos.y, size, size)
		};
		if (stash == null) return;
		// Only four rectangles exist, so this loop relies on the inventory having at most four
		// slots.
		for (int i = 0; i < stash.slots.Length; i++)
		{
			GUI.Box(slotRects[i], string.Empty);
			if (stash.slots[i] != null)
			{
				GUI.DrawTexture(slotRects[i], stash.slots[i].icon);
				if (stash.slots[i].stackSize > 1)
					GUI.Label(slotRects[i], RuntimeServices.op_Addition(string.Empty, stash.slots[i].stackSize));
			}
		}
	}

	public virtual void UseItem(int slotnum)
	{
		Item item = stash.slots[slotnum];
		if (item != null) item.gameObject.SendMessage("OnUse", dude);
		// Set even for an empty slot, so any stick push uses up the current Fire1 press.
		itemUsed = true;
	}

	public virtual void Update()
	{
		if (cardinalMovement && !Input.GetButton("Fire1_" + humanPlayer))
		{
			float horizontal = Input.GetAxis("Horizontal_" + humanPlayer);
			float vertical = Input.GetAxis("Vertical_" + humanPlayer);
			// The stick axes are scaled by how level the camera is. For example, a camera whose up
			// vector has y 0.7 turns a full vertical push of 1 into 0.7.
			horizontal = cam.transform.right.x * horizontal;
			vertical = cam.transform.up.y * vertical;
			// Forward is the flat direction from the camera to the character, so up on the stick
			// moves away from the camera.
			Vector3 camForward = transform.position - cam.transform.position;
			camForward.y = 0;
			camForward = camForward.normalized;
			Vector3 right = cam.transform.right;
			dude.RawMovement(right * horizontal + camForward * vertical, true);
		}
		if (Input.GetButton("Fire1_" + humanPlayer) && !itemUsed)
		{
			if (Input.GetAxis("Vertical_" + humanPlayer) > 0)
				UseItem(0);
			else if (Input.GetAxis("Horizontal_" + humanPlayer) > 0)
				UseItem(1);
			else if (Input.GetAxis("Vertical_" + humanPlayer) < 0)
				UseItem(2);
			else if (Input.GetAxis("Horizontal_" + humanPlayer) < 0)
				UseItem(3);
		}
		if (Input.GetButtonUp("Fire1_" + humanPlayer))
		{
			// Releasing Fire1 with the stick centred and no item used unequips the current item.
			if (Input.GetAxis("Horizontal_" + humanPlayer) == 0 && Input.GetAxis("Vertical_" + humanPlayer) == 0 && !itemUsed)
				dude.OnUnEquip();
			itemUsed = false;
		}
		else if (Input.GetButtonDown("Fire2_" + humanPlayer)) dude.OnUseItem();
		if (Input.GetButtonDown("Fire3_" + humanPlayer))
		{
			if (dude.equippedItem != null)
				dude.OnDropItem();
			else dude.OnGrab();
		}
	}

	public virtual void Main()
	{
	}
}
