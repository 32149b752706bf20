using UnityEngine;

/// <summary>
/// Tab of a leaderboard (LeaderBoardView2 or CompetitionBoard) for one kind of ranking: offset is
/// the page of rows that ranking fills, and the board shows the tab whose page is selected.
/// DoSelect marks ("selected" child) each tab whose type is the one its board shows.
/// </summary>
public class leaderBoardDifficultyButton2 : MonoBehaviour
{
	public LeaderBoardView2.LeaderboardType lType;

	public GameObject offset;

	/// <summary>A press on the tab selects its page in the page grid, which tells the board.</summary>
	void OnClick()
	{
		UIGridSelected grid = offset.transform.parent.GetComponent<UIGridSelected>();
		if (grid != null)
			grid.Selected = offset;
	}

	public static void DoSelect()
	{
		LeaderBoardView2 view = FindObjectOfType(typeof(LeaderBoardView2)) as LeaderBoardView2;
		CompetitionBoard board = FindObjectOfType(typeof(CompetitionBoard)) as CompetitionBoard;
		leaderBoardDifficultyButton2[] buttons = FindObjectsOfType(typeof(leaderBoardDifficultyButton2)) as leaderBoardDifficultyButton2[];
		foreach (leaderBoardDifficultyButton2 b in buttons)
		{
			// A tab belongs to the board it sits under; otherwise to whichever board is open.
			LeaderBoardView2 v = b.GetComponentInParent<LeaderBoardView2>();
			CompetitionBoard c = b.GetComponentInParent<CompetitionBoard>();
			if (v == null && c == null)
			{
				v = view;
				c = board;
			}
			bool selected = v != null ? v.LType == b.lType : (c != null && c.LType == b.lType);
			utiles.enableChildrenByName(b.transform, selected, "selected");
		}
	}
}
