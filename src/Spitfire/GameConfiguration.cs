using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using DavinciConnector;

namespace Spitfire
{
    //=======================================================================================
    // Model for the level configuration of the game, read from the GameConfiguration resource
    public class GameConfiguration
    {
        public GameConfiguration() {}

        public List<GameLevelConfiguration>  levels  { get; set; }
    }

    // Model for one level: its experience range, and the features and rewards it brings
    public class GameLevelConfiguration
    {
        public GameLevelConfiguration() {}

        public int                          level              { get; set; }
        public int                          minimumExperience  { get; set; }
        public int                          maximumExperience  { get; set; }
        public string                       description        { get; set; }
        public List<GameFeatureDefinition>  features           { get; set; }
        public List<GameRewardDefinition>   rewards            { get; set; }
    }

    public class GameFeatureDefinition
    {
        public GameFeatureDefinition() {}

        [JsonConverter( typeof( StringEnumConverter ) )]
        public GameFeature  feature  { get; set; }
        /// <summary>
        /// The name of the product that sells the feature and of the inventory item that owns it.
        /// </summary>
        public string       name     { get; set; }
    }

    public class GameRewardDefinition
    {
        public GameRewardDefinition() {}

        public CommercePrice  price  { get; set; }
    }
}
