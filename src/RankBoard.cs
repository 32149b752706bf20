/*
 * Fills a fixed set of RankItem rows from a ranked list and sets a header title and an optional
 * score. Each refresh first calls Awake to find unassigned header widgets by child name. Row m
 * shows list element Count - (m + 1), so the list is read from its end. Rows past the list's
 * length are cleared and hidden. The variants differ in the list type, the rank passed to each row
 * and what the score label shows.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankBoard : MonoBehaviour 
{
	public UITextureDynamic	clubBg;
	public UILabel		clubTitle;
	public UILabel		clubScore;
	
	public	RankItem[]	rankRows;

	
	public class RankedPlayer
	{
		/// <summary>
		/// Only the player field is read by RefreshBoardWith.
		/// </summary>
		public PhotonPlayer	player;
		public int	rank;
		public string	clubID;
	}
	
	void Awake()
	{
		if( clubBg == null )
		{
			clubBg	= utiles.findChildByName<UITextureDynamic>(transform, "header");
		}
		if( clubTitle == null )
		{
			clubTitle	= utiles.findChildByName<UILabel>(transform, "Club_Name");
		}
		if( clubScore == null )
		{
			clubScore	= utiles.findChildByName<UILabel>(transform, "Club_Rank");
		}
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	public void Clear()
	{
		foreach( RankItem item in rankRows )
		{
			item.Clear();
		}
	}
	
	public void RefreshBoardWithTime(string headerTitle, List<PhotonPlayer> rankList)
	{
		// Awake is repeated so lookups happen even when a refresh runs before the board's own
		// Awake.
		Awake ();
		
		if( clubTitle != null )
			clubTitle.text	= headerTitle;
		if( clubScore != null )
			clubScore.text	= string.Empty;
		
		for (int m = 0; m < rankRows.Length; m++)
		{	
			if (m >= rankList.Count)
			{
				rankRows[m].Clear();
				rankRows[m].gameObject.SetActive(false);
				continue;
			}
			rankRows[m].gameObject.SetActive(true);
			
			// Example: with 10 entries and 8 rows, rows show indices 9 down to 2; entries 0 and 1
			// are not shown.
			int pos0 = rankList.Count-(m+1);
			PhotonPlayer player = rankList[pos0];
			rankRows[m].SetupWithTime(player,m+1);	
		}
	}
	
	public void RefreshBoardWithTeam(string headerTitle, List<PhotonPlayer> rankList,int score)
	{
		Awake();
		// A header containing "red", in any case, tints the background; otherwise its colour is
		// left as before, and the header child must exist.
		if(headerTitle.ToLower().Contains("red"))
			clubBg.TextureColor = Color.red;

		if( clubTitle != null )
			clubTitle.text	= headerTitle;
		
		for (int m = 0; m < rankRows.Length; m++)
		{	
			if (m >= rankList.Count)
			{
				rankRows[m].Clear();
				rankRows[m].gameObject.SetActive(false);
				continue;
			}
			rankRows[m].gameObject.SetActive(true);
			
			int pos0 = rankList.Count-(m+1);
			PhotonPlayer player = rankList[pos0];
			// A rank of -1 means team rows show no position.
			rankRows[m].Setup(player,-1);	
		}
		// Shows the given team score, not a sum of rows.
		if( clubScore != null )
			clubScore.text = score.ToString();
	}
	
	public void RefreshBoardWith(string headerTitle, List<PhotonPlayer> rankList,bool showTotalScore,bool clubsMatch = false)
	{
		Awake ();
		
		if( clubTitle != null )
			clubTitle.text	= headerTitle;
		
		int totalScore = 0;
		for (int m = 0; m < rankRows.Length; m++)
		{	
			if (m >= rankList.Count)
			{
				rankRows[m].Clear();
				rankRows[m].gameObject.SetActive(false);
				continue;
			}
			rankRows[m].gameObject.SetActive(true);
			
			int pos0 = rankList.Count-(m+1);
			PhotonPlayer player = rankList[pos0];
			// Setup returns a value that is summed for the total; clubsMatch passes -1 instead of
			// the position.
			totalScore +=rankRows[m].Setup(player,clubsMatch?-1:m+1);	
		}
		
		if( clubScore != null )
		{
			if (showTotalScore)
			{
				clubScore.text = totalScore.ToString();
			}
			else
			{
				clubScore.text = string.Empty;
			}
		}
	}
	
	public void RefreshBoardWith(string headerTitle, List<RankedPlayer> rankList,bool showTotalScore,bool clubsMatch = false)
	{
		Awake ();
		
		if( clubTitle != null )
			clubTitle.text	= headerTitle;
		
		int totalScore = 0;
		for (int m = 0; m < rankRows.Length; m++)
		{	
			if (m >= rankList.Count)
			{
				rankRows[m].Clear();
				rankRows[m].gameObject.SetActive(false);
				continue;
			}
			rankRows[m].gameObject.SetActive(true);
			
			int pos0 = rankList.Count-(m+1);
			RankedPlayer info = rankList[pos0];
			PhotonPlayer player = info.player;
			// Same as the previous overload, but reads the player out of each RankedPlayer.
			totalScore += rankRows[m].Setup(player,clubsMatch?-1:m+1);	
		}
		
		if( clubScore != null )
		{
			if (showTotalScore)
			{
				clubScore.text = totalScore.ToString();
			}
			else
			{
				clubScore.text = string.Empty;
			}
		}
	}
	
	public void RefreshBoardWith(string headerTitle, FollowCone.AIPlayerInfo[] rankList, bool showTotalScore = false)
	{
		Awake ();
		
		if( clubTitle != null )
			clubTitle.text	= headerTitle;
		
		int totalScore = 0;
		for (int m = 0; m < rankRows.Length; m++)
		{	
			if (m >= rankList.Length)
			{
				rankRows[m].Clear();
				rankRows[m].gameObject.SetActive(false);
				continue;
			}
			rankRows[m].gameObject.SetActive(true);
			
			int pos0 = rankList.Length-(m+1);
			FollowCone.AIPlayerInfo player = rankList[pos0];
			// AI rows always get their position m + 1.
			totalScore +=rankRows[m].Setup(player,m+1);	
		}
		
		if( clubScore != null )
		{
			if (showTotalScore)
			{
				clubScore.text = totalScore.ToString();
			}
			else
			{
				clubScore.text = string.Empty;
			}
		}
	}
}
