/*
 * Lazily finds the scene's Gravitron and caches it, searching again on each read while none
 * exists.
 */
using UnityEngine;

public class Gravitron : MonoBehaviour
{
	private static Gravitron _instance = null;

	public static Gravitron instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = UnityEngine.Object.FindObjectOfType <Gravitron>();	
			}
			return _instance;
		}
	}

	void Start ()
	{
	}
	void Update ()
	{
	}
}
