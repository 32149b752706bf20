/*
 * Toggle for a room's pro mode, shown only to the master client. Awake hides every part.
 * OnJoinedRoom and OnMasterClientSwitched then either show the label plus the icon matching
 * NetworkLobby.isPro, or hide everything for non-masters. A click flips isPro, stores it as the
 * room's "proMode" custom property, and swaps the two icons. In a room whose RoomType is "Soccer",
 * the button destroys itself.
 */
using UnityEngine; 

public class ProModeButton : MonoBehaviour
{
	public UITextureDynamic icon;
    public UITextureDynamic icon_d;
    public UILabel label;

    //Set it invisilbe until I am the master client 
    public static ProModeButton instance;
    

    void Awake()
    {
        instance = this;
        icon.gameObject.SetActive(false);
        icon_d.gameObject.SetActive(false);
        if (label)
            label.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        instance = null;
    }
	
	void Start()
	{
    }
	
	void OnClick()
	{
		
		// A click from a non-master changes nothing.
		if(!PhotonNetwork.isMasterClient)
            return;

        // The new value is written to the room's custom properties, so it is stored with the room
        // as well as in the static flag.
        NetworkLobby.isPro = !NetworkLobby.isPro;
        ExitGames.Client.Photon.Hashtable table = new ExitGames.Client.Photon.Hashtable();
        table["proMode"] = NetworkLobby.isPro;
        PhotonNetwork.room.SetCustomProperties(table, null, NetworkLobby.UseWebRooms);

        icon.gameObject.SetActive(NetworkLobby.isPro);
        icon_d.gameObject.SetActive(!NetworkLobby.isPro);
	}

    public void OnJoinedRoom()
    {
		// The nested checks confirm a room and a RoomType key exist before casting the value to
		// string.
		if(PhotonNetwork.room != null)
		if(PhotonNetwork.room.customProperties.ContainsKey("RoomType"))
		if((string)PhotonNetwork.room.customProperties["RoomType"] == "Soccer")
		{
			Destroy(gameObject);
			return;
		}
		
        //Check if I am still the master client .
        if (!PhotonNetwork.isMasterClient)
        {
            icon.gameObject.SetActive(false);
            icon_d.gameObject.SetActive(false);
            label.gameObject.SetActive(false);
            
            return;
        }
        else
        {
            // icon shows while pro is on and icon_d while it is off, so exactly one of them is
            // active.
            icon.gameObject.SetActive(NetworkLobby.isPro);
            icon_d.gameObject.SetActive(!NetworkLobby.isPro);
            label.gameObject.SetActive(true);
        }
        
    }

    public void OnMasterClientSwitched(PhotonPlayer player)
    {
        if (!PhotonNetwork.isMasterClient)
        {
            icon.gameObject.SetActive(false);
            icon_d.gameObject.SetActive(false);
            label.gameObject.SetActive(false);
            return;
        }
        else
        {
            icon.gameObject.SetActive(NetworkLobby.isPro);
            icon_d.gameObject.SetActive(!NetworkLobby.isPro);
            label.gameObject.SetActive(true);
        }
    }
}
