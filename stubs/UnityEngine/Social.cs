// Stand-in for the engine's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms.ILocalUser): the local user is this machine's player, signed in; the platform's leaderboard and achievement screens are logged.
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();

        /// <summary>The platform's own leaderboard screen: logged, nothing is drawn.</summary>
        public static void ShowLeaderboardUI() { Debug.Log("[Social] ShowLeaderboardUI"); }

        public static void ShowAchievementsUI() { Debug.Log("[Social] ShowAchievementsUI"); }

        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get { return true; } }

            public void Authenticate(System.Action<bool> callback) { callback(true); }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(System.Action<bool> callback);
    }
}
