/*
 * Holds a page title through a plain get/set property.
 */
using UnityEngine;
public class PageInfo : MonoBehaviour {
	string title;
	public string Title
	{
		get{
			return this.title;
		}
		set{
			title = value;
		}
	}
	
	void Start () {
	
	}
}
