/*
 * Names one Spine slot and the attachment to place in it. An AttachmentName of "empty" makes
 * SpineCustomizationSetter clear that slot.
 */
using UnityEngine;

public class CustomizationData
{
    public int Id { get; set; }
    public int HeroId { get; set; }
    public string SlotName { get; set; }
    public string Mark { get; set; }
    public string AttachmentName { get; set; }
}
