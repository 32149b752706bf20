/*
 * Hides the top menu while a credit page is open and restores it afterwards. CreditPage and
 * PlayersCreditPage both hide the menu in Start. On destroy, each one restores the menu only if no
 * instance of the other page is still found, so the menu comes back only after the last page
 * closes. The static DoShow flag can block restoring altogether. Colliders on objects that carry
 * LoadAd are skipped both ways, so their enabled state is left as it was.
 */
using UnityEngine;

public class CreditPage : MonoBehaviour {
    /// <summary>
    /// Static, so it is shared by every caller; while false, ShowTopMenu returns without changing
    /// anything.
    /// </summary>
    public static bool DoShow = true;

    private void Start() {
        HideTopMenu();
    }

    private void OnDestroy() {
        // If a PlayersCreditPage still exists, the menu stays hidden; that page restores it when
        // it is destroyed.
        PlayersCreditPage page = FindObjectOfType<PlayersCreditPage>();
        if (page == null) {
            ShowTopMenu();
        }
    }

    /// <summary>
    /// GameObject.Find only returns active objects, so if "topButtons" is missing or inactive
    /// nothing happens. Only components are disabled, not GameObjects, so the object stays active
    /// and ShowTopMenu can still find it.
    /// </summary>
    public static void HideTopMenu() {
        GameObject tm = GameObject.Find("topButtons");
        if (tm) {
            Collider[] colls = tm.GetComponentsInChildren<Collider>();
            UITextureDynamic[] ud = tm.GetComponentsInChildren<UITextureDynamic>();
            UITexture[] ut = tm.GetComponentsInChildren<UITexture>();
            UILabel[] ul = tm.GetComponentsInChildren<UILabel>();
            MeshRenderer[] mr = tm.GetComponentsInChildren<MeshRenderer>();
            UISprite[] us = tm.GetComponentsInChildren<UISprite>();
            for (int i = 0; i < colls.Length; i++) {
                // Colliders that share an object with LoadAd are never disabled here.
                if (colls[i].gameObject.GetComponent<LoadAd>() == null) {
                    colls[i].enabled = false;
                }
            }
            for (int i = 0; i < ud.Length; i++) {
                ud[i].enabled = false;
            }
            for (int i = 0; i < ut.Length; i++) {
                ut[i].enabled = false;
            }
            for (int i = 0; i < ul.Length; i++) {
                ul[i].enabled = false;
            }
            for (int i = 0; i < mr.Length; i++) {
                mr[i].enabled = false;
            }
            for (int i = 0; i < us.Length; i++) {
                us[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// Re-enables every matching component, including any that were already disabled before
    /// HideTopMenu ran.
    /// </summary>
    public static void ShowTopMenu() {
        if (!DoShow) {
            return;
        }
        GameObject tm = GameObject.Find("topButtons");
        if (tm) {
            Collider[] colls = tm.GetComponentsInChildren<Collider>();
            UITextureDynamic[] ud = tm.GetComponentsInChildren<UITextureDynamic>();
            UITexture[] ut = tm.GetComponentsInChildren<UITexture>();
            UILabel[] ul = tm.GetComponentsInChildren<UILabel>();
            MeshRenderer[] mr = tm.GetComponentsInChildren<MeshRenderer>();
            UISprite[] us = tm.GetComponentsInChildren<UISprite>();
            for (int i = 0; i < colls.Length; i++) {
                // Mirrors the LoadAd skip in HideTopMenu, so those colliders are never toggled.
                if(colls[i].gameObject.GetComponent<LoadAd>()==null)
                    colls[i].enabled = true;
            }
            for (int i = 0; i < ud.Length; i++) {
                ud[i].enabled = true;
            }
            for (int i = 0; i < ut.Length; i++) {
                ut[i].enabled = true;
            }
            for (int i = 0; i < ul.Length; i++) {
                ul[i].enabled = true;
            }
            for (int i = 0; i < mr.Length; i++) {
                mr[i].enabled = true;
            }
            for (int i = 0; i < us.Length; i++) {
                us[i].enabled = true;
            }
        }
    }
}
