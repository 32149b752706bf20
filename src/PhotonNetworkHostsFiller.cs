/*
 * Shows a scrollable room list in a fixed set of PhotonHostIcon children. Rooms come either from
 * NetworkLobby's web-room fetching, which calls DoFilling back, or from the FetchRooms coroutine,
 * which connects to Photon and refills every two seconds. DoFilling sorts and filters the list,
 * sets count and picks which status label shows, then calls Drag. Drag turns vertical movement
 * from mouse wheel, arrow keys or callers into whole-row steps of index and then fills the icons
 * through updateRooms.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class PhotonNetworkHostsFiller : MonoBehaviour
{
    public UILabel serversCount;
    public UILabel connectingLabel;
    public UILabel noserversLabel;
    public UILabel waitingLabel;
    /// <summary>
    /// Size of the filtered list. It stays at 100 until the first DoFilling, and Drag only scrolls
    /// while it exceeds rowsCount.
    /// </summary>
    public int count = 100;
	/// <summary>
	/// First visible row, kept between 0 and count - rowsCount by Drag.
	/// </summary>
	public int index;
	public int rowsCount = 5;
	public string filter;
	private GuiManager gui;
	/// <summary>
	/// Set in Awake to the most recently awoken instance.
	/// </summary>
	public static PhotonNetworkHostsFiller Instance;
	public string noServersText = "No Servers Available";
	public Vector2 cellSize;
	public Vector2 uiScale = Vector2.one;
	
	private List<string> serversName = new List<string>();
	private string scrollAxisName = "Mouse ScrollWheel";


	public string Filter {
		get {
			return filter;
		}
		set {
			// Setting the same value does nothing; any other value refilters and redraws at once.
			if(filter == value)
				return;
			filter = value;
			DoFilling();
		}

	}

	string NoServersText {
		get {
			if(!ConfigFile.underDebugging)
				return noServersText;

			return noServersText + " [" + (GameConfig.androidBundleVersionCode * 5) + "]";

		}
	}

	void Awake()
	{
		Instance = this;
	}

	void Start()
    {
    }
	
	private List<RoomInfo> rooms = new List<RoomInfo>();
    private List<WebRoomInfo> webRooms = new List<WebRoomInfo>();

    void OnEnable()
	{
        // Must match OnDisable, which unregisters the same callback or stops the same coroutine.
        if (NetworkLobby.UseWebRooms == true)
            NetworkLobby.DoFetchingWebRooms(DoFilling);
		else
			StartCoroutine("FetchRooms");
    }

	void OnDisable()
	{
        if (NetworkLobby.UseWebRooms == true)
            NetworkLobby.StopFetchingWebRooms(DoFilling);
		else
			StopCoroutine("FetchRooms");
	}

	void updateRooms()
	{
        

        // This local count shadows the field and is the current list size, so icons past the end
        // get a null room.
        int count = (NetworkLobby.UseWebRooms == false) ? rooms.Count : webRooms.Count;
        List<string> names = new List<string>();
		PhotonHostIcon[] icons = GetComponentsInChildren<PhotonHostIcon>();
		for(int i=0;i<icons.Length;i++)
		{
			// Icon i shows room index+i-1. With index 3, icon 0 shows room 2 numbered 3, and with
			// index 0 icon 0 shows an empty slot numbered 0.
			int ii = i + index;
			ii--;
			if(count > ii && ii >= 0)
			{
                if (NetworkLobby.UseWebRooms == true)
                {
                    WebRoomInfo r = webRooms[ii];
                    icons[i].setRoom(r, ii+1, false);
                    names.Add(r.GameId);
                }
                else
                {
                    RoomInfo r = rooms[ii];
                    icons[i].setRoom(r, ii + 1, false);
                    names.Add(r.name);
                }                
			}
			else
			{
				icons[i].setRoom(null, ii+1, false);
			}
		}
		
		serversName.Clear();
		serversName.AddRange(names);
	}

	void DoFilling()
	{
        if (NetworkLobby.UseWebRooms == true)
        {
            NetworkLobby.getSortedRoomsList(ref webRooms, filter);
            count = webRooms.Count;
        }
		else
		{
			NetworkLobby.getSortedRoomsList(ref rooms, filter);
			count = rooms.Count;
		}

		if(count == 0)
		{
            serversCount.gameObject.SetActive(false);
			connectingLabel.gameObject.SetActive(false);
			waitingLabel.gameObject.SetActive(false);
			noserversLabel.gameObject.SetActive(true);

		}
		else
		{
			noserversLabel.gameObject.SetActive(false);
			connectingLabel.gameObject.SetActive(false);
			waitingLabel.gameObject.SetActive(false);
			
			serversCount.gameObject.SetActive(true);
			serversCount.text = count + "";
			serversCount.pivot = UIWidget.Pivot.Center;
			serversCount.mFixArabic = false;
			
		}
		
		
		// A zero Drag clamps index and position to the new count and refreshes the icons.
		Drag(Vector2.zero);
	}

	IEnumerator FetchRooms()
    {
        noserversLabel.gameObject.SetActive(false);
        waitingLabel.gameObject.SetActive(false);
        serversCount.gameObject.SetActive(false);
        connectingLabel.gameObject.SetActive(true);
        

        // Waits a frame at a time until region finding ends, then polls every 0.2 seconds until
        // connected and joined to the lobby.
        while (NetworkLobby.FindingBestRegion)
        {
            yield return null;

        }
        NetworkLobby.Connect();
				
		while(!PhotonNetwork.connected)
        {

            yield return new WaitForSeconds(0.2f);
        }
		
		while (PhotonNetwork.connectionStateDetailed != ClientState.JoinedLobby)
        {

            yield return new WaitForSeconds(0.2f);
        }

		GuiManager.DestroyLastProgress();
		gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;
		UITable uitable = GetComponent<UITable>();

        int count = 0;
		while(true)
		{
			if(gui == null)
				gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;

			// While the lobby has no rooms, checks once a second and shows only the waiting label.
			while(NetworkLobby.IsRoomsListEmpty())
			{
				Debug.Log("wait rooms PhotonNetwork.connectionStateDetailed  is " + PhotonNetwork.connectionStateDetailed);
				yield return new WaitForSeconds(1);
				
				noserversLabel.gameObject.SetActive(false);
				serversCount.gameObject.SetActive(false);
				connectingLabel.gameObject.SetActive(false);
				waitingLabel.gameObject.SetActive(true);


            }

            DoFilling();
            yield return new WaitForSeconds(2);
			
		}
	}

	public void Update ()
	{
		float scrollAxis = Input.GetAxis (scrollAxisName);
		
		
		if (scrollAxis != 0)
		{
			// The wheel is inverted and scaled by scrollSpeed; each held arrow key moves
			// 0.1*scrollSpeed per frame, 20 units at the default.
			Drag(new Vector2(0, -1 * scrollAxis * scrollSpeed));
		}
		
		if(Input.GetKey(KeyCode.DownArrow ))
		{
			Drag(new Vector2(0,0.1f * scrollSpeed));
		}
		else if(Input.GetKey(KeyCode.UpArrow ))
		{
			Drag(new Vector2(0,-0.1f * scrollSpeed));
		}
	}	

	public float scrollSpeed = 200.0f;
	
	public void Drag(Vector2 delta)
    {
		// delta is scaled per axis by uiScale, and only its y part is used, added to the current
		// local y.
		Vector2 deltaTemp = Vector2.Scale(delta,uiScale);
		float y = transform.localPosition.y + deltaTemp.y; 
		if (count > rowsCount)
        {
			

			// Whole cells move into index. With cellSize.y 40 and y 95, index rises twice and y
			// ends at 15. A cellSize.y of zero skips the loop.
			while (cellSize.y > 0 && Mathf.Abs(y) > cellSize.y)
            {
				index += (y > 0) ? 1 : -1;
				y = Mathf.MoveTowards(y, 0, cellSize.y);
			}

			index = Mathf.Clamp(index, 0, count - rowsCount);
			// At the first row the list can't move below its rest position, and at the last row it
			// can't move above it.
			if (index == 0)
			{
                y = Mathf.Max(y, 0);

			}

			if (index >= count - rowsCount)
			{
                y = Mathf.Min(y, 0);
			}
				
		}
		else
		{
			// With no more rooms than rows, scrolling is reset.
			index = 0;
			y = 0;
		}

		transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z);

		updateRooms();
	}
	
	public void Scroll(float delta){
	}
}
