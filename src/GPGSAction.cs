/// <summary>
/// Chooses the screen LoginInWithAction opens after a successful sign-in.
/// </summary>
public enum GPGSAction
{
    Leaderboard,
    Achievement
}
