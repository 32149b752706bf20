/*
 * Data shapes for player profile, user report, score list, club update and member name replies.
 * Each one carries an error string beside its result fields.
 */
#region using

using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;


#endregion

public class PlayerInfoReply
{
	public string name;
	public string avatar_url;
	public string country_code;
	public string error;
}

public class UserReportReply
{
	public string message;
	public string error;
}

public class GetScorePlayer3 {
	public string name;
	public int score;
	public string guid;
	public string country_code;
}

/// <summary>
/// Wraps a list of scores, each with name, score, guid and country code.
/// </summary>
public class GetScoreResult
{
	public List<GetScorePlayer3> scores;
	public string error;
}

/// <summary>
/// All times and the refresh interval are kept as strings, so callers must parse them before use.
/// </summary>
public class DriftClubUpdateReply
{
	public string eventImageTime;
	public string updateTime;
	public string refreshInterval;
	public string error;
}

public class ClubMemberNameReply
{
	public string message;
	public string error;
}
