/*
 * Reply to RequestExchangeRate carrying a single rate value.
 */
namespace DavinciConnector
{
	public class ExchangeRate : Response
	{
		public ExchangeRate () : base () 
		{
		}

		public float rate { get; set; }
	}
}
