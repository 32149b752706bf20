/*
 * Cycles a label through a list of named difficulties, showing the object tied to the chosen one,
 * storing the name under the pref key and messaging the forward object with the function name.
 * Start and OnEnable both log an error and set enabled to false.
 */
using System;
using System.Collections;
using UnityEngine;

public class multiplayer_changeDifficultyButton : MonoBehaviour
{
    [Serializable]
    public class Difficulty
    {
        public string name;

        public GameObject activate;
    }

    public multiplayer_changeDifficultyButton.Difficulty[] difficulties;

    public UILabel label;

    public string pref;

    public GameObject forward;

    public string function;

    /// <summary>
    /// The entry whose object is currently shown; it is null until the first selection, so the
    /// first change hides no object.
    /// </summary>
    private multiplayer_changeDifficultyButton.Difficulty lastSelected;

    private void Start()
    {
        Debug.LogError("prepare to delete. should i keep this ");
        base.enabled = false;
    }

    private void OnEnable()
    {
        Debug.LogError("prepare to delete. should i keep this ");
        base.enabled = false;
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
        // Only the master client can change the difficulty.
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }
        // The next entry is found from the label's current text, wrapping to the first after the
        // last; e.g. with three entries, a label matching the third moves to the first. If the
        // text matches no name, nothing changes but forward is still messaged.
        for (int i = 0; i < this.difficulties.Length; i++)
        {
            if (this.difficulties[i].name == this.label.text)
            {
                int nextIndex = i + 1;
                if (nextIndex >= this.difficulties.Length)
                {
                    nextIndex = 0;
                }
                if (this.lastSelected != null && this.lastSelected.activate != null)
                {
                    this.lastSelected.activate.SetActiveRecursively(false);
                }
                this.label.text = this.difficulties[nextIndex].name;
                if (this.difficulties[nextIndex].activate)
                {
                    this.difficulties[nextIndex].activate.SetActiveRecursively(true);
                }
                this.lastSelected = this.difficulties[nextIndex];
                PlayerPrefsWrapper.SetString(this.pref, this.difficulties[nextIndex].name);
                break;
            }
        }
        if (this.forward)
        {
            this.forward.SendMessage(this.function);
        }
    }

    /// <summary>
    /// Selects by name without wrapping or messaging forward; an unknown name changes nothing.
    /// </summary>
    public void SelectDifficulty(string name)
    {
        for (int i = 0; i < this.difficulties.Length; i++)
        {
            if (this.difficulties[i].name == name)
            {
                if (this.lastSelected != null && this.lastSelected.activate != null)
                {
                    this.lastSelected.activate.SetActiveRecursively(false);
                }
                this.label.text = name;
                if (this.difficulties[i].activate)
                {
                    this.difficulties[i].activate.SetActiveRecursively(true);
                }
                this.lastSelected = this.difficulties[i];
                PlayerPrefsWrapper.SetString(this.pref, this.difficulties[i].name);
                break;
            }
        }
    }
}
