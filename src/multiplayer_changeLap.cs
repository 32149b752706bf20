/*
 * Lets the master client cycle a lap count through the lapes values, stored as an int under the
 * pref key and shown in a child UILabel. After each change, and once the client is connected and
 * is master, it sends function to forward.
 */
using System.Collections;
using UnityEngine;

public class multiplayer_changeLap : MonoBehaviour
{
    public int[] lapes;

    private UILabel label;

    public string pref;

    public GameObject forward;

    public string function;

    private void Start()
    {
        Debug.LogError("prepare to delete. should i keep this ");
        base.enabled = false;
    }

    private void OnEnable()
    {
        if (this.label == null)
        {
            this.label = base.GetComponentInChildren<UILabel>();
        }
        // Restores the stored count (default 1) if it is one of the listed values, otherwise falls
        // back to the first value and saves it; e.g. lapes {1, 3, 5} with 4 stored shows 1.
        if (this.lapes.Length > 0)
        {
            bool isListed = false;
            int storedLaps = PlayerPrefsWrapper.GetInt(this.pref, 1);
            for (int i = 0; i < this.lapes.Length; i++)
            {
                if (this.lapes[i] == storedLaps)
                {
                    isListed = true;
                    break;
                }
            }
            if (isListed)
            {
                this.label.text = storedLaps.ToString();
            }
            else
            {
                this.label.text = this.lapes[0].ToString();
                PlayerPrefsWrapper.SetInt(this.pref, this.lapes[0]);
            }
        }
        base.StartCoroutine(this.init());
    }

    private IEnumerator init()
    {
        while (!PhotonNetwork.connected)
        {
            yield return new WaitForSeconds(0.1f);
        }
        if (this.forward && PhotonNetwork.isMasterClient)
        {
            this.forward.SendMessage(this.function);
        }
        yield break;
    }

    private void OnClick()
    {
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }
        // Matches the label text against each value's string form and moves to the next, wrapping:
        // with {1, 3, 5}, "5" becomes "1".
        for (int i = 0; i < this.lapes.Length; i++)
        {
            if (this.lapes[i].ToString() == this.label.text)
            {
                int nextIndex = i + 1;
                if (nextIndex >= this.lapes.Length)
                {
                    nextIndex = 0;
                }
                this.label.text = this.lapes[nextIndex].ToString();
                PlayerPrefsWrapper.SetInt(this.pref, this.lapes[nextIndex]);
                break;
            }
        }
        if (this.forward)
        {
            this.forward.SendMessage(this.function);
        }
    }
}
