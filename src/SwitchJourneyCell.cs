/*
 * Shows and handles the button that switches to the second journey. UpdateProgressiveInformations
 * decides whether the button is locked, and it reruns whenever hero 0 is upgraded while the cell
 * is enabled. Clicking the button either shows an info popup before the first switch or switches
 * straight away.
 */
using System.Collections;
using CalviNor;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SwitchJourneyCell : MonoBehaviour {
	#region Obj to customize
	[SerializeField] Image bg;
	[SerializeField] ImageSetter switchJourneyButtonImageSetter;
	[SerializeField] Button switchJourneyButton;
	[SerializeField] TextMeshProUGUI switchJourneyText;
	#endregion

	void OnEnable() {
        ActionController.OnHeroUpgraded += OnHeroUpgraded;
    }

	void OnDisable() {
        ActionController.OnHeroUpgraded -= OnHeroUpgraded;
	}

	/// <summary>
	/// Upgrades to any id other than 0 are ignored.
	/// </summary>
	void OnHeroUpgraded(int id, int amount) {
		if(id == 0) {
			UpdateProgressiveInformations();
		}
	}

	public void UpdateInformations() {
		UpdateProgressiveInformations();
	}

	/// <summary>
	/// The button unlocks once Heman's level reaches the requirement, or whenever the first switch
	/// has already happened, whatever the level. Example: with a requirement of 50, a level of 30
	/// and no switch yet, the button is disabled and the requirement text is formatted with 50.
	/// </summary>
	public void UpdateProgressiveInformations() {
        if (DataCenter.Instance.Heman.Level >= GameSetting.SecondJourneyHemanLevelRequirement ||
            !GameSave.FirstTimeSwitchJourney) {
            switchJourneyButtonImageSetter.SetUIActive(true);
            switchJourneyButton.interactable = true;
            switchJourneyText.text = Localization.Get("txt_second_journey_button_text");
        } else {
            switchJourneyButtonImageSetter.SetUIActive(false);
            switchJourneyButton.interactable = false;
            switchJourneyText.text = string.Format(Localization.InsideLocalize(Localization.Get("txt_second_journey_button_requirement")), GameSetting.SecondJourneyHemanLevelRequirement);
        }
	}

	/// <summary>
	/// Before the first switch, SwitchJourneyFirstTime runs only when the popup's confirm button is
	/// pressed. Every later switch skips the popup.
	/// </summary>
	public void SwitchJourneyButtonOnClick() {
		if(GameSave.FirstTimeSwitchJourney) {
            Hashtable ht = new Hashtable();
            ht[PopupProperty.Prefab] = SceneInstance<PopupManager>.Instance.GetPopupPrefab(PopupPrefab.SecondJourneyInfoPopup);
            ht[PopupProperty.ConfirmButton] = new ButtonFormat(() => SceneInstance<ActionController>.Instance.SwitchJourneyFirstTime());
            SceneInstance<PopupManager>.Instance.AddPopupToQueueAndShow(ht);
        } else {
			SceneInstance<ActionController>.Instance.SwitchJourney();
		}
	}
}
