/*
 * Links an id to a hero id, a SKU, and display name and icon strings; data only.
 */
using UnityEngine;

public class PelreRaData
{
	public PelreRaData() {}
	public int Id { get; set; }
	public int HeroId { get; set; }
	public string SKU { get; set; }
	public string Name { get; set; }
	public string Icon { get; set; }
	public string PowerupName { get; set; }
}
