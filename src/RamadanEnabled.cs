/*
 * Shows or hides its GameObject according to a stored flag or a named event. With no OnEvent, the
 * object is active when the stored Ramadan flag's truth equals Enable. Otherwise
 * RamadanManager.HasEvent decides, for both the object and ApplyTo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RamadanEnabled : MonoBehaviour
{
	public bool Enable;
	public string OnEvent;
	
	public List<Transform> ApplyTo;
	
	public static Dictionary<int, RamadanEnabled> All = new Dictionary<int, RamadanEnabled>();
	
	[HideInInspector]
	public Animation eventAnimation;
	
	private void Awake()
	{
		StartEventLogic();
	}
	
	public void StartEventLogic()
	{
		// Stopping by name first keeps repeated calls from stacking evaluations.
		StopCoroutine("_StartEventLogic");
		StartCoroutine("_StartEventLogic");
	}
	
	IEnumerator _StartEventLogic()
	{
		if (string.IsNullOrEmpty(OnEvent))
		{
			var ramadan = PlayerPrefs.GetInt("Ramadan", 0);
			gameObject.SetActive((ramadan != 0) == Enable);
		}
		else
		{
			var onEvent = RamadanManager.HasEvent(OnEvent);
			
			foreach (var transform in ApplyTo)
			{
				transform.gameObject.SetActive(onEvent == Enable);
			}
				
			gameObject.SetActive(onEvent == Enable);
		}
		
		yield break;
	}
	
	public void PlayAnimation()
	{
		// Does nothing while the object is hidden.
		if (!gameObject.activeSelf) return;
		
		if (eventAnimation != null)
		{
			eventAnimation.Play();
		}
	}
}
