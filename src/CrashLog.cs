/*
 * Keeps this object across scene loads and starts crash reporting in Awake.
 */
using UnityEngine;
using UnityEngine.CrashLog;
using System;

public class CrashLog : MonoBehaviour
{
	void Awake(){
		DontDestroyOnLoad(gameObject);
		CrashReporting.Init ("YOUR_CRASH_REPORTING_APP_ID", String.Empty, String.Empty);
	}
}
