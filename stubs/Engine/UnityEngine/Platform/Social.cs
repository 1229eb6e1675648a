// Stand-in for UnityEngine.Social on Android without a game service plug-in: Unity's local
// platform. Signing in succeeds at once and progress reports are accepted; each is logged. The
// achievement screen has no display here and is logged.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static readonly LocalUser s_localUser = new LocalUser();

        public static ILocalUser localUser
        {
            get { return s_localUser; }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("Social.ReportProgress: " + achievementID + " " + progress + "%");
            if (callback != null)
                callback(true);
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("Social.ShowAchievementsUI");
        }

        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("Social.localUser.Authenticate");
                authenticated = true;
                if (callback != null)
                    callback(true);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }
}
