/*
 * Shows one prize bundle: a rank line, plus one text per reward and one icon per free icon slot.
 * Awake hides the texts and the whole object. Setup shows the object and, for a bundle good,
 * writes the reward texts front to back while loading icon prefabs into the slots back to front.
 * The created icons are kept in a list so Reset can destroy them and hide everything again. Setup
 * never removes earlier icons, so Reset has to run before each new Setup or the slots fill with
 * extra icons.
 */
using System.Collections.Generic;
using FuelSDKIntegration;
using FuelSDKIntegration.Structures;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RewardBundleBehaviour : MonoBehaviour {

    //------------------------------------------------------------------------
    // EDITOR VARIABLES
    //------------------------------------------------------------------------

    [SerializeField]
    private TextMeshProUGUI rankText = null;

    [SerializeField]
    private Text[] rewardTextsArray = null;

    [SerializeField]
    private GameObject[] rewardIconArray = null;
    /// <summary>
    /// This is the Image on this same object. Its sprite is copied onto every created icon that has
    /// an Image.
    /// </summary>
    private Image borderImage;

    //------------------------------------------------------------------------
    // PRIVATE VARIABLES
    //------------------------------------------------------------------------

    private List<GameObject> iconsChilds;

    //------------------------------------------------------------------------
    // MONOBEHAVIOUR METHODS
    //------------------------------------------------------------------------

    void Awake()
    {
        // The Image is fetched in Awake, so it is ready before any Setup call copies its sprite.
        borderImage = GetComponent<Image>();

        // Disable all Texts
        foreach (Text currentText in rewardTextsArray)
        {
            currentText.gameObject.SetActive(false);
        }

        // Init icons
        iconsChilds = new List<GameObject>();

		// The object starts hidden and only becomes visible when Setup receives non-null data.
		gameObject.SetActive(false);
    }
    //--------------------------------------------------------------------
    // INIT METHODS
    //--------------------------------------------------------------------

	public void Reset()
	{
		// Disable all Texts
		foreach (Text currentText in rewardTextsArray)
		{
			currentText.gameObject.SetActive(false);
		}

		// Only icons that Setup instantiated are destroyed; the slot objects in rewardIconArray
		// stay in place.
		foreach (GameObject currentChild in iconsChilds)
		{
			Destroy(currentChild);
		}
		iconsChilds.Clear();

		gameObject.SetActive(false);
	}

    public void Setup(VirtualGoodData virtualGoodData)
    {
        // Null data leaves the bundle hidden.
        if (virtualGoodData != null)
        {
            gameObject.SetActive(true);

            if (rankText != null)
            {
                rankText.text = string.Format(CalviNor.Localization.Get("txt_tourn_rank"), virtualGoodData.PrizeDescription );
            }
            // Only a bundle good gets reward texts and icons; any other good type shows just the
            // rank text.
            VellafenIgniteVirtualGoodBundle vellafenVirtualGoodBundle = virtualGoodData.GameVirtualGood as VellafenIgniteVirtualGoodBundle;

            if (vellafenVirtualGoodBundle != null)
            {
                int rewardIndex = 0;
				// Texts are filled forwards and icons backwards from the last slot. For example,
				// three rewards with four slots use texts 0, 1, 2 and slots 3, 2, 1. Rewards
				// beyond the text count get no text, and rewards beyond the slot count get no
				// icon, but the loop still advances both indices.
				int iconIndex = rewardIconArray.Length - 1;

                foreach (VellafenIgniteVirtualGood virtualGood in vellafenVirtualGoodBundle.Rewards)
                {
                    if (rewardIndex < rewardTextsArray.Length)
                    {
                        rewardTextsArray[rewardIndex].gameObject.SetActive(true);
                        rewardTextsArray[rewardIndex].text = virtualGood.Value + " " + virtualGood.GetName();
                    }

					if (iconIndex >= 0)
					{
						// If the prefab path does not load, the slot stays empty but both indices
						// still advance, so later rewards keep their text and slot pairing.
						GameObject rewardIconPrefab = Resources.Load(virtualGood.GetIconPrefabPath()) as GameObject;
	                    if (rewardIconPrefab != null)
	                    {
	                        GameObject rewardIcon = Instantiate(rewardIconPrefab, Vector3.zero, Quaternion.identity);
	                        if (rewardIcon != null)
	                        {
                                iconsChilds.Add(rewardIcon);

                                Image icon = rewardIcon.GetComponent<Image>();
                                if (icon != null && borderImage != null)
                                {
                                    icon.sprite = borderImage.sprite;
                                }

	                            RectTransform rewardRectTransform = rewardIcon.GetComponent<RectTransform>();
	                            if (rewardRectTransform != null)
	                            {
		                            // The icon is re-parented to the slot, then its scale and
		                            // anchored position are reset so it sits on the slot's anchor
		                            // at normal size.
		                            rewardRectTransform.SetParent(rewardIconArray[iconIndex].transform);
		                            rewardRectTransform.localScale = Vector3.one;
		                            rewardRectTransform.anchoredPosition3D = Vector3.zero;

									RectTransform parentRect = rewardIconArray[iconIndex].GetComponent<RectTransform>();
									if (parentRect != null)
									{
										// Copying the slot's sizeDelta makes the icon match the
										// slot's size.
										rewardRectTransform.sizeDelta = parentRect.sizeDelta;
									}
								}
                            }
                        }
			        }
					rewardIndex++;
		            iconIndex--;
                }
            }
        }
    }
}
