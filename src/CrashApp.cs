/*
 * Clicking logs, then calls TestFunc through a null reference, which throws
 * NullReferenceException. Update adds 100,000 doubles per frame only once start is true, which
 * this class never sets.
 */
using UnityEngine;

class TestClass
{
	public void TestFunc()
	{
		Debug.Log("TestFunc");
	}
}

public class CrashApp : MonoBehaviour
{
	private bool
		start = false;

	private System.Collections.Generic.List<double>
		doubles = new System.Collections.Generic.List<double>();

	// Use this for initialization
	void Start ()
	{

	}

	void OnClick()
	{
		Debug.Log("CrashApp");

		TestClass testClass = null;
		testClass.TestFunc();
	}

	// Update is called once per frame
	void Update ()
	{
		if (start == false)
		{
			return;
		}
	
		for (int i = 0; i < 100000; ++i)
		{
			doubles.Add(756656.0);
		}
	}
}
