/*
 * Hides the top menu while this page exists and restores it through CreditPage.
 */
using UnityEngine;

public class PlayersCreditPage : MonoBehaviour {
    private GameObject topMenu;

    void Start() {
        CreditPage.HideTopMenu();
    }

    void OnDestroy() {
        CreditPage page = FindObjectOfType<CreditPage>();
        if (page == null) {
            CreditPage.ShowTopMenu();
        }
    }
}
