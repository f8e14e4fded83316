/*
 * Drives the selfie frame's effects: PopFrame shows the frame and runs the caller's callback after
 * its dissolve, TakeScreenShotEffect flashes and shows loading, HideFrame dissolves the frame out.
 */
using CalviNor;
using UnityEngine;
using UnityEngine.UI;

public class ShareSelfieController : MonoBehaviour
{
	[SerializeField] private GameObject frameObject;
	[SerializeField] private ImageDissolve flashScreen;
	[SerializeField] private Text nameTextfield;

	[SerializeField] private ImageDissolve frameDissolve;
	[SerializeField] private GameObject loadingObject;

	public void PopFrame(MethodVoid callback)
	{
		frameObject.SetActive(true);

		frameDissolve.callback = callback;
		frameDissolve.Play();
	}

	public void TakeScreenShotEffect()
	{
		flashScreen.callback = () =>
		{
			flashScreen.SwapColor();
			flashScreen.Play();
		};
		flashScreen.Play();
		loadingObject.SetActive(true);
	}

	public void HideFrame()
	{
		loadingObject.SetActive(false);
		frameDissolve.SwapColor();
		// After the closing dissolve, unused assets are unloaded and this object destroyed, so the
		// container builds a new one next time.
		frameDissolve.callback = () =>
		{
			Resources.UnloadUnusedAssets();
			Destroy(gameObject);
		};

		frameDissolve.Play();
	}
}
