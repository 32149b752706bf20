/*
 * Backs the screen that lists saved replays. Start loads the replays, shows a placeholder in the
 * garage when no entry is left, and otherwise has betterList fill rows for the list's count.
 * UpdateItems maps the visible rows to replay slots. After a deletion, rows call Refresh through
 * the static instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReplayHistory : MonoBehaviour
{
    internal static ReplayHistory instance;
    /// <summary>
    /// Deleted replays stay in the list as null entries, so the other slots keep their indices.
    /// </summary>
    internal List<GameSessionData> replaies;
    public BetterList betterList;
    public List<ReplayHistoryItem> items;
    public GameObject emptyObj;

    internal void Refresh()
    {
        betterList.DoFilling(replaies.Count);
    }

    private void Awake()
    {
        instance = this;
    }

    private void OnEnable()
    {
    }

    private void Start()
    {
        replaies = GameManager.GetReplaies();
        bool isEmpty = true;
        foreach (GameSessionData replay in replaies)
        {
            if (replay != null)
            {
                isEmpty = false;
                break;
            }
        }

        // The placeholder appears only when every entry is null and the loaded level is a garage.
        if (isEmpty && NetworkChecker.IsGarage(Application.loadedLevelName))
        {
            emptyObj.SetActive(true);
            betterList.gameObject.SetActive(false);
        }
        else
        {
            betterList.gameObject.SetActive(true);
            betterList.DoFilling(replaies.Count);
        }
    }

    public void UpdateItems(int index)
    {
        for (int i = 0; i < items.Count; i++)
        {
            // The index argument is one-based: with index 1, items[0] shows replaies[0]. Slots
            // past either end get -1, which collapses the row.
            int replayIndex = i + index;
            replayIndex--;
            if (replaies != null && replaies.Count > replayIndex && replayIndex >= 0)
            {
                GameSessionData item = replaies[replayIndex];
                items[i].SetItem(item, replayIndex);
            }
            else
            {
                items[i].SetItem(null, -1);
            }
        }
    }

    private void OnClose()
    {
        Object.Destroy(base.gameObject);
    }
}
