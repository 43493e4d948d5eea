using System;
using UnityEngine;

/// <summary>
/// Four slots of Items (null is empty); a change is shown through GUI_Inventory.
/// </summary>
[Serializable]
public class Inventory : MonoBehaviour
{
	public Item[] slots = new Item[4];
	public GUI_Inventory gui;

	/// <summary>
	/// Stacks the item onto one of the same type, else puts it in a free slot; false when full.
	/// The dude carries the item out of sight.
	/// </summary>
	public virtual bool Add(Item item, Dude dude)
	{
		int free = -1;
		for (int i = 0; i < slots.Length; i++)
		{
			if (slots[i] != null && slots[i].itemType == item.itemType)
			{
				slots[i].stackSize += item.stackSize;
				Destroy(item.gameObject);
				Changed();
				return true;
			}
			if (slots[i] == null && free < 0) free = i;
		}
		if (free < 0) return false;
		slots[free] = item;
		item.transform.parent = dude.transform;
		item.Show(false);
		Changed();
		return true;
	}

	/// <summary>
	/// Takes one of the item's stack out; the last one empties its slot.
	/// </summary>
	public virtual void Remove(Item item)
	{
		int i = Array.IndexOf(slots, item);
		if (i < 0) return;
		if (item.stackSize > 1)
		{
			item.stackSize--;
			Item one = (Item)Instantiate(item, item.transform.position, item.transform.rotation);
			one.stackSize = 1;
			slots[i] = one;
			one.transform.parent = item.transform.parent;
			one.Show(false);
			item.stackSize = 1;
		}
		else slots[i] = null;
		Changed();
	}

	void Changed()
	{
		if (gui == null) gui = FindObjectOfType(typeof(GUI_Inventory)) as GUI_Inventory;
		if (gui != null) gui.OnEquipmentChange(this);
	}
}
