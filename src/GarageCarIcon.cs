/*
 * Shows one garage's icon in the garage menu: grayed with its buy button shown while the garage's
 * PlayerPrefs flag is 0, white with the button hidden otherwise. Start reads the flag, forcing it
 * to 1 for free garages, and subscribes to ToggleUnlockButton's verification event; OnDestroy
 * removes that subscription. Clicking a locked garage cycles through its car ids and selects each
 * one in the static grid that all icons share. Clicking an unlocked garage loads its level.
 * Pressing or dragging the icon briefly holds off camera rotation.
 */
using UnityEngine;

public class GarageCarIcon : MonoBehaviour {
    public UITextureDynamic icon;
    public string level = "";
    public string prefs;
    public bool isFree = false;
    public string[] cars;
    public GameObject buyButton;
    /// <summary>
    /// Index of the car to select on the next locked click. OnClick wraps it to 0, so with three
    /// cars successive clicks select 0, 1, 2, 0 and so on.
    /// </summary>
    private int currentcar = 0;
    /// <summary>
    /// Stays -1 until Start reads the flag. After that, 0 means locked and any other value means
    /// unlocked.
    /// </summary>
    private int unlocked = -1;
    /// <summary>
    /// Static, so every icon uses one grid. selectCar fills it from RewardsChecker on first use,
    /// and until then getCarInfo returns null.
    /// </summary>
    private static UIGridSelected grid;
    private static DrawFocuseArea focusArea;
    private Color32 grayColor = new Color32(255, 255, 255, 255);
    private bool isLocked = false;

    void Start() {
        // Writing the flag before reading it makes a free garage always come up unlocked.
        if (isFree) {
            PlayerPrefsWrapper.SetInt(prefs, 1);
        }
        unlocked = PlayerPrefsWrapper.GetInt(prefs, 0);
        if (unlocked == 0) {
            DisableButton();
        } else {
            EnableButton();
        }
        ToggleUnlockButton.OnInAppVerificationComplete += OnVerificationComplete;
    }

    void OnDestroy() {
        ToggleUnlockButton.OnInAppVerificationComplete -= OnVerificationComplete;
    }

    public void EnableButton() {
        icon.TextureColor = Color.white;
        if (buyButton) {
            buyButton.SetActive(false);
        }
    }


    public void DisableButton() {
        icon.TextureColor = grayColor;
        if (buyButton) {
            buyButton.SetActive(true);
        }
    }

    /// <summary>
    /// Raises the camera's DisableRotating to at least 0.2 on press and never lowers a larger
    /// value. It falls back to a scene search when the singleton is null.
    /// </summary>
    void OnPress(bool pressed) {

        if (pressed) {
            CameraRotate c = CameraRotate.instance;
            if (c == null) {
                c = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
            }
            if (c == null) {
                return;
            }
            if (c.DisableRotating < 0.2f) {
                c.DisableRotating = 0.2f;
            }
        }
    }

    /// <summary>
    /// Dragging uses a smaller floor of 0.1, applied on every drag event.
    /// </summary>
    void OnDrag(Vector2 delta) {
        CameraRotate c = CameraRotate.instance;
        if (c == null) {
            c = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
        }
        if (c == null) {
            return;
        }
        if (c.DisableRotating < 0.1f) {
            c.DisableRotating = 0.1f;
        }
    }

    void OnClick() {
        Debug.Log("GarageCarIcon onClick NetworkChecker.sceneToLoad: " + NetworkChecker.sceneToLoad + " -- level: " + level);
        if (unlocked == 0) {
            Debug.Log("garage is locked");
            if (cars != null && cars.Length > 0) {
                if (currentcar >= cars.Length) {
                    currentcar = 0;
                }
                selectCar(cars[currentcar]);
                currentcar++;
            }

            
        } else {
            Debug.Log("garage is unlocked");
            // Loads only when the requested scene changes, so repeated clicks on the same garage
            // do not start another load.
            if (NetworkChecker.sceneToLoad != level) {
                NetworkChecker.sceneToLoad = level;
                ProgressLoadingLevel.loadLevel(level, false);
            }
            
        }


    }


    /// <summary>
    /// Re-reads the flag after a purchase check. unlocked is set to 1 only on success; on failure
    /// it keeps its current value.
    /// </summary>
    void OnVerificationComplete() {

        if (PlayerPrefsWrapper.GetInt(prefs, 0) == 1) {
            EnableButton();
            unlocked = 1;
        } else {
            DisableButton();
        }
    }



    /// <summary>
    /// Tints the icon by the car's saved lock status, switches the focus area to match, and makes
    /// the car the grid's selection.
    /// </summary>
    void selectCar(string carId) {
        if (grid == null) {
            grid = RewardsChecker.instance.carsGrid;
        }


        CarInformations info = getCarInfo(carId);
        if (info == null) {
            return;
        }
        string key = info.carName + "_locked_status";
        // A missing key reads as "true", so a car with no saved status counts as locked.
        isLocked = PlayerPrefsWrapper.GetString(key, "true") == "true";
        if (isLocked) {
            icon.TextureColor = grayColor;
        } else {
            icon.TextureColor = Color.white;
        }

        if (info != null) {
            string lockStatus = PlayerPrefsWrapper.GetString(key, "true");
            if (focusArea == null) {
                focusArea = FindObjectOfType(typeof(DrawFocuseArea)) as DrawFocuseArea;
            }
            if (lockStatus.Equals("true") && focusArea != null) {
                focusArea.DisableFocus();
            } else if (focusArea != null) {
                focusArea.EnableFocus();
            }
            if (info.gameObject != grid.Selected) {
                grid.Selected = info.gameObject;
            }
        }
    }

    /// <summary>
    /// Matches carId against each grid child's carID case-insensitively, skipping null entries. It
    /// sorts the grid first if the sorted list is empty, and returns null when no child matches.
    /// </summary>
    public CarInformations getCarInfo(string carId) {
        if (grid == null) {
            Debug.LogError("grid is null");
            return null;
        }

        if (grid.nodesParent == null) {
            Debug.LogError("grid.nodesParent is null");
            return null;
        }
        if (grid.SortedChilds.Count == 0) {
            grid.CalculatedSorted();
        }
        for (int i = 0; i < grid.SortedChilds.Count; i++) {
            if (grid.SortedChilds[i] == null) {
                continue;
            }
            GameObject car = grid.SortedChilds[i].gameObject;
            CarInformations carInfo = car.GetComponent<CarInformations>();
            if (carInfo.carID.ToLower() == carId.ToLower()) {
                return carInfo;
            }
        }
        return null;
    }

    /// <summary>
    /// Runs OnClick first, then starts the purchase. The callback sets and saves the flag, and the
    /// icon changes later through OnVerificationComplete.
    /// </summary>
    public void OnBuy() {
        OnClick();
        ToggleUnlockButton.Instance.OnBuy(() => { PlayerPrefsWrapper.SetInt(prefs, 1); PlayerPrefsWrapper.Save(); });
    }


}
