/*
 * Achievement-list request that carries an AchievementList and returns one.
 */
using DavinciConnector;

namespace Spitfire
{
    [API("achievement/listAchievements", description = "Fetch the achivements list")]
    public class RequestListAchievements : Request<AchievementList>
    {
        public AchievementList achievementList { get; set; }
    }
}
