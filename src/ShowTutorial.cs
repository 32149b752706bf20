/*
 * Shows a tutorial panel after a delay and retires it once the player has selected every page.
 * Awake tags each page listener with its index and wires up selection and the continue button.
 * Start schedules _Start, which shows the panel unless a stored completion flag says otherwise.
 * Each page selection is stored under a per-page key. When all pages are set, the continue button
 * appears and the completion flag is written. Hide reopens the shutter, clears IsVisible and
 * destroys this object.
 */
using ZenbelixCore;
using UnityEngine;

public class ShowTutorial : MonoBehaviour
{
    public GameObject tutorialPanel;
    public EventListener continueButton;
    public EventListener[] Pages;
    public string uniqueKey = "TutorialInGarage";
    public float delay = 3f;
    public UIGridSelected grid;
    public static bool IsVisible = false;

    void Awake()
    {
        // Appending the bundle version makes every stored key version-specific, so after a version
        // change all flags read as unset and the tutorial shows again.
        uniqueKey = uniqueKey + GameConfig.bundleVersion;
        tutorialPanel.SetActive(false);
        for (int i = 0; i < Pages.Length; i++)
        {
            // pageSelected casts this index back to int to build the page's key.
            Pages[i].Data = i;
            Pages[i].OnSelect += pageSelected;
        }

        continueButton.OnClicked += (self, data) =>
        {
            Hide();
        };
    }

    void Start()
    {
        // With the default delay, _Start runs 3 seconds after Start.
        Invoke("_Start", delay);
    }
    void _Start()
    {
        GameObject sBg = GameObject.Find("SplashBg");
        if (sBg != null)
        {
            GameObject.DestroyImmediate(sBg);
        }

        // A value of 1 is written only by pageSelected once every page has been seen.
        int vis = EncryptedPlayerPrefs.GetInt(this.uniqueKey);
        if (vis == 1)
            Hide();
        else
            Show();
    }

    public void Hide()
    {
        tutorialPanel.SetActive(false);
        SilderShutter ss = FindObjectOfType<SilderShutter>();
        if (ss)
        {
            // Show disables the shutter collider while the panel is up, so Hide restores it and
            // opens the shutter after openningDuration seconds.
            ss.collider.enabled = true;

            ss.Invoke("open_now", ss.openningDuration);
        }
        IsVisible = false;

        // destroy tutorial immediately after it is hidden
        GameObject.DestroyObject(this.gameObject);
    }

    public void Show()
    {
        SilderShutter ss = FindObjectOfType<SilderShutter>();
        if (ss)
            ss.collider.enabled = false;

        tutorialPanel.SetActive(true);
        IsVisible = true;
    }

    private void pageSelected(EventListener self, object data)
    {
        int index = (int)self.Data;
        EncryptedPlayerPrefs.SetInt(uniqueKey + "page" + index, 1);
        if (!continueButton.gameObject.activeInHierarchy)
        {
            // Example with 3 pages: after selecting pages 0 and 2, the loop returns at page 1's
            // zero. Selecting page 1 later passes the loop, which reveals continue and sets the
            // flag. The check is skipped once continue is already active.
            for (int i = 0; i < Pages.Length; i++)
                if (EncryptedPlayerPrefs.GetInt(uniqueKey + "page" + i, 0) == 0)
                    return;
            continueButton.gameObject.SetActive(true);
            EncryptedPlayerPrefs.SetInt(uniqueKey, 1);
        }
    }

    private EventListener getSelected()
    {
        GameObject selected = grid.Selected;
        if (selected != null)
            return selected.GetComponent<EventListener>();
        return null;
    }
    void Update()
    {
        // A/Left and D/Right move the grid selection along the listeners' left and right links;
        // Return sends OnClick to the continue button.
        if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
        {
            EventListener self = getSelected();
            if (self != null && self.left != null)
                grid.Selected = self.left.gameObject;
        }
        else if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
        {
            EventListener self = getSelected();
            if (self != null && self.right != null)
                grid.Selected = self.right.gameObject;
        }
        else if (Input.GetKeyDown(KeyCode.Return))
            continueButton.SendMessage("OnClick");
    }
    void OnTutorialContinueBtnClicked()
    {
    }
}
