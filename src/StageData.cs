/*
 * Holds a stage's boss ids, monster pool, name, background index and icon, and the gesture shape
 * parsed from its symbol name.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageData
{
	public StageData() {}
    
    public int Id { get; set; }
    public List<int> BossIds { get; set; }
    public List<int> MonsterPool { get; set; }
    public string StageName { get; set; }
    public int BackgroundIndex { get; set; }

    public string Symbol
    {
        set
        {
            // Matching ignores case; an unknown or null name becomes GestureShape.None without
            // logging. ShapePattern also has a public setter.
            try
            {
                this.ShapePattern = (GestureShape)System.Enum.Parse(typeof(GestureShape), value, true);
            }
            catch (System.ArgumentException)
            {
                this.ShapePattern = GestureShape.None;
            }
        }
    }

    public GestureShape ShapePattern { get; set; }
    public string StageIcon { get; set; }
}
