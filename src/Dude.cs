using UnityEngine;

/// <summary>
/// Anything that walks: moves and faces through its CharacterController when it has one, carries
/// the knockback still acting on it, and handles the item in its hand.
/// </summary>
[AddComponentMenu("DudeWorld/Dude")]
public class Dude : MonoBehaviour
{
	public float moveSpeed = 5f;
	public int team;
	public float grabDistance = 1.5f;
	/// <summary>How fast knockback dies away, per second.</summary>
	public float forceDecay = 8f;

	public Item equippedItem;

	private Vector3 force = Vector3.zero;
	private CharacterController controller;

	void Start()
	{
		controller = GetComponent<CharacterController>();
	}

	public void RawMovement(Vector3 direction, bool align)
	{
		Move(direction * moveSpeed * Time.deltaTime);
		if (align) {
			Look(direction);
		}
	}

	void Move(Vector3 motion)
	{
		if (controller != null) {
			controller.Move(motion);
		} else {
			transform.position += motion;
		}
	}

	/// <summary>
	/// Faces the direction on the ground plane; a zero direction keeps the facing.
	/// </summary>
	public void Look(Vector3 direction)
	{
		direction.y = 0;
		if (direction != Vector3.zero) {
			transform.LookAt(transform.position + direction);
		}
	}

	public Vector3 GetForce()
	{
		return force;
	}

	public void AddForce(Vector3 push)
	{
		force += push;
	}

	void FixedUpdate()
	{
		if (force == Vector3.zero) return;
		Move(force * Time.deltaTime);
		force *= Mathf.Max(0f, 1f - forceDecay * Time.deltaTime);
		if (force.magnitude < 0.1f) {
			force = Vector3.zero;
		}
	}

	/// <summary>
	/// Grabs what is nearest within reach: a pickup gets OnGrabbed, a loose Item goes into the
	/// Inventory.
	/// </summary>
	public void OnGrab()
	{
		Component nearest = null;
		float best = grabDistance;
		foreach (System.Type type in new System.Type[] { typeof(MeleeWeaponPickup), typeof(ItemPickup), typeof(Item) }) {
			foreach (Component c in FindObjectsOfType(type)) {
				Item item = c as Item;
				if (item != null && item.transform.parent != null) continue;
				float distance = Vector3.Distance(c.transform.position, transform.position);
				if (distance <= best) {
					best = distance;
					nearest = c;
				}
			}
		}
		if (nearest is Item) {
			Inventory inventory = GetComponent<Inventory>();
			if (inventory != null) inventory.Add((Item)nearest, this);
		} else if (nearest != null) {
			nearest.SendMessage("OnGrabbed", this);
		}
	}

	public void OnUseItem()
	{
		if (equippedItem != null) {
			equippedItem.SendMessage("OnFire", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Puts the held item away; it stays in the Inventory.
	/// </summary>
	public void OnUnEquip()
	{
		if (equippedItem != null) {
			equippedItem.Show(false);
			equippedItem = null;
		}
	}

	/// <summary>
	/// Leaves the held item at the dude's feet, out of the Inventory.
	/// </summary>
	public void OnDropItem()
	{
		if (equippedItem == null) return;
		Item item = equippedItem;
		equippedItem = null;
		Inventory inventory = GetComponent<Inventory>();
		if (inventory != null) inventory.Remove(item);
		item.transform.parent = null;
		Vector3 feet = transform.position;
		feet.y = 0;
		item.transform.position = feet;
		item.Show(true);
	}
}
