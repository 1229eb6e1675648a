/*
 * Holds the commerce catalogue of products, awards and offers, and answers questions about which
 * offers exist, which products they cover and when they end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace DavinciConnector
{
	public class CommerceDetails : CachedResponse
	{
		[JsonConverter(typeof(CommerceProductSingleOrArrayConverter))]
		public List<CommerceProduct> products { get; set; }
		[JsonConverter(typeof(CommerceAwardSingleOrArrayConverter))]
		public List<CommerceAward> awards { get; set; }
		[JsonConverter(typeof(CommerceProductOfferSingleOrArrayConverter))]
		public List<CommerceProductOffer> offers { get; set; }
		
		[JsonIgnore]
		public override object CacheIdentifier {
			get {
				return "commerceDetails";
			}
		}

		public bool HasOffers()
		{
			return offers != null && offers.Count > 0;
		}

		public bool HasTimeLimitedOffer()
		{
			return HasOffers() && offers.Any(offer => offer.HasEndDate());
		}
		
		public bool HasOfferForProduct(CommerceProduct product)
		{
			// An offer matches a product by product name, not by productId.
			return HasOffers() && offers.Any(offer => offer.productNames.Contains(product.name));
		}
		
		public CommerceProductOffer GetOfferForProduct(CommerceProduct product)
		{
			return HasOffers() ? offers.FirstOrDefault(offer => offer.productNames.Contains(product.name)) : null;
		}

		/// <summary>
		/// Starts from the default DateTime, which is returned unchanged when no offer has an end
		/// date; otherwise the latest GetEndDate value wins.
		/// </summary>
		public DateTime GetFurthestOfferEndDate() {
			DateTime furthestDateTimeLeft = new DateTime();
			foreach (CommerceProductOffer offer in offers) {
				if (offer.HasEndDate()) {
					DateTime temp = offer.GetEndDate();
					if (temp > furthestDateTimeLeft) {
						furthestDateTimeLeft = temp;
					}
				}
			}

			return furthestDateTimeLeft;
		}
	}
}
