/*
 * Closed single-or-array converter types that the commerce classes name in their JsonConverter
 * attributes.
 */
using Newtonsoft.Json;

namespace DavinciConnector
{
	public class CommercePriceSingleOrArrayConverter : SingleOrArrayConverter<CommercePrice> {}

	public class CommerceProductSingleOrArrayConverter : SingleOrArrayConverter<CommerceProduct> {}

	public class CommerceAwardSingleOrArrayConverter : SingleOrArrayConverter<CommerceAward> {}

	public class CommerceProductOfferSingleOrArrayConverter : SingleOrArrayConverter<CommerceProductOffer> {}
}
