/*
 * Data record for a chat group: id, name, owner, member ids, member cap and last-update time.
 */
using System.Collections.Generic;
using LitJson;

public class Group
{
	public string GroupId;

	public string GroupName;

	public string Owner;

	public List<string> Members;

	public int MaxLimit;

	public string LastUpdated;
}
