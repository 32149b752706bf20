/*
 * Copies the inbox's news and has the BetterList fill one row per item, refreshing on enable and
 * on each OnReceiveNews while enabled.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// News tab: the news the inbox server sent (NewsItem rows), newest first.
/// </summary>
public class NewsPage : MonoBehaviour
{
	public BetterList list;

	List<IMNews> shown = new List<IMNews>();

	void OnEnable()
	{
		InboxManager.OnReceiveNews += OnNews;
		Refresh();
	}

	void OnDisable()
	{
		InboxManager.OnReceiveNews -= OnNews;
	}

	void OnNews(List<IMNews> news)
	{
		Refresh();
	}

	public void Refresh()
	{
		if (InboxManager.instance == null)
			return;
		shown = new List<IMNews>(InboxManager.instance.news);
		list.DoFilling(shown.Count);
	}

	void UpdateItems(int index)
	{
		NewsItem[] rows = list.GetComponentsInChildren<NewsItem>();
		for (int i = 0; i < rows.Length; i++)
		{
			// With index 1, row 0 shows news 0; rows before the start or past the end are given
			// null.
			int row = i + index - 1;
			rows[i].Setup(row >= 0 && row < shown.Count ? shown[row] : null, row);
		}
	}
}
