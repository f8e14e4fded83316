/*
 * Builds the selfie share UI from a prefab the first time Controller is read and parents it under
 * this object.
 */
using UnityEngine;

public class ShareSelfieContainer : MonoBehaviour
{
	public static ShareSelfieContainer Instance;
	private ShareSelfieController controller;

	void Awake()
	{
		Instance = this;
	}

	public ShareSelfieController Controller 
	{ 
		get
		{
			// After HideFrame destroys the instance, Unity's null check treats the field as null
			// again, so the next read instantiates a fresh copy.
			if (controller == null)
			{
				GameObject loadedGo = GameObject.Instantiate(
					Resources.Load("Prefab/ShareSelfie"), Vector3.zero, Quaternion.identity) as GameObject;
				controller = loadedGo.GetComponent<ShareSelfieController>();

				RectTransform cachedTrans = loadedGo.GetComponent<RectTransform>();
				cachedTrans.SetParent(this.transform);
				cachedTrans.localScale = Vector3.one;
				cachedTrans.anchoredPosition3D = Vector3.zero;
				cachedTrans.sizeDelta = new Vector2(0, 0);

			}
			return controller;
		}
	}
}
