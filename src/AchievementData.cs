/*
 * Plain data holder for one achievement: an id, a description, an icon name, a list of numeric
 * conditions and one ID per platform.
 */
using System.Collections.Generic;

public class AchievementData
{
    public AchievementData()
    {

    }

    public int Id { get; set; }
    public string Description { get; set; }
    public string IconName { get; set; }
    public List<double> Condition { get; set; }
    //for IOS
    public string iOSID { get; set; }
    //for Android
    public string AndroidID { get; set; }
}
