/*
 * Its fields describe a player list layout, and enabling or disabling it starts or stops a
 * coroutine named DoFill by name. A log line is written when Manager.Instance.Release is false.
 */
using UnityEngine;

public class NetworkPlayersFiller : MonoBehaviour
{
	public GameObject playerPref;
    public UIGridPaging paging;
	public UIGridSelected grid;
	public Vector3 scale = Vector3.one;
	public UIDraggableCamera viewCamera;
	public Transform rootForBounds;
	public float cellHeight;
	public Transform playerPos;
    // Use this for initialization
	void Start () {
	
	}

	void OnEnable()
	{
		if(!Manager.Instance.Release)
			Debug.Log("start NetworkPlayersFiller");
		StartCoroutine("DoFill");
	}

	void OnDisable()
	{
		if(Manager.Instance && !Manager.Instance.Release)
			Debug.Log("stop NetworkPlayersFiller");
		StopCoroutine("DoFill");
	}

	void OnDestroy()
	{
	}
}
