// Stand-in for NGUI 2.x's inventory example types (InvBaseItem, InvGameItem, InvEquipment, InvDatabase, UIItemSlot, UIItemStorage): plain holders.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InvBaseItem
{
	public enum Slot { None }

	public int id16;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}

[System.Serializable]
public class InvGameItem
{
	public enum Quality { }

	public Quality quality;
	public int itemLevel = 1;

	internal InvBaseItem baseItem;

	public InvGameItem(int id, InvBaseItem bi) { baseItem = bi; }
}

// Items worn, one per slot.
public class InvEquipment : MonoBehaviour
{
	Dictionary<InvBaseItem.Slot, InvGameItem> mItems = new Dictionary<InvBaseItem.Slot, InvGameItem>();

	// Puts the item in its base item's slot and returns what was there (or the item when it can't be worn).
	public InvGameItem Equip(InvGameItem item)
	{
		if (item == null || item.baseItem == null) return item;
		return Replace(item.baseItem.slot, item);
	}

	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		if (item != null && (item.baseItem == null || item.baseItem.slot != slot)) return item;
		InvGameItem prev = GetItem(slot);
		mItems[slot] = item;
		return prev;
	}

	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		InvGameItem item;
		return mItems.TryGetValue(slot, out item) ? item : null;
	}
}

public class InvDatabase : MonoBehaviour
{
	public List<InvBaseItem> items = new List<InvBaseItem>();

	// Every database in the scene.
	public static InvDatabase[] list { get { return FindObjectsOfType<InvDatabase>(); } }

	public static InvBaseItem FindByID(int id)
	{
		foreach (InvDatabase db in list)
			foreach (InvBaseItem item in db.items)
				if (item.id16 == id) return item;
		return null;
	}
}

public abstract class UIItemSlot : MonoBehaviour
{
	protected abstract InvGameItem observedItem { get; }
	protected abstract InvGameItem Replace(InvGameItem item);
}

public class UIItemStorage : MonoBehaviour
{
	List<InvGameItem> mItems = new List<InvGameItem>();

	public InvGameItem GetItem(int slot) { return slot >= 0 && slot < mItems.Count ? mItems[slot] : null; }

	public InvGameItem Replace(int slot, InvGameItem item)
	{
		if (slot < 0) return item;
		while (mItems.Count <= slot) mItems.Add(null);
		InvGameItem prev = mItems[slot];
		mItems[slot] = item;
		return prev;
	}
}
