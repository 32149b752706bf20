/*
 * Logs the same error message on start and on each NGUI click, select or unselect callback it
 * receives, and does nothing else.
 */
using UnityEngine;

public class PhotonModeButton : MonoBehaviour {	
	public int index;
	UIGridSelected uiGridSelected;
	
	void Start()
	{
		Debug.LogError ("==================================== prepare to delete ============================ ");
	}
	
	void OnClick()
	{
		Debug.LogError ("==================================== prepare to delete ============================ ");
	}
	
	void OnSelectItem()
	{
		Debug.LogError ("==================================== prepare to delete ============================ ");
	}
	
	void OnUnSelectItem()
	{
		Debug.LogError ("==================================== prepare to delete ============================ ");
	}
}
