/*
 * Plain holder for a friend's name, id and picture URL.
 */
using UnityEngine;
using UnityEngine.UI;

public class FacebookFriend : object {

	public string name { get; set; }
	public string id { get; set; }

	public string pictureURL { get; set; }

}
