/*
 * Lists the clubs the player can join, sorted by points, and manages the search box. Enabling the
 * panel clears the input and fires an empty search through DriftClubManager. Refresh later copies
 * the manager's available clubs into clubs and tells the BetterList how many rows exist, and
 * UpdateItems binds recycled ClubItem rows starting from a given first index. Disabling stops the
 * manager's search and any pending fill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using System.Linq;

public class JoinClub : MonoBehaviour {
    private static JoinClub _instance;
    public static JoinClub instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<JoinClub>();
            }
            return _instance;
        }
    }

    public GameObject myclubButton;
    public GameObject createButton;
    public GameObject searchButton;
    public GameObject resetButton;
    public UIInputDynamic searchInput;
    public UILabel clubCounLabel;




    public BetterList betterList;


    public List<DriftClub> clubs = new List<DriftClub>();
    /// <summary>
    /// Text of the last submitted search; the reset button appears only while the input still
    /// matches it.
    /// </summary>
    private string lastSearch = string.Empty;
    List<string> clubsName = new List<string>();



    void OnEnable() {
        if (clubCounLabel != null)
            clubCounLabel.text = string.Empty;
        // Every time the panel is shown it starts from an empty search and an empty list.
        DoReset();
        if (DriftClubManager.instance != null) {
            if (DriftClubManager.instance.joinedClub != null) {
                createButton.SetActive(false);
                myclubButton.SetActive(true);
            } else {
                myclubButton.SetActive(false);
                createButton.SetActive(true);
            }
        }
    }
    void OnDisable() {
        if (DriftClubManager.instance != null)
            DriftClubManager.instance.Stop_SearchClub();
        StopAllCoroutines();
    }

    public void Refresh() {
        if (!gameObject.activeSelf) return;
        StopAllCoroutines();
        StartCoroutine(DoFill());
    }

    void ClearAll() {
        clubsName.Clear();
        clubs.Clear();
        if (clubCounLabel != null)
            clubCounLabel.text = string.Empty;
        if (betterList != null)
            betterList.DoFilling(clubs.Count);
    }

    void DoSearch() {
        ClearAll();
        lastSearch = searchInput.text;
        search(searchInput.text);
        OnSearchInputChanged();
    }

    void DoReset() {
        searchInput.text = string.Empty;
        DoSearch();
    }

    void showResetButton() {
        searchButton.SetActive(false);
        resetButton.SetActive(true);
    }

    void showSearchButton() {
        resetButton.SetActive(false);
        searchButton.SetActive(true);
    }

    void OnSearchInputChanged() {
        // An empty box or an edited query shows the search button; e.g. after searching "abc", the
        // input "abc" shows reset, while "ab" shows search again.
        if (string.IsNullOrEmpty(searchInput.text)) {
            showSearchButton();
        } else if (searchInput.text == lastSearch) {
            showResetButton();
        } else {
            showSearchButton();
        }
    }

    void search(string searchText) {
        if (DriftClubManager.instance != null)
            DriftClubManager.instance.SearchClub(searchText);
    }

    IEnumerator DoFill() {
        if (DriftClubManager.instance != null && DriftClubManager.instance.availableDriftClubs != null) {
            // Works on a copy so later changes to the manager's list do not alter the rows on
            // screen; OrderByDescending is stable, so clubs with equal points keep the manager's
            // order.
            clubs = new List<DriftClub>(DriftClubManager.instance.availableDriftClubs);
            clubs = clubs.OrderByDescending(x => x.point).ToList(); //order by high point
            if (clubCounLabel != null)
                clubCounLabel.text = clubs.Count.ToString();
            if (betterList != null)
                betterList.DoFilling(clubs.Count);
        }
        yield break;
    }

    void UpdateItems(int index) {
        List<string> names = new List<string>();
        ClubItem[] items = betterList.transform.GetComponentsInChildren<ClubItem>();
        for (int i = 0; i < items.Length; i++) {
            int indexPlayer = i + index;
            // index is one-based: with index 5 and three rows, items 0 to 2 show clubs 4 to 6, and
            // any row past the end of clubs is blanked with Setup(null, -1).
            indexPlayer = indexPlayer - 1; //set the first indexPlayer on zero
            if (clubs.Count > indexPlayer && indexPlayer >= 0) {
                DriftClub club = clubs[indexPlayer];
                items[i].Setup(club, indexPlayer);
                names.Add(club.name);
            } else {
                items[i].Setup(null, -1);
            }
        }
        clubsName.Clear();
        // clubsName ends up holding only the names of the clubs currently bound to rows, in row
        // order.
        clubsName.AddRange(names);
    }
}
