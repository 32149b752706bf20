/*
 * Plain data for a team whose members are keyed by id; isMember looks up that dictionary, so
 * Members must not be null.
 */
using UnityEngine;
using System.Collections.Generic;

public class Team{
	public string Id;
	public string Name;
	public string OwnerId;
	public Dictionary<string, TeamMember> Members;
	public string Location;
	public int MaxMembersAllowed;
	public float TotalScore;
	public double CreatedAt;
	public double LastPlayedAt;

	public bool isMember(string id){
		return Members.ContainsKey(id);
	}
}
