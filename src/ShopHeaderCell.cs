using UnityEngine;
using UnityEngine.UI;
using Tacticsoft;

/// <summary>
/// Table cell showing a section title in the shop list.
/// </summary>
public class ShopHeaderCell : TableViewCell {

	public Text title;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
