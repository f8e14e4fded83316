/*
 * Describes one passive skill type's text and icons and maps its affected-type name to a
 * GameProperty.
 */
using UnityEngine;

public class PassiveSkillTypeData
{
	public PassiveSkillTypeData() {}
    public int TypeId { get; set; }
	public string Description { get; set; }
	public string Icon { get; set; }
	public string PopupIcon { get; set; }

	public string AffectedType
	{
        set
        {
            // Matching ignores case; unknown names are logged and fall back to
            // GameProperty.RealTime.
            try
            {
                this.AffectedProperty = (GameProperty)System.Enum.Parse(typeof(GameProperty), value, true);
            }
            catch (System.ArgumentException)
            {
                Debug.Log(value + "is not member of GameProperty");
                this.AffectedProperty = GameProperty.RealTime;
            }
		}
	}

    public GameProperty AffectedProperty { get; private set; }
}
