/*
 * Table cell with no displayed data. Its SwitchJourney handler passes the tap on to
 * ActionController.SwitchJourney.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Return cell UI.
/// </summary>
public class ReturnCell : GameTableViewCell
{
    public override void UpdateProgressiveInformations()
    {
    }

    public override void UpdateInformations()
    {
    }

    public void SwitchJourney()
    {
        SceneInstance<ActionController>.Instance.SwitchJourney();
    }
}
