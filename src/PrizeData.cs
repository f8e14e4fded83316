/*
 * Holds one prize's amount, images, customization mark and slot, slot count and multi-card flag;
 * it has no behavior.
 */
using UnityEngine;

public class PrizeData
{
    public PrizeData() { }

    public int Id { get; set; }
    public string Prize { get; set; }
    public int Amount { get; set; }
    public string IconImage { get; set; }
    public string FrameImage { get; set; }
    public string CustomizationMark { get; set; }
    public string CustomizationSlot { get; set; }
    public int Slots { get; set; }
    public bool MultiCard { get; set; }
}
