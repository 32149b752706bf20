/*
 * A smoke color swatch. Selecting it serializes the progressBarGUI colors, Base64-encodes them,
 * saves them under SmokeColor in encrypted prefs and passes them to the scene's BuySmoke. Presses
 * and drags raise the camera's rotation block to at least 0.2 and 0.1.
 */
using UnityEngine;

public class ColorButton : MonoBehaviour
{
    private progressBarGUI ppg;
    private CameraRotate r;
    /// <summary>
    /// This field is static and shared by all swatches; OnDestroy of any swatch clears it, and the
    /// next select looks it up again.
    /// </summary>
    private static BuySmoke buyButton;

    void Start()
    {
        if (ppg == null)
        {
            ppg = GetComponent<progressBarGUI>();
        }
        if (buyButton == null)
        {
            buyButton = FindObjectOfType(typeof(BuySmoke)) as BuySmoke;
        }

    }

    void OnPress(bool pressed)
    {
        if (pressed)
        {
            if (r == null)
            {
                r = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
            }
            if (r == null)
            {
                return;
            }

            if (r.DisableRotating < 0.2f)
            {
                r.DisableRotating = 0.2f;
            }
        }
    }

    void OnSelectItem()
    {
        if (ppg == null)
        {
            ppg = GetComponent<progressBarGUI>();
        }
        EncryptedPlayerPrefs.SetString("SmokeColor", System.Convert.ToBase64String(utiles.Serialize(ppg.colors)));

        if (buyButton == null)
        {
            buyButton = FindObjectOfType(typeof(BuySmoke)) as BuySmoke;
        }
        buyButton.SettyresColor(ppg.colors);

    }

    void OnDrag(Vector2 delta)
    {
        if (r == null)
        {
            r = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
        }
        if (r == null)
        {
            return;
        }
        if (r.DisableRotating < 0.1f)
        {
            r.DisableRotating = 0.1f;
        }
    }

    void OnDestroy()
    {
        buyButton = null;
    }
}
