/// <summary>
/// Facebook currency model for converting currencies
/// </summary>
public class FacebookCurrencyModel
{
	/// <summary>
	/// This holds a currency code, and usdExchangeInverse goes with that currency.
	/// </summary>
	public string currency;             //e.g. SEK
	public double usdExchangeInverse;

	public FacebookCurrencyModel ()
	{}
}
