/*
 * Table-cell version of the reward bundle display. The table view first gives the cell a good with
 * SetVirtualGoodData and a row number. UpdateInformations then picks a background for the row,
 * hides the reward texts and destroys the icons from the previous update. After that it rebuilds
 * the rank text, reward texts and icons the same way the bundle behaviour does. Cells are reused
 * for different rows, so every update clears the old texts and icons before writing new ones.
 */
using System.Collections.Generic;
using FuelSDKIntegration;
using FuelSDKIntegration.Structures;
using FuelSDKIntegration.UIManager;
using Tacticsoft;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RewardCell : GameTableViewCell
{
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
    /// Background variants chosen by row: entries 0 to 2 serve the first three rows and entry 3
    /// serves every later row, so at least four entries are needed.
    /// </summary>
    [SerializeField]
    private GameObject[] cellBackground = null;

    /// <summary>
    /// Image of the background that is currently active, set by SetBackground; its sprite is copied
    /// onto the reward icons.
    /// </summary>
    private Image backgroundImageRef;
    private GameObject backgroundBG;
    //------------------------------------------------------------------------
    // PRIVATE VARIABLES
    //------------------------------------------------------------------------

    private VirtualGoodData localVirtualGoodData;
    /// <summary>
    /// Icons created by the last update, destroyed at the start of the next one.
    /// </summary>
    private List<GameObject> rewardIcons = new List<GameObject>();

    /// <summary>
    /// A null good keeps the previously stored good and logs an error, so a reused cell would go on
    /// showing its old data.
    /// </summary>
    public void SetVirtualGoodData(VirtualGoodData virtualGoodData)
    {
        if (virtualGoodData != null)
        {
            localVirtualGoodData = virtualGoodData;
        }
        else
        {
            FuelSDKCommon.Log(FuelSDKCommon.LogLevel.LOG_ERROR, " the virtual good send is null - check error");
        }
    }

    //--------------------------------------------------------------------
    // UPDATE METHODS
    //--------------------------------------------------------------------

    public override void UpdateInformations()
    {
        // Nothing is drawn until a good has been set.
        if (localVirtualGoodData != null)
        {
            // Colors and texts
            SetBackground();
            // Disable all Texts
            foreach (Text currentText in rewardTextsArray)
            {
                // Texts are hidden first, so a bundle with fewer rewards than the row shown before
                // leaves no stale lines.
                currentText.gameObject.SetActive(false);
            }
            // Remove the icons of the previous update
            foreach (GameObject oldIcon in rewardIcons)
            {
                Destroy(oldIcon);
            }
            rewardIcons.Clear();

            if (rankText != null)
            {
                rankText.text = string.Format(CalviNor.Localization.Get("txt_tourn_rank"), localVirtualGoodData.PrizeDescription );
            }

            // Only a bundle good gets reward texts and icons; other goods show just the rank text.
            VellafenIgniteVirtualGoodBundle vellafenVirtualGoodBundle = localVirtualGoodData.GameVirtualGood as VellafenIgniteVirtualGoodBundle;

            if (vellafenVirtualGoodBundle != null)
            {
                int rewardIndex = 0;
                // For example, two rewards with three slots use texts 0 and 1 and icon slots 2 and
                // 1. Rewards past either array's length are skipped for that array only.
                int iconIndex = rewardIconArray.Length - 1;

                foreach (VellafenIgniteVirtualGood virtualGood in vellafenVirtualGoodBundle.Rewards)
                {
                    if (rewardIndex < rewardTextsArray.Length)
                    {
                        rewardTextsArray[rewardIndex].gameObject.SetActive(true);
                        rewardTextsArray[rewardIndex].text = virtualGood.Value + " " + virtualGood.GetName();
                    }

					// Slots are filled from the last icon slot backwards. Icons created here are
					// kept so the next update removes them.
					if (iconIndex >= 0)
                    { 
					    // A path that fails to load leaves the slot empty while the indices still
					    // advance.
					    GameObject rewardIconPrefab = Resources.Load(virtualGood.GetIconPrefabPath()) as GameObject;
	                    if (rewardIconPrefab != null)
	                    {
	                        GameObject rewardIcon = Instantiate(rewardIconPrefab, Vector3.zero, Quaternion.identity);
	                        if (rewardIcon != null)
	                        {
                                rewardIcons.Add(rewardIcon);
                                Image icon = rewardIcon.GetComponent<Image>();
                                if (icon != null && backgroundImageRef != null)
                                {
                                    // This sprite comes from the background chosen at the top of
                                    // this update, so SetBackground has to run before the icon
                                    // loop.
                                    icon.sprite = backgroundImageRef.sprite;
                                }

	                            RectTransform rewardRectTransform = rewardIcon.GetComponent<RectTransform>();
	                            if (rewardRectTransform != null)
	                            {
		                            // The icon is re-parented to the slot, its scale and position
		                            // are reset, and it takes the slot's size.
		                            rewardRectTransform.SetParent(rewardIconArray[iconIndex].transform);
		                            rewardRectTransform.localScale = Vector3.one;
		                            rewardRectTransform.anchoredPosition3D = Vector3.zero;

									RectTransform parentRect = rewardIconArray[iconIndex].GetComponent<RectTransform>();
									if (parentRect != null)
									{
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

    /// <summary>
    /// Nothing changes between full updates for this cell.
    /// </summary>
    public override void UpdateProgressiveInformations()
    {
    }

    //--------------------------------------------------------------------
    // GUI METHODS
    //--------------------------------------------------------------------

    private void SetBackground()
    {
        // Every background is hidden first so a reused cell ends up with only one active
        // background.
        foreach(GameObject g in cellBackground)
            g.SetActive(false);

        // Rows 0, 1 and 2 use their own entry and any other value uses entry 3. For example, row 5
        // uses cellBackground[3].
        switch (RowNumber)
        {
            case 0: {
                backgroundBG = cellBackground[RowNumber];
                break;
            }
            case 1: {
                backgroundBG = cellBackground[RowNumber];
                break;
            }
            case 2: {
                backgroundBG = cellBackground[RowNumber];
                break;
            }
            default: {
                backgroundBG = cellBackground[3];
                break;
            }
        }

        backgroundBG.SetActive(true);
        // The Image is cached so the icon loop can copy its sprite.
        backgroundImageRef = backgroundBG.GetComponent<Image>();
    }
}
