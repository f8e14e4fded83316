/*
 * A table cell that passes both refresh calls on to an optional SwitchJourneyCell, skipped when
 * none is assigned, and opens the customization popup when clicked.
 */
using System.Collections;
using UnityEngine;
using CalviNor;

public class CustomizationCell : GameTableViewCell
{
	[SerializeField]
	SwitchJourneyCell switchJourneyCell = null;


	public override void UpdateProgressiveInformations()
	{
		if (switchJourneyCell)
			switchJourneyCell.UpdateProgressiveInformations();
	}

	public override void UpdateInformations()
	{
		if (switchJourneyCell)
			switchJourneyCell.UpdateInformations();
	}

	public void OnClick()
	{
		Hashtable propTable = new Hashtable();
		propTable[PopupProperty.Prefab] = SceneInstance<PopupManager>.Instance.GetPopupPrefab(PopupPrefab.CustomizationPopup);
		SceneInstance<PopupManager>.Instance.AddPopupToQueueAndShow(propTable);
	}
}
