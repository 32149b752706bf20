/// <summary>
/// How many of a car the player owns, as the inbox server counts it for gifting.
/// </summary>
public class InventoryItem
{
	public string produdctID;
	public int quantity;
}
