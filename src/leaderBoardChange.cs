using UnityEngine;

/// <summary>
/// Button choosing which game's leaderboard is shown (this game, its sibling, the PC edition); the
/// board calls doSelect to mark the chosen one with its "selected" child and grey the others.
/// </summary>
public class leaderBoardChange : MonoBehaviour
{
	public Color selectedColor = Color.white;

	public Color normalColor = new Color(0.5f, 0.5f, 0.5f, 1f);

	public void doSelect(bool selected)
	{
		utiles.enableChildrenByName(transform, selected, "selected");
		UILabel label = GetComponentInChildren<UILabel>();
		if (label != null)
		{
			label.color = selected ? selectedColor : normalColor;
		}
	}
}
