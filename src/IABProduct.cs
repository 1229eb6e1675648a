using System.Collections.Generic;

/// <summary>
/// A product sold through the app store: its name in the game, whether it is used up when bought,
/// and its SKU in each store.
/// </summary>
public class IABProduct {

	private string m_name;
	private bool m_consumable;
	private Dictionary<string, string> m_storeSkus = new Dictionary<string, string>();

	public IABProduct(string productName, bool consumable)
	{
		m_name = productName;
		m_consumable = consumable;
	}

	public string name { get { return m_name; } }

	public bool consumable { get { return m_consumable; } }

	public Dictionary<string, string> storeSkus { get { return m_storeSkus; } }

	public void SetStoreSKU(string store, string sku)
	{
		m_storeSkus[store] = sku;
	}
}
