/*
 * Drives one row of the replay list and its buttons. SetItem has three states: a replay fills the
 * labels and shows play and delete, a null replay with a real slot index blanks the row, and index
 * -1 collapses the row to zero height while remembering its height. Delete and replace open
 * dialogs with this row's GameObject, and the handlers here write the result into
 * ReplayHistory.instance.replaies so the list stays in step. Pressing or dragging a row raises the
 * camera rotator's DisableRotating value.
 */
using System;
using UnityEngine;

public class ReplayHistoryItem : MonoBehaviour
{
    public UILabel index;

    public UILabel replayName;

    public UILabel arenaName;

    public UITextureDynamic thumb;

    public UILabel time;

    public UILabel date;

    public UILabel period;

    public GameObject playButton;

    public GameObject deleteButton;

    public GameObject replaceButton;

    public UILabel modeLabel;

    private GameSession session;

    private GameSessionData item;

    private int _index;

    private string replayNameStr;

    /// <summary>
    /// Row height kept while the row is collapsed, so SetItem can restore it.
    /// </summary>
    private float savedScaleY;

    private void Start()
    {
        session = GameSession.instance;
        // Replacing a slot needs a live session that is not a replay, because OnOK saves that
        // session's snapshot.
        if (session == null || session.IsReplay)
        {
            replaceButton.SetActive(false);
        }
    }

    internal void SetItem(GameSessionData item, int index)
    {
        this.item = item;
        _index = index;
        // Any real item or slot index restores a collapsed row before it is filled.
        if ((item != null || index != -1) && base.transform.localScale.y == 0f)
        {
            base.transform.localScale = new Vector3(base.transform.localScale.x, savedScaleY, base.transform.localScale.z);
        }
        if (this.index != null)
        {
            // Slots are zero-based and the label is one-based, so slot 0 shows "1.".
            this.index.text = index + 1 + ".";
        }

        if (item != null)
        {
            replayName.text = item.name;
            SessionInitializeAction firstAction = item.GetFirstAction<SessionInitializeAction>();
            // Date is an OLE Automation date, turned into a DateTime for the short date and time
            // labels.
            double oaDate = firstAction.Date;
            DateTime dateTime = DateTime.FromOADate(oaDate);
            date.text = dateTime.ToShortDateString();
            time.text = dateTime.ToShortTimeString();
            TrackData trackData = TrackListData.GetDataOf(firstAction.Scene);
            if (trackData != null)
            {
                thumb.File = trackData.icon;
                arenaName.text = trackData.readableName;
            }
            else
            {
                thumb.File = string.Empty;
                arenaName.text = string.Empty;
            }

            period.text = GameSessionUtil.SecondsToTimeString(item.GetPeriod());
            modeLabel.text = firstAction.GameLogicType + " mode";
            if (!playButton.activeInHierarchy)
            {
                playButton.SetActive(true);
            }

            if (!deleteButton.activeInHierarchy)
            {
                deleteButton.SetActive(true);
            }
        }
        else if (index != -1)
        {
            date.text = string.Empty;
            time.text = string.Empty;
            replayName.text = string.Empty;
            arenaName.text = string.Empty;
            thumb.File = "test";
            period.text = string.Empty;
            modeLabel.text = string.Empty;
            if (playButton.activeInHierarchy)
            {
                playButton.SetActive(false);
            }

            if (deleteButton.activeInHierarchy)
            {
                deleteButton.SetActive(false);
            }
        }
        else
        {
            // Only a nonzero height is saved, so collapsing twice keeps the original height.
            if (base.transform.localScale.y != 0f)
            {
                savedScaleY = base.transform.localScale.y;
            }

            base.transform.localScale = new Vector3(base.transform.localScale.x, 0f, base.transform.localScale.z);
        }
    }

    private void OnView()
    {
        GameManager.Instance.ShowFullReplay(item);
    }

    private void OnDelete()
    {
        GuiManager.ShowDeleteReplayConfirmation(base.gameObject);
    }

    private void onDeleteYes()
    {
        GameManager.Delete(item);
        // The slot is set to null rather than removed, so the other rows' indices and their _index
        // values stay valid.
        int replayIndex = ReplayHistory.instance.replaies.IndexOf(item);
        ReplayHistory.instance.replaies[replayIndex] = null;
        item = null;
        ReplayHistory.instance.Refresh();
    }

    private void onDeleteNo()
    {
    }

    private void onOverrideYes()
    {
        GameObject nameDialog = GuiManager.ShowEnterNameMessage(base.gameObject, "replay");
        UIInput nameInput = nameDialog.GetComponentInChildren<UIInput>();
        // The name starts from the dialog's input label text; onNameChanged updates it as the user
        // types.
        replayNameStr = nameInput.GetComponent<UILabel>().text;
    }

    private void onNameChanged(MessageInput input)
    {
        UIInput nameInput = input.GetComponent<UIInput>();
        replayNameStr = nameInput.text;
    }

    private void OnOK()
    {
        if (GameSession.instance != null)
        {
            GameSessionData snapshot = GameSession.instance.Snapshot;
            snapshot.name = replayNameStr;
            // The snapshot is saved into this row's slot, then mirrored into the row and into the
            // shared list.
            GameSession.instance.SaveReplay(snapshot, _index);
            SetItem(snapshot, _index);
            ReplayHistory.instance.replaies[_index] = snapshot;
        }
    }

    private void onOverrideNo()
    {
    }

    private void Replace()
    {
        // An empty slot skips the overwrite confirmation and goes straight to naming.
        if (item == null)
        {
            onOverrideYes();
        }
        else
        {
            GuiManager.ShowOverrideReplayConfirmation(base.gameObject);
        }
    }

    private void OnPress(bool pressed)
    {
        if (pressed)
        {
            CameraRotate cameraRotate = CameraRotate.instance;
            if (cameraRotate == null)
            {
                // Falls back to a scene search when the static instance is not set.
                cameraRotate = (FindObjectOfType(typeof(CameraRotate)) as CameraRotate);
            }

            // DisableRotating is raised to 0.2 on press (0.1 on drag) and never lowered from a
            // larger value already set.
            if (!(cameraRotate == null) && !(cameraRotate.DisableRotating >= 0.2f))
            {
                cameraRotate.DisableRotating = 0.2f;
            }
        }
    }

    private void OnDrag(Vector2 delta)
    {
        CameraRotate cameraRotate = CameraRotate.instance;
        if (cameraRotate == null)
        {
            cameraRotate = (FindObjectOfType(typeof(CameraRotate)) as CameraRotate);
        }

        if (!(cameraRotate == null) && !(cameraRotate.DisableRotating >= 0.1f))
        {
            cameraRotate.DisableRotating = 0.1f;
        }
    }
}
