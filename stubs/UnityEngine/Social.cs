// Stand-in for the engine's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms.ILocalUser): the local user is this machine's player, signed in.
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();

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
