using UnityEngine;

/// <summary>
/// The game services (leaderboards, achievements): signs the player in first when needed, then opens
/// the platform's screen the action asks for.
/// </summary>
public class GPGSController : SceneInstance<GPGSController>
{
    public void LoginInWithAction(GPGSAction action)
    {
        Social.localUser.Authenticate(success =>
        {
            if (!success)
            {
                Debug.Log("Game services sign-in failed");
            }
            else if (action == GPGSAction.Leaderboard)
            {
                Social.ShowLeaderboardUI();
            }
            else
            {
                Social.ShowAchievementsUI();
            }
        });
    }
}
