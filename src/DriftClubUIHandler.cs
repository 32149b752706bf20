/*
 * Drives the drift club screen: on start it shows an ad and runs a refresh that waits behind a
 * progress indicator until DriftClubManager stops cooking. It then opens the join tab when no club
 * is joined, the my-club tab when one is, or an offline message when there is no connection. The
 * four panels are exclusive, because EnableTab hides all of them before activating one.
 */
using UnityEngine;
using System.Collections;

public class DriftClubUIHandler : MonoBehaviour {
    private static DriftClubUIHandler _instance;
    /// <summary>
    /// Found with FindObjectOfType on first use and cached; while no handler exists in the scene it
    /// stays null and every access searches again.
    /// </summary>
    public static DriftClubUIHandler instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<DriftClubUIHandler>();
            }
            return _instance;
        }
    }

    public CreateClub createClub;
    public JoinClub joinClub;
    public MyClub myClub;
    public CreateEvent createEvent;

    void Start() {
        AdManager.ShowPlayGameAd();
        Refresh();
    }


    public void Refresh() {
        if (!gameObject.activeSelf) return;
        // Stopping first keeps only one refresh loop alive when Refresh is called repeatedly; it
        // also cancels any pending tab switch coroutine.
        StopAllCoroutines();
        StartCoroutine(_refresh());
    }

    IEnumerator _refresh() {
        GuiManager.ShowPleaseWait(gameObject);
        // Polls once per second with no time limit, so the progress indicator stays up for as long
        // as the manager is busy.
        while (DriftClubManager.instance.isCooking()) {
            yield return new WaitForSeconds(1);
        }
        GuiManager.DestroyLastProgress();
        if (NetworkChecker.CheckInternetConnection()) {
            if (DriftClubManager.instance.joinedClub == null)
                EnableTab(joinClub.gameObject);
            else
                EnableTab(myClub.gameObject);
        } else {
            GuiManager.DestroyLastProgress();
            GuiManager.ShowDriftClubIsNotAvailableInOffline();
            GuiManager.ClearGui();
        }

    }

    public void DisableAll() {
        createClub.gameObject.SetActive(false);
        joinClub.gameObject.SetActive(false);
        myClub.gameObject.SetActive(false);
        createEvent.gameObject.SetActive(false);
    }

    public void EnableTab(GameObject obj) {
        createClub.gameObject.SetActive(false);
        joinClub.gameObject.SetActive(false);
        myClub.gameObject.SetActive(false);
        createEvent.gameObject.SetActive(false);

        // The target is expected to carry a UIPanel, whose Refresh reloads the newly shown tab;
        // passing null just hides every panel, like DisableAll.
        if (obj != null) {
            obj.SetActive(true);
            obj.GetComponent<UIPanel>().Refresh();
        }
    }

    IEnumerator GotoJoinClub() {
        if (DriftClubManager.instance != null && DriftClubManager.instance.joinedClub != null) //quit
            ChatManager.Instance.LeaveChannel(DriftClubManager.instance.joinedClub.club_info.name, DriftClubManager.instance.joinedClub.GetMemberInfo());
        yield return new WaitForSeconds(0.1f);
        EnableTab(joinClub.gameObject);
    }

    IEnumerator GotoMyClub() {
        yield return new WaitForSeconds(0.1f);
        EnableTab(myClub.gameObject);
    }
}
