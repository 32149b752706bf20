/*
 * Shows the bats once per run, after no object named Tutorial remains, polling every 0.2 seconds;
 * later enables destroy the bats instead.
 */
using UnityEngine;
using System.Collections;

public class HalweenBats : MonoBehaviour {

	public GameObject bats;

	private static bool played = false;

	void Start()
	{
		
	}
	void OnEnable ()
	{
		if(!played)
		{
			StartCoroutine(on_enable());
		}
		else
		{
			Destroy (bats);
		}
	}
	
	IEnumerator on_enable()
	{
		bats.SetActive(false);
		
		while(GameObject.Find("Tutorial")!=null)
		{
			yield return new WaitForSeconds(0.2f);
		}
		
		bats.SetActive (true);
		
		if(!this.gameObject.activeInHierarchy)
		{
			yield break;
		}
		
		played = true;
	}
}
