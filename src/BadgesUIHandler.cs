using UnityEngine;

/// <summary>
/// The badges page: one badge is selected at a time; selecting an owned badge pins it.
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
		if (badge.owned && BadgesSystem.Instance != null && BadgesSystem.Instance.GetPinnedBadge() != badge.id)
			BadgesSystem.Instance.PostPinnedBadge(badge.id);
	}
}
