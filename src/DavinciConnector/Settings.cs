/*
 * Settings reply to RequestSettings, holding key/value properties, refresh intervals, an ad
 * configuration string and banner campaigns.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DavinciConnector
{
	public class Settings : Response
	{
		public Settings () : base() {}

		/// <summary>
		/// properties and bannerCampaigns each go through the nested single-or-array converter
		/// declared at the end of this class.
		/// </summary>
		[JsonConverter(typeof(SettingPropertySingleOrArrayConverter))]
		public List<SettingProperty> properties { get; set; }
		public long timestamp { get; set; }
		public double mainRefreshTime { get; set; }
		public double chatRefreshTime { get; set; }
		public string adConfig { get; set; }
		
		[JsonConverter(typeof(BannerCampaignSingleOrArrayConverter))]
		public List<BannerCampaign> bannerCampaigns { get; set; }

		/// <summary>
		/// One setting, with both key and value kept as strings.
		/// </summary>
		public class SettingProperty {
			public string key { get; set; }
			public string value { get; set; }

			public SettingProperty () {}
		}
		
		public class BannerCampaign {
			public string foreignKey { get; set; }
			public string name { get; set; }
			public int frequency { get; set; }
			public string config { get; set; }

			public BannerCampaign () {}
		}

		public class SettingPropertySingleOrArrayConverter : SingleOrArrayConverter<SettingProperty> { }
		public class BannerCampaignSingleOrArrayConverter : SingleOrArrayConverter<BannerCampaign> { }

	}
}
