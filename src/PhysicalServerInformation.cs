/*
 * Server entry in a list that, when clicked, pings its master server address and reveals the join
 * button only after the ping completes. OnClick hides any leftover loading indicator, hides the
 * join button and restarts the testAndChange coroutine. That coroutine marks this entry selected
 * in the grid and shows a loading indicator while it waits, hiding it afterwards.
 */
using System;
using System.Collections;
using UnityEngine;

public class PhysicalServerInformation : MonoBehaviour
{
    public int masterServerPort;
    public int facilatorPort;
    public string masterServerIP = string.Empty;
    public string facilatorIP = string.Empty;
    public UIGridSelected grid;
    private NetworkLobby lobby;
    public GameObject joinButton;
    public int sentRate = 30;
    public string Namelabel = "Server";

    private void Start()
    {
        this.lobby = (UnityEngine.Object.FindObjectOfType(typeof(NetworkLobby)) as NetworkLobby);
    }

    public void Init()
    {
        // Sets the label's text key from Namelabel and needs a child named "hostLabel" carrying a
        // UILabelDynamic.
        UILabelDynamic component = base.transform.FindChild("hostLabel").GetComponent<UILabelDynamic>();
        component.TextKey = this.Namelabel;
    }

    private IEnumerator testAndChange()
    {
        if (this.grid != null)
        {
            this.grid.ForceSelected(base.gameObject);
        }
        Manager manager = UnityEngine.Object.FindObjectOfType(typeof(Manager)) as Manager;
        if (manager)
        {
            manager.ShowLoading("ping master server", false, false, false);
        }
        Ping iTest = new Ping(this.masterServerIP);
        float iCountTime = Time.realtimeSinceStartup;
        // Polls once a second, with the elapsed-time check before each wait, so a ping that never
        // finishes gives up at about 11 seconds: at 10 s elapsed the check 10 > 10 is false, so
        // one more second passes before the break.
        while (!iTest.isDone)
        {
            float iCurrTime = Time.realtimeSinceStartup;
            if (iCurrTime - iCountTime > 10f)
            {
                break;
            }
            yield return new WaitForSeconds(1f);
        }
        if (manager)
        {
            manager.HideLoading("ping master server");
        }
        float iPingTime = Time.realtimeSinceStartup;
        if (iTest.isDone)
        {
            if (this.lobby == null)
            {
                GuiManager guiManager = UnityEngine.Object.FindObjectOfType(typeof(GuiManager)) as GuiManager;
            }
            // Only a finished ping re-enables the join button that OnClick hid; on timeout it
            // stays hidden.
            this.joinButton.SetActiveRecursively(true);
        }
        else
        {
            Debug.LogError("ping failed");
            GuiManager guiManager2 = UnityEngine.Object.FindObjectOfType(typeof(GuiManager)) as GuiManager;
        }
        yield break;
    }

    private void OnClick()
    {
        Manager manager = UnityEngine.Object.FindObjectOfType(typeof(Manager)) as Manager;
        if (manager)
        {
            manager.HideLoading("ping master server");
        }
        this.joinButton.SetActiveRecursively(false);
        // Starting by name lets StopCoroutine with the same name end a test already running, so
        // repeated clicks leave one ping in progress.
        base.StopCoroutine("testAndChange");
        base.StartCoroutine("testAndChange");
    }

    private void OnSelectItem()
    {
    }

    private void OnUnSelectItem()
    {
    }

    private void OnDestroy()
    {
    }
}
