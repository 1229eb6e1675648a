/*
 * One purchasable product as read from the commerce details reply, and sent back inside
 * RequestPurchase when buying.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DavinciConnector
{
	public class CommerceProduct : Response
	{
		public long productId	                                	   { get; set; }
		public int applicationId		                               { get; set; }
		public int type			                                       { get; set; }
		/// <summary>
		/// Read through the commerce price single-or-array converter, like the other commerce
		/// lists.
		/// </summary>
		[JsonConverter(typeof(CommercePriceSingleOrArrayConverter))]
		public List<CommercePrice> prices       	                   { get; set; }
		/// <summary>
		/// Offers in CommerceDetails and CommerceProductOffer are matched against this name.
		/// </summary>
		public string name		                                       { get; set; }
		public string foreignId	                                       { get; set; }
		public CommercePrice walletAmount    	                       { get; set; }
		public string config	                                       { get; set; }

		//Default constructor to please serializer
		public CommerceProduct () {}
	}
}
