/*
 * Pairs a currency code with an amount, used for prices, award prices and wallet balances.
 */
namespace DavinciConnector {
	public class CommercePrice {
		public int currency { get; set; }
		public long amount { get; set; }
		
		public CommercePrice () {}
	}
}
