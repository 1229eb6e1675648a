using System.Collections.Generic;
using Fenlera;

/// <summary>
/// Facebook product model.
/// </summary>
public class FacebookProductModel {
	public Dictionary<string,double> price = new Dictionary<string, double>();     //Product name + SEK price
	public string url;

	public FacebookProductModel () {}

	public bool IsValid
	{
		get{
			// A product is valid only when it has a URL and at least one price.
			return ! this.url.IsNullOrEmpty () && price.Count > 0;
		}
	}
}
