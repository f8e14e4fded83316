using UnityEngine;

/// <summary>
/// Receives speech-recognizer and microphone-permission results as string messages and passes them
/// on to the static delegates.
/// </summary>
public class SpeechRecognizer : MonoBehaviour
{
	/// <summary>
	/// The last instance to run Awake becomes Instance; nothing stops a second object from
	/// replacing it.
	/// </summary>
	public static SpeechRecognizer Instance;

	public delegate void RecognizerCallback(string result);

	/// <summary>
	/// Static delegates stay subscribed across scene loads, so subscribers must remove themselves
	/// when they go away.
	/// </summary>
	public static RecognizerCallback OnSpeechRecognizerInited;							// Delegate for init function
	public static RecognizerCallback OnSpeechRecognizerInitedFail;						// Delegate for SR error
	public static RecognizerCallback OnSpeechRecognizerDidSuccess;
	public static RecognizerCallback OnSpeechRecognizerSessionDidEnd;
	public static RecognizerCallback OnRequestMicPremissionDidSuccess;					// Delegate for Microphone selector message
    public static RecognizerCallback OnRequestMicPremissionDidFail;						// Delegate for SR error

	protected double silentTimeLimitation = 2;
	
	void Awake()
	{
		Instance = this;
		// The callbacks are called on this object by name, so it has to survive scene loads.
		DontDestroyOnLoad(this);	// We don't want our SR class to be destroyed in scene loading
	}
	
	public void Init()
	{
		// Called when SR session first init
		Debug.Log("[Unity SR Wrapper] Init");
	}
	
	public void StartRecordSpeech()
	{
		Debug.Log("[Unity SR Wrapper] StartRecordSpeech");
	}
	
	public void EndRecordSpeech()
	{
	}
	
	/// <summary>
	/// Always reports false in this class, whatever has been received.
	/// </summary>
	public bool IsInited()
	{
		return false;
	}
	
	public bool IsRecording()
	{
		return false;
	}
	
	// Call back function, notifying what happening on SR interface
	public void SpeechRecognizerInited(string result)
	{
		Debug.Log("[Unity SR Wrapper] Inited: " + result);
		// Each handler checks for null because with no subscribers, invoking the delegate would
		// throw.
		if (OnSpeechRecognizerInited != null)
		{
			OnSpeechRecognizerInited(result);
		}
	}

	// This call back function used in SR success
	public void SpeechRecognizerSuccess(string result)
	{
		Debug.Log("[Unity SR Wrapper] SR Permission Success: " + result);
		if(OnSpeechRecognizerDidSuccess != null)
		{
			OnSpeechRecognizerDidSuccess(result);
		}
	}
	
	// SR fail call back function
	public void SpeechRecognizerFail(string result)
	{
		Debug.Log("[Unity SR Wrapper] SR Permission Fail: " + result);
		if(OnSpeechRecognizerInitedFail != null)
		{
			OnSpeechRecognizerInitedFail(result);
		}
	}
	
	// Called when user allow to use microphone
	public void SpeechRecognizerMicPermissionGranted(string result)
	{
		Debug.Log("[Unity SR Wrapper] Mic Permission Granted: " + result);
		if(OnRequestMicPremissionDidSuccess != null)
		{
			OnRequestMicPremissionDidSuccess(result);
		}
	}
	
	// Called when user reject to the use ofmicrophone
	public void SpeechRecognizerMicPermissionDenied(string result)
	{
		Debug.Log("[Unity SR Wrapper] Mic Permission Denied: " + result);
		if(OnRequestMicPremissionDidFail != null)
		{
			OnRequestMicPremissionDidFail(result);
		}
	}
	
	// Time limitation callback function
	public void SpeechRecognizerSessionEnd(string result)
	{
		Debug.Log("[Unity SR Wrapper] Reached SR time limitation: " + result);
		if (OnSpeechRecognizerSessionDidEnd != null)
		{
			OnSpeechRecognizerSessionDidEnd(result);
		}
	}
}
