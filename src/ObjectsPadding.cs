/*
 * At Start, hands the scene object named FlagPrefab to each child's flagInformation so it can
 * build its content; nothing happens if that object is absent. Reposition sorts the children by
 * trimmed file name and lays them out in a grid with colums cells per row.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class ObjectsPadding : MonoBehaviour {
	
	public Vector2 padding = Vector2.zero;
	public int colums = 5;
	
	void Start() {		
		GameObject flagPrefab = GameObject.Find("FlagPrefab");
		if(flagPrefab == null)
			return;
		for(int i = 0; i < transform.childCount; i++)
		{
			flagInformation flagInfo = transform.GetChild(i).GetComponent<flagInformation>();
			if(flagInfo)
				flagInfo.createContent(flagPrefab);
		}
	
	}
	/// <summary>
	/// Children with no flagInformation sort first. Each comparison also renames both objects to
	/// the trimmed name plus "_Flag". Remove(0,5) needs file names of at least five characters.
	/// </summary>
	static int CompareGoByCountryName(Transform x, Transform y)
	{
		flagInformation fi1 = x == null ? null : x.GetComponent<flagInformation>();
		flagInformation fi2 = y == null ? null : y.GetComponent<flagInformation>();
		if(fi1 == null) {
			if(fi2 == null) return 0;
			else return -1;
		}
		if(fi2 == null) {
			return 1;
		}
		string str1 = fi1.fileName.Remove(0,5);
		string str2 = fi2.fileName.Remove(0,5);
		
		fi1.gameObject.name = str1+"_Flag";
		fi2.gameObject.name = str2+"_Flag";
		return str1.CompareTo(str2);
	}
	void Reposition () {	
		List<Transform> children = new List<Transform>();
	    foreach (Transform t in transform) {
	        children.Add(t);
	    }
		children.Sort(CompareGoByCountryName);

		int len = transform.childCount;
		for(int i = 0; i<len; ++i)
		{
			// With colums 5, child 7 lands at row 1, column 2, giving (2*padding.x, padding.y).
			int row = i / colums;
			int column = i % colums;
			children[i].transform.localPosition = new Vector3(column  * padding.x, row * padding.y, 0);
			
		}
	}
}
