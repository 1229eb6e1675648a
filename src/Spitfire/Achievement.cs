using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using DavinciConnector;

namespace Spitfire
{
    //=======================================================================================
    // Model for one tier of an achievement, with the player's progress on it
    public class Achievement : CachedResponse
    {
        public Achievement() {}

        public string           name             { get; set; }
        [JsonConverter( typeof( StringEnumConverter ) )]
        public GameAchievement  achievement      { get; set; }
        public int              level            { get; set; }
        public int              steps            { get; set; }
        public int              pointValue       { get; set; }
        public UserAchievement  userAchievement  { get; set; }

        /// <summary>
        /// One entry per tier: the key and the tier's level, e.g. "HOOKED:2".
        /// </summary>
        [JsonIgnore]
        public override object CacheIdentifier { get { return achievement + ":" + level; } }
    }

    public class UserAchievement
    {
        public UserAchievement() {}

        public bool  completed      { get; set; }
        public int   stepsComplete  { get; set; }
    }


    //=======================================================================================
    // Model for every achievement tier of the game
    public class AchievementList : CachedResponse
    {
        public AchievementList() {}

        [JsonConverter( typeof( AchievementSingleOrArrayConverter ) )]
        public List<Achievement>  achievement  { get; set; }

        [JsonIgnore]
        public override object CacheIdentifier { get { return "achievementList"; } }
    }

    // Needed since JsonConverter cannot be used on generic types...
    public class AchievementSingleOrArrayConverter : SingleOrArrayConverter<Achievement> {}
}
