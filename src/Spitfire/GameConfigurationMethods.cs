using UnityEngine;

using Newtonsoft.Json;

using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// The level configuration: the experience of each level, which feature each level unlocks and
    /// which product sells it. A feature that no level names is there from level 1.
    /// </summary>
    public class GameConfigurationMethods
    {
        public static GameConfiguration gameConfiguration;

        private static FeatureInfoData featureInfoData;

        public static void Init()
        {
            TextAsset configuration = Resources.Load<TextAsset>("GameConfiguration");
            gameConfiguration = JsonConvert.DeserializeObject<GameConfiguration>(configuration.text);
            featureInfoData = Resources.Load<FeatureInfoData>("FeatureData");
        }

        /// <summary>
        /// Past the last configured level the last level is returned.
        /// </summary>
        public static GameLevelConfiguration GetLevelConfiguration(int level)
        {
            foreach (GameLevelConfiguration levelConfiguration in gameConfiguration.levels)
            {
                if (levelConfiguration.level == level)
                {
                    return levelConfiguration;
                }
            }
            return gameConfiguration.levels[gameConfiguration.levels.Count - 1];
        }

        public static int GetLevelForFeature(GameFeature feature)
        {
            GameFeatureDefinition definition;
            GameLevelConfiguration levelConfiguration = FindFeature(feature, out definition);
            return levelConfiguration != null ? levelConfiguration.level : 1;
        }

        /// <summary>
        /// A feature that no level names is defined by its own name.
        /// </summary>
        public static GameFeatureDefinition GetFeatureDefinitionForFeature(GameFeature feature)
        {
            GameFeatureDefinition definition;
            FindFeature(feature, out definition);
            return definition ?? new GameFeatureDefinition { feature = feature, name = feature.ToString() };
        }

        /// <summary>
        /// Null when no product sells the feature: then it is free.
        /// </summary>
        public static CommerceProduct GetProductForFeature(GameFeature feature)
        {
            return CommerceMethods.GetProductForFeature(GetFeatureDefinitionForFeature(feature).name);
        }

        /// <summary>
        /// Falls back to a new entry, never null.
        /// </summary>
        public static FeatureInfo GetFeatureInfoForFeature(GameFeature feature)
        {
            if (featureInfoData != null)
            {
                foreach (FeatureInfo info in featureInfoData.featureInfo)
                {
                    if (info.feature == feature)
                    {
                        return info;
                    }
                }
            }
            return new FeatureInfo();
        }

        /// <summary>
        /// Released: some level of the configuration brings the feature.
        /// </summary>
        public static bool IsFeatureReleased(GameFeature feature)
        {
            GameFeatureDefinition definition;
            return FindFeature(feature, out definition) != null;
        }

        /// <summary>
        /// Available: the player has reached the level that brings the feature.
        /// </summary>
        public static bool IsFeatureAvailable(GameFeature feature)
        {
            return UserMethods.GetCurrentLevelNumber() >= GetLevelForFeature(feature);
        }

        /// <summary>
        /// Unlocked: available, and owned unless no product sells it.
        /// </summary>
        public static bool IsFeatureUnlocked(GameFeature feature)
        {
            return IsFeatureAvailable(feature) && (GetProductForFeature(feature) == null || UserMethods.HasInventory(feature));
        }

        /// <summary>
        /// The first level that brings the feature, with the feature's definition there.
        /// </summary>
        private static GameLevelConfiguration FindFeature(GameFeature feature, out GameFeatureDefinition definition)
        {
            definition = null;
            if (gameConfiguration == null)
            {
                return null;
            }
            foreach (GameLevelConfiguration levelConfiguration in gameConfiguration.levels)
            {
                definition = levelConfiguration.features.Find(item => item.feature == feature);
                if (definition != null)
                {
                    return levelConfiguration;
                }
            }
            definition = null;
            return null;
        }
    }
}
