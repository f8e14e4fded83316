using UnityEngine;
using System;
using UnityEngine.CrashLog;

public class ThrowMeAnException : MonoBehaviour {

	// Use this for initialization
	private void Awake () {
		// Runs in Awake so reporting is set up before any button can call CrashForMe.
		CrashReporting.Init("YOUR_CRASH_REPORTING_APP_ID",string.Empty,string.Empty);
	}
	
	// Actually throw an instance of System.Exception
	public void CrashForMe () {
		throw new Exception("Button press exception");
	}
}
