/*
 * Lays out a host list. Start tells any NetworkLobby to enter JointHostState after one second.
 * While enabled, a DoFill coroutine looks for a NetworkLobby once a second and passes it to
 * DoFilling. Every frame, Update grows or shrinks each child toward the hostIcon prefab's scale
 * and points its UIDragCamera at the shared viewCamera and rootForBounds.
 */
using UnityEngine;
using System.Collections;

public class NetworkHostsFiller : MonoBehaviour
{
	public GameObject hostIcon;
    public UIGridPaging paging;
	public UIGridSelected grid;
	public Vector3 scale = Vector3.one;
	public UIDraggableCamera viewCamera;
	public Transform rootForBounds;
	public Vector2 cellSize;
	private GuiManager gui;

	IEnumerator Start()
    {
		NetworkLobby lobby = FindObjectOfType(typeof(NetworkLobby)) as NetworkLobby;
        if (lobby)
		{
			// The state change waits one second after Start and only happens when a NetworkLobby
			// exists in the scene.
			yield return new WaitForSeconds(1);
			lobby.NextState("JointHostState");
		}

	}

	void OnEnable()
	{
		// The log is skipped in release builds; Manager.Instance must exist when the object is
		// enabled.
		if(!Manager.Instance.Release)
			Debug.Log("OnEnable NetworkHostsFiller");
		StartCoroutine("DoFill");
	}

	void OnDisable()
	{
		// Manager.Instance is checked first because OnDisable can run while Manager.Instance is
		// null.
		if(Manager.Instance && !Manager.Instance.Release)
			Debug.Log("OnDisable NetworkHostsFiller");
		StopCoroutine("DoFill");
	}

    bool hostsAreChanged(NetworkLobby lobby) 
	{
        return true;
	}

	void Update()
	{
        // MoveTowards changes each scale component by at most Time.deltaTime per frame, about one
        // unit per second.
        for (int h = 0; h < transform.childCount; h++)
        {
            GameObject target = transform.GetChild(h).gameObject;
            Vector3 targeScale = hostIcon.transform.localScale;

            target.transform.localScale = Vector3.MoveTowards(target.transform.localScale, targeScale, Time.deltaTime);
            UIDragCamera dragCamera = target.GetComponent<UIDragCamera>();
            if(dragCamera)
            {
                dragCamera.draggableCamera = viewCamera;
                dragCamera.draggableCamera.rootForBounds = rootForBounds;
            }
        }
	}
    void _Update()
    {
        for (int h = 0; h < transform.childCount; h++)
        {
            GameObject target = transform.GetChild(h).gameObject;
            // Child h targets (-h*cellSize.x, -h*cellSize.y); with cellSize (0, 40), child 2 moves
            // toward local (0, -80, 0).
            Vector3 targeLocalPosition = Vector3.zero;
            targeLocalPosition.x -= h * cellSize.x;
            targeLocalPosition.y -= h * cellSize.y;

            target.transform.localPosition = Vector3.MoveTowards(target.transform.localPosition, targeLocalPosition, Time.deltaTime);

            UIDragCamera dragCamera = target.GetComponent<UIDragCamera>();
            if (dragCamera)
            {
                dragCamera.draggableCamera = viewCamera;
                dragCamera.draggableCamera.rootForBounds = rootForBounds;
            }
        }
    }
    void DoFilling(NetworkLobby lobby)
    {
    }

    // Started and stopped by name in OnEnable/OnDisable: refills the hosts once a second while shown.
    IEnumerator DoFill()
    {
        while (true)
        {
            NetworkLobby lobby = FindObjectOfType(typeof(NetworkLobby)) as NetworkLobby;
            // hostsAreChanged returns true, so DoFilling runs on every pass in which a lobby is
            // found.
            if (lobby && hostsAreChanged(lobby))
                DoFilling(lobby);
            yield return new WaitForSeconds(1);
        }
    }
}
