/*
 * Plain data record for one team member's id, name and score.
 */
using UnityEngine;

public class TeamMember
{
    public string Id;
    public string Name;
    public float TotalScore;
    public double LastPlayedAt;
}
