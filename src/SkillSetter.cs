/*
 * Fills a fixed row of skill box images with icons and tint colours.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillSetter : MonoBehaviour {

	#region Obj to customize 
	[SerializeField] Image[] skillBoxes;
	#endregion

	public void SetSkill(int order, Sprite skillIcon, Color32 skillColor) {
		if (order < skillBoxes.Length) {
			skillBoxes [order].sprite = skillIcon;
			skillBoxes [order].color = skillColor;
		}
	}

	/// <summary>
	/// Example: with 5 boxes and order 2, boxes 2, 3 and 4 are set. If order is at or beyond the
	/// length, nothing changes.
	/// </summary>
	public void SetRemain(int order, Sprite skillIcon, Color32 skillColor) {
		for (int i = order; i < skillBoxes.Length; i++) {
			SetSkill (i, skillIcon, skillColor);
		}
	}
}
