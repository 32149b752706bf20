using UnityEngine;

/// <summary>
/// Storage slot -- an item slot that's tied to the inventory.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Storage Slot")]
public class UIStorageSlot : UIItemSlot
{
	public UIItemStorage storage;
	public int slot;

	protected override InvGameItem observedItem
	{
		// Without storage the slot shows empty, and Replace hands the item back unchanged.
		get { return (storage != null) ? storage.GetItem(slot) : null; }
	}

	protected override InvGameItem Replace (InvGameItem item)
	{
		return (storage != null) ? storage.Replace(slot, item) : item;
	}
}
