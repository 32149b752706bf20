/*
 * Fills the police scanner panel with a scanned car's owner name, rank, picture and model. When no
 * car is given, as at Start, it shows the no-data object instead and hides the labels' parent.
 */
using UnityEngine;
/*
* Script that supports the GUI of the Police Scanner
*/
public class PoliceScannerGUI : MonoBehaviour {
	public UILabelAnimated nameLabel,rankLabel,modelLabel;
	public UITextureDynamic profileImage,carImage;
	private static CarInformations[] allCarsInfo;
	public GameObject noScanData;
	void Start () {
		SetInfo(null);
	}
	public void SetInfo(NetworkRigidbody car){
        if (car == null)
        {
            // Objects are switched only when the state actually changes between no data and data.
            if (noScanData.activeInHierarchy != true)
            {
                noScanData.SetActive(true);
                nameLabel.transform.parent.gameObject.SetActive(false);
            }
           
            return;
        }
        else
        {
            if (noScanData.activeInHierarchy == true)
            {
                noScanData.SetActive(false);
                nameLabel.transform.parent.gameObject.SetActive(true);
            }
        }

        // The owner may be null. The name is then empty, the rank label keeps its previous text,
        // and the profile falls back to "Profile".
        PhotonPlayer player = car.owner;
        nameLabel.Text = player != null ? player.name : string.Empty;
        
        // set the player rank
		if(player !=null && player.customProperties.ContainsKey("rank")){
			// The rank is stored as a float and shown without decimals, so 3.6 displays as "4".
			float rank = (float)player.customProperties["rank"];
			rankLabel.Text = rank.ToString ("0");
		}
		
		// set the player image
		if(player!=null && player.customProperties.ContainsKey("Image")) {
			// The byte array is decoded into the texture; LoadImage resizes the 2x2 placeholder to
			// the image's size.
			byte[] bytesImage = (byte[])player.customProperties["Image"];
			Texture2D image = new Texture2D(2, 2);
			image.LoadImage(bytesImage);
			profileImage.SetTexture(image);
		} else if(player!=null && player.customProperties.ContainsKey("Country")){
            // Without an image, the player's country picks a flag texture by path.
            profileImage.SetEnabled(true);
            string country = (string)player.customProperties["Country"];
            profileImage.File = "flags/flag_" + country;
        }else
			// set the default texture
			profileImage.File = "Profile";

		
		// set the car name
		modelLabel.Text = car.CarName;

        nameLabel.enabled = false;
        nameLabel.enabled = true;
        rankLabel.enabled = false;
        rankLabel.enabled = true;
        modelLabel.enabled = false;
        modelLabel.enabled = true;

	}
	void Update () {	
	}
	

}
