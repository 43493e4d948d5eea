/*
 * Shows item icons on child slots: each OnEquipmentChange overload maps a list of item names onto
 * numbered slot paths, and SetIcon loads the named icon from Resources and tints it, or clears the
 * slot when no name is given.
 */
using UnityEngine;

public class GUI_Inventory : MonoBehaviour {
	
	public void OnEquipmentChange(Inventory inventory)
	{
		if (inventory.slots != null) {
			// Four inventory slots: index 0 goes to "inventory/slot_1/item" and index 3 to
			// "inventory/slot_4/item"; a null slot clears its icon.
			for (int i=0; i<4; i++) {
				string icon_name = null;
				if (inventory.slots[i] != null) {
					icon_name = inventory.slots[i].itemType;
				}
				SetIcon("inventory/slot_" + (i+1) + "/item", icon_name);
			}
		}
	}
	
	public void OnEquipmentChange(Urverden.Data.CharacterData data)
	{
		if (data.equipped != null) 
		{
			for (int i=0; i<3; i++) {
				SetIcon("equip/slot_" + (i+1) + "/item", data.equipped[i]);
			}	
		}
		// Slot 1 is drawn again from equipped[0] in black, over the gray icon the loop just set
		// there.
		if (data.equipped != null && data.equipped[0] != null) {
			SetIcon("equip/slot_1/item", data.equipped[0], Color.black);
		}
	}
	
	public void SetIcon(string location, string icon_name)
	{
		SetIcon(location, icon_name, Color.gray);
	}
	
	public void SetIcon(string location, string icon_name, Color color) 
	{
		Transform slot = transform.Find(location);
		if (!string.IsNullOrEmpty(icon_name)) {
			Texture2D texture = Resources.Load("Icons/" + icon_name) as Texture2D;
			// A name with no matching icon shows the "null" icon instead of an empty slot.
			if (texture == null) { texture = Resources.Load("Icons/null") as Texture2D; }
			slot.guiTexture.texture = texture;
			slot.guiTexture.color = color;
		} else {
			slot.guiTexture.texture = null;
		}
	}

}
