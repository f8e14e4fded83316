/*
 * Holds one customization menu entry: id, category, icon, default flag and effect description.
 */
using UnityEngine;

public class CustomizationMenuData
{
    public int Id { get; set; }
    public string Catergory { get; set; }
    public string Icon { get; set; }
    public bool Default { get; set; }
    public string EffectDescription { get; set; }
}
