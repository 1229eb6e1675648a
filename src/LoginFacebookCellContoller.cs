/*
 * A table cell that passes a Facebook login click on to subscribers of onFacebookLoginClicked.
 */
using UnityEngine;
using Tacticsoft;
using UnityEngine.UI;

public class LoginFacebookCellContoller : TableViewCell 
{

	public delegate void OnFacebookLoginClicked();
	public event OnFacebookLoginClicked onFacebookLoginClicked;	

	
	public void FacebookLoginClicked()
	{
		onFacebookLoginClicked();
	}
}
