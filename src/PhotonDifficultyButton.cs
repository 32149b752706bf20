/*
 * A difficulty entry in a UIGridSelected list: a click on an unselected entry selects it, and a
 * click on the selected entry commits GameManager.gameDifficulty from DifficultyListData at index.
 * Multiplayer then creates a room through PhotonCreateRoomButton and pushes the players screen on
 * success, while single player hides the menu and loads the stored track. In multiplayer the entry
 * at index 0 calls OnClick from Start, selecting it or committing it if already selected, and
 * disables every camera under its root.
 */
using UnityEngine;

public class PhotonDifficultyButton : MonoBehaviour
{

    public int index;

    private UIGridSelected uiGridSelected;

    // Use this for initialization
    void Start()
    {
        if (index == 0)
        {
            string difficulty = GameManager.gameDifficulty;
            DifficultyData data2 = DifficultyListData.GetDataAt(0);
            difficulty = data2.name;
        }

        // Ensures a PageInfo exists so its title can be set from the difficulty's readable name.
        PageInfo info = gameObject.GetComponent<PageInfo>();
        if (info == null)
        {
            info = gameObject.AddComponent<PageInfo>();
        }
        DifficultyData data = DifficultyListData.GetDataAt(index);
        info.Title = data.readableName;

        UIDragCamera dragCamera = this.GetComponent<UIDragCamera>();
        // Requires a UIDragCamera on this object whose draggableCamera carries the UIGridSelected
        // shared by all entries.
        uiGridSelected = dragCamera.draggableCamera.GetComponent<UIGridSelected>();

        if (index == 0)
        {
            string gameType = GameManager.gameType;
            if (gameType == "multiplayer")
            {
                OnClick();
                Camera[] cameras = gameObject.transform.root.gameObject.GetComponentsInChildren<Camera>();
                foreach (Camera cam in cameras)
                {
                    cam.enabled = false;
                }
            }
        }
    }

    void OnClick()
    {
        // Two-step choice: a click on an entry that is not selected only moves the selection.
        if (uiGridSelected.Selected != gameObject)
        {
            uiGridSelected.Selected = gameObject;

            return;
        }

        DifficultyData data = DifficultyListData.GetDataAt(index);

        if (data != null)
        {
            GameManager.gameDifficulty = data.name;

            string gameType = GameManager.gameType;
            if (gameType == "multiplayer")
            {
                go();
            }
            else if (gameType == "single player")
            {
                // Deactivates the whole menu hierarchy and this script before the level load
                // starts.
                transform.root.gameObject.SetActiveRecursively(false);
                this.enabled = false;

                string track = PlayerPrefsWrapper.GetString("gameTrack");
                ProgressLoadingLevel.loadLevel(track, false);

                Debug.Log("Go is called ");
            }
        }
        else
        {
            Debug.LogError("ModeButton wrong mode data");
        }
    }

    void go()
    {
        string difficulty = GameManager.gameDifficulty;
        // Stores 7 * 60 = 420 under gameTime before the room is created.
        PlayerPrefsWrapper.SetInt("gameTime", 7 * 60);
        // The callback names are invoked by SendMessage on this object, so they must match the
        // method names below.
        PhotonCreateRoomButton.Create(gameObject, "createMultiplayerSucceed", "createMultiplayerFailed");
    }

    void createMultiplayerSucceed()
    {
        GuiManager.PushGui("photon_multiplayer_players", "photon_multiplayer_menu");
    }

    void createMultiplayerFailed()
    {
    }

    void OnSelectItem()
    {

    }

    void OnUnSelectItem()
    {

    }

    void OnDestroy()
    {
        // On destruction, hides the "ping master server" loading display if a Manager exists in
        // the scene.
        Manager manager = FindObjectOfType(typeof(Manager)) as Manager;

        if (manager)
        {
            manager.HideLoading("ping master server");
        }
    }

}
