/*
 * On click, builds an item from a random entry of the first database list and equips it with
 * random quality and level. Nothing happens if there is no equipment or the list has no items.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Click on this object to equip a random item.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		List<InvBaseItem> items = InvDatabase.list[0].items;
		if (items.Count == 0) return;
		int maxQuality = 12;

		int index = Random.Range(0, items.Count);
		InvBaseItem inv = items[index];
		// The list index is passed as the item ID.
		InvGameItem item = new InvGameItem(index, inv);
		item.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);
		item.itemLevel = NGUITools.RandomRange(inv.minItemLevel, inv.maxItemLevel);

		equipment.Equip(item);
	}
}
