/*
 * Shows an achievement's level as a row of star images and a text line.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementProgressBar : MonoBehaviour
{
    [SerializeField]
    private Image[] starProgress;

    [SerializeField]
    private Text progress;

    public void SetProgress(int level, string decription)
    {
        int i = 0;
        for (; i < level && i < starProgress.Length; i++)
            starProgress[i].sprite = AchievementTableView.Sprites.GetSpriteByName("icon_star_2");

        // i carries over from the first loop, so level 3 with 5 images gives icon_star_2 on three
        // and icon_star_1 on two, and a level above 5 sets all five to icon_star_2.
        for (; i < starProgress.Length; i++)
            starProgress[i].sprite = AchievementTableView.Sprites.GetSpriteByName("icon_star_1");

        progress.text = decription;
    }
}
