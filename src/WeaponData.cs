/*
 * Holds a weapon's icon number, description, rarity, modifier and probability; data only.
 */
using UnityEngine;

public class WeaponData : ProbabilitySet
{
	public WeaponData() {}
    public int Id { get; set; }
    public int Icon { get; set; }
    public string Description { get; set; }
    public int Rarity { get; set; }
    public float Modifier { get; set; }
    public float Probability { get; set; }
}
