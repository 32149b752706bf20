using UnityEngine;

/// <summary>
/// Difficulty tab of the single-player leaderboard: a click shows that difficulty's scores; DoSelect
/// marks the tab of the difficulty shown (its "selected" child).
/// </summary>
public class leaderBoardDifficultyButton : MonoBehaviour
{
	/// <summary>"Easy", "Medium" or "Hard".</summary>
	public string difficulty = "Easy";

	void OnClick()
	{
		if (LeaderBoardView.instance != null)
		{
			LeaderBoardView.instance.Difficulty = difficulty;
		}
		DoSelect();
	}

	public static void DoSelect()
	{
		if (LeaderBoardView.instance == null)
		{
			return;
		}
		leaderBoardDifficultyButton[] buttons = FindObjectsOfType(typeof(leaderBoardDifficultyButton)) as leaderBoardDifficultyButton[];
		foreach (leaderBoardDifficultyButton b in buttons)
		{
			utiles.enableChildrenByName(b.transform, b.difficulty == LeaderBoardView.instance.Difficulty, "selected");
		}
	}
}
