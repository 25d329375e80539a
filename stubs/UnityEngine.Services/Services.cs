// Plain stand-in for Unity's platform services (Social sign-in and leaderboard, Handheld vibration, assertions), written for this project: nothing is reached, calls are logged.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated => false;

            // Sign-in is always refused.
            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("Social: sign-in refused (no service here)");
                callback(false);
            }
        }

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ShowLeaderboardUI() => Debug.Log("Social: leaderboard UI shown");
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("Handheld: vibrate");
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
