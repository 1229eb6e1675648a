/*
 * Holds build configuration in a ScriptableObject loaded from Resources: environment type, Android
 * market, premium and team-play flags, per-environment key/value parameters and ad config ids.
 * Static accessors go through the lazily loaded Instance, which is read on first use and cached
 * afterwards. Parameters are filtered by the asset's own environment type, and ad config ids are
 * looked up by keys built from environment, platform, market and tablet flag. Platform checks
 * treat the editor as Android and mobile, but not as iOS.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ruzzle
{
    /// <summary>
    /// A parameter applies only when its environment matches the asset's type, so one key can carry
    /// a different value per environment.
    /// </summary>
    [System.Serializable]
    public class EnvironmentParameter
    {
        [SerializeField]
        public EnvironmentType environment;

        [SerializeField]
        public string key;

        [SerializeField]
        public string value;
    }

    [System.Serializable]
    public class AdConfigId
    {
        [SerializeField]
        public string key;

        [SerializeField]
        public string value;
    }

    public class Environment : ScriptableObject
    {

        [SerializeField]
        public EnvironmentType type;

        [SerializeField]
        public AndroidMarket androidMarket;

        [SerializeField]
        public bool isPremium;

        [SerializeField]
        public bool teamPlayEnabled = false;

        [SerializeField]
        public List<EnvironmentParameter> parameters;
        
        [SerializeField]
        public List<AdConfigId> adConfigIds = new List<AdConfigId>();

        public static Environment Instance
        {
            get
            {
                // A failed load leaves _Instance null, so loading is attempted again on the next
                // access.
                if (_Instance == null)
                {
                    _Instance = (Environment)Resources.Load("Environment");
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Returns the value of the first parameter that matches both the current type and the key,
        /// or null when the asset, its list or a match is missing.
        /// </summary>
        public static string GetParameterValue(string key)
        {
            Environment environment_instance = Instance;
            if (environment_instance == null || environment_instance.parameters == null)
                return null;

            foreach (var param in environment_instance.parameters)
            {
                if (param.environment == environment_instance.type && param.key == key)
                    return param.value;
            }

            return null;
        }

        /// <summary>
        /// These accessors dereference Instance directly and require the asset to load.
        /// </summary>
        public static EnvironmentType CurrentEnvironmentType
        {
            get
            {
                return Instance.type;
            }
        }

        public static AndroidMarket CurrentAndroidMarket
        {
            get
            {
                return Instance.androidMarket;
            }
        }

        public static bool IsPremium
        {
            get
            {
                return Instance.isPremium;
            }
        }

        public static bool IsTeamPlayEnabled
        {
            get
            {
                return Instance.teamPlayEnabled;
            }
        }

        public static bool IsMobile()
        {
            if (Application.isEditor)
                return true;

            return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
        }

        public static bool IsAndroid()
        {
            if (Application.isEditor)
                return true;

            return Application.platform == RuntimePlatform.Android;
        }

        public static bool IsiOS()
        {
            if (Application.isEditor)
                return false;

            return Application.platform == RuntimePlatform.IPhonePlayer;
        }

        /// <summary>
        /// Development and Staging count as development and Production does not; any other type is
        /// decided by whether the code runs in the editor.
        /// </summary>
        public static bool IsDevelopment()
        {
            if (CurrentEnvironmentType == EnvironmentType.Development || CurrentEnvironmentType == EnvironmentType.Staging)
                return true;

            if (CurrentEnvironmentType == EnvironmentType.Production)
                return false;

            return Application.isEditor;
        }

		/// <summary>
		/// Tries the key for the current environment and falls back to the Production key for the
		/// same platform and market; tablet is always passed as false, and null is returned when
		/// nothing matches.
		/// </summary>
		public string GetAdConfigId() {

			string key = GetCombinedAdConfigKey(type, Application.platform, androidMarket, false);
			string adConfigId = GetAdConfigWithKey(key);

			if(adConfigId == null) {
                key = GetCombinedAdConfigKey(type, Application.platform, androidMarket, false);
                adConfigId = GetAdConfigWithKey(key);
			}

			//fall back to prod build
			if(adConfigId == null) {
				key = GetCombinedAdConfigKey(EnvironmentType.Production, Application.platform, androidMarket, false);
                adConfigId = GetAdConfigWithKey(key);
			}

			return adConfigId;
		}

        public static string GetCombinedAdConfigKey(EnvironmentType environmentType, RuntimePlatform platform, AndroidMarket androidMarket, bool isTablet) {
			return GetCombinedAdConfigKey(environmentType, platform.ToString(), androidMarket, isTablet);
		}

        /// <summary>
        /// The platform is appended without a separator, then Android adds the market and iOS adds
        /// the tablet flag, each ending in a colon, so Production on an iPhone gives
        /// "Production:IPhonePlayerisTablet:False:" while other platforms give just
        /// "Production:WindowsPlayer".
        /// </summary>
        public static string GetCombinedAdConfigKey(EnvironmentType environmentType, string platform, AndroidMarket androidMarket, bool isTablet) {
            string key = environmentType.ToString() + ":";
            key += platform;

            if (platform == RuntimePlatform.Android.ToString())
                key += androidMarket.ToString() + ":";

            if (platform == RuntimePlatform.IPhonePlayer.ToString())
                key += "isTablet:" + isTablet.ToString() + ":";

            return key;
        }

        /// <summary>
        /// A linear, case-sensitive search that returns the first matching entry's value, or null.
        /// </summary>
        public string GetAdConfigWithKey(string key) {
            foreach(AdConfigId adConfigId in adConfigIds) {
                if (adConfigId.key.Equals(key)) {
                    return adConfigId.value;
                }
            }

            return null;
        }

        /// <summary>
        /// A null or empty value removes the first entry with the key, and any other value updates
        /// it; with no match, only a non-empty value adds a new entry.
        /// </summary>
        public void SetAdConfig(string key, string value) {
            foreach (AdConfigId adConfigId in adConfigIds) {
                if (string.IsNullOrEmpty(value) && adConfigId.key.Equals(key)) {
                    // Returning right after Remove keeps the foreach from advancing over the
                    // changed list, which would throw.
                    adConfigIds.Remove(adConfigId);
                    return;
                } else if(adConfigId.key.Equals(key)) {
                    adConfigId.value = value;
                    return;
                }
            }

            if (!string.IsNullOrEmpty(value)) {
                adConfigIds.Add(new AdConfigId {
                    key = key,
                    value = value
                });
            }
        }

        private static Environment _Instance;
    }
}
