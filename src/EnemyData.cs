/*
 * Names one enemy's prefab and skin under an id; data only.
 */
using UnityEngine;

public class EnemyData
{
	public EnemyData() {}

    public int Id { get; set; }
	public string Name { get; set; }
	public string PrefabName { get; set; }
    public string SkinName { get; set; }
}
