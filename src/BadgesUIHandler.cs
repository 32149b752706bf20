using UnityEngine;

/// <summary>
/// The badges panel: one badge is selected at a time; selecting a badge the player owns pins it.
/// </summary>
public class BadgesUIHandler : MonoBehaviour
{
	public static BadgesUIHandler Instance;

	BadgeItem selected;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	public void SelectBadge(BadgeItem badge)
	{
		if (selected != null && selected != badge)
			selected.Deselect();
		selected = badge;
		badge.Select();
		if (BadgesSystem.Instance != null && BadgesSystem.Instance.ownedBadges.Contains(badge.id) && BadgesSystem.Instance.GetPinnedBadge() != badge.id)
			BadgesSystem.Instance.PostPinnedBadge(badge.id);
	}
}
