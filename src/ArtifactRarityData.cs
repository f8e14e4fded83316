/*
 * Maps one rarity value to the names of its frames and visual effects; it only holds data, set
 * property by property after construction.
 */
using UnityEngine;

public class ArtifactRarityData
{
	public ArtifactRarityData() {}

    public int Rarity { get; set; }
    public string Name { get; set; }
    public string SpinFrame { get; set; }
    public string UIFrame { get; set; }
    public string BgEffect { get; set; }
    public string ItemEffect { get; set; }
    public string ItemBgEffect { get; set; }
    public string LightingEffect { get; set; }
    public string OrkoEffect { get; set; }
}
