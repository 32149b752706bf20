/*
 * Opens the NOS purchase GUI on click by messaging the assigned camera object, unless a
 * DirectorGarage instance exists, and writes the remaining NOS count to the NosCount label.
 */
using UnityEngine;

public class BuyNos : MonoBehaviour
{

    public GameObject cameraObj;
    void Start()
    {

    }

    void OnClick()
    {
        if (DirectorGarage.instance != null)
            return;

        Debug.Log("Show Buy nos gui");
        if (cameraObj)
            cameraObj.SendMessage("ShowBuyNosGUI");
    }

    public void UpdateLabel()
    {
        int totalNos = PlayerPrefsWrapper.GetInt("NOS", 0);
        int consumenedNos = PlayerPrefsWrapper.GetInt("ConsumedNos");
        // Remaining is bought minus consumed, clamped at zero; 5 bought and 7 consumed shows 0.
        int r = totalNos - consumenedNos;

        if (r < 0)
            r = 0;

        GameObject label = GameObject.Find("NosCount");
        if (label != null)
        {
            label.GetComponent<UILabel>().text = r.ToString();
        }
    }
}
