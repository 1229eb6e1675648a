// Stand-in for UnityEngine.Social: the platform's achievement screen, which has no display here
// and is logged.
namespace UnityEngine
{
    public static class Social
    {
        public static void ShowAchievementsUI()
        {
            Debug.Log("Social.ShowAchievementsUI");
        }
    }
}
