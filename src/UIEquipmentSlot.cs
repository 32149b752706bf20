using UnityEngine;

/// <summary>
/// Equipment slot -- an item slot that's tied to the inventory.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	public InvEquipment equipment;
	public InvBaseItem.Slot slot;

	protected override InvGameItem observedItem
	{
		// Without equipment the slot shows empty, and Replace hands the item back unchanged.
		get { return (equipment != null) ? equipment.GetItem(slot) : null; }
	}

	protected override InvGameItem Replace (InvGameItem item)
	{
		return (equipment != null) ? equipment.Replace(slot, item) : item;
	}
}
