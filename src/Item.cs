using System;
using UnityEngine;

/// <summary>
/// Something a dude carries in its Inventory and takes in hand to use.
/// </summary>
[Serializable]
public class Item : MonoBehaviour
{
	public string itemType;
	public Texture2D icon;
	public int stackSize = 1;

	/// <summary>
	/// The dude takes the item in hand; a Weapon on it fires for that dude.
	/// </summary>
	public virtual void OnUse(Dude dude)
	{
		dude.OnUnEquip();
		dude.equippedItem = this;
		transform.parent = dude.transform;
		transform.localPosition = new Vector3(0, 0.5f, 0.5f);
		transform.localRotation = Quaternion.identity;
		Show(true);
		Weapon weapon = (Weapon)GetComponent(typeof(Weapon));
		if (weapon != null) weapon.owner = dude;
	}

	/// <summary>
	/// A carried item stays active, so that it still gets messages, but is drawn only in hand.
	/// </summary>
	public virtual void Show(bool visible)
	{
		foreach (Renderer r in GetComponentsInChildren(typeof(Renderer))) r.enabled = visible;
	}
}
