/*
 * Plain data for commerce awards and product offers, with helpers that read an offer's -1 markers
 * and turn its end time into a DateTime.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DavinciConnector
{
	public class CommerceAward {
		public string awardId { get; set; }
		public CommercePrice awardPrice { get; set; }
		public string name { get; set; }
		
		public CommerceAward () {}
	}
	
	public class CommerceProductOffer {
		public string campaignKey { get; set; }
		[JsonConverter(typeof(StringSingleOrArrayConverter))]
		public List<string> productNames { get; set; }
		public int availableItems { get; set; }
		/// <summary>
		/// Milliseconds since the Unix epoch, or -1 when the offer has no end date.
		/// </summary>
		public long offerEnds { get; set; }
		public int limitedSupply { get; set; }
		
		public CommerceProductOffer () {}
		
		public override string ToString () {
			return string.Format ("[CommerceProductOffer: campaignKey={0}, productNames={1}, availableItems={2}, offerEnds={3}, limitedSupply={4}]", campaignKey, productNames, availableItems, offerEnds, limitedSupply);
		}
		
		public bool HasAvailableItems() {
			return availableItems > 0;
		}
		
		public bool HasLimitedSupply() {
			// Only -1 means unlimited; any other value, including 0, counts as limited supply.
			return limitedSupply != -1;
		}
		
		public bool HasEndDate() {
			return offerEnds != -1;
		}

		public DateTime GetEndDate() {
			DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0);
			// 86,400,000 gives one day past the epoch; that instant is then shifted by the offset
			// Utils.GetUtcOffset returns for it.
			DateTime utcEndTime = epoch.AddMilliseconds(offerEnds);
			TimeSpan offset = Utils.GetUtcOffset(utcEndTime);
			return utcEndTime.Add(offset);
		}

		public bool HasOfferForProduct(CommerceProduct product) {
			return productNames != null && productNames.Contains(product.name);
		}
	}
}
