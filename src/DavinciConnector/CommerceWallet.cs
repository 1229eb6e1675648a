/*
 * Wallet balance of the logged-in user for one currency, kept in the response cache.
 */
namespace DavinciConnector {
	public class CommerceWallet : CachedResponse {
		public long userId { get; set; }
		public int applicationId { get; set; }
		public int currency { get; set; }
		public long amount { get; set; }
		public long autoRefillTimestamp { get; set; }
		
		public CommerceWallet () {}
		
		public override object CacheIdentifier {
			get {
				// Includes the currency, so each currency gets its own entry; currency 3 gives the
				// key cache_CommerceWallet_CommerceWallet_3.
				return "CommerceWallet_" + this.currency;
			}
		}
	}
}
