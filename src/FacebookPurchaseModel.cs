using Fenlera;

/// <summary>
/// Facebook purchase model.
/// </summary>
public class FacebookPurchaseModel {
	/// <summary>
	/// An empty paymentId means the purchase request should be ignored while the payment dialog is
	/// still open.
	/// </summary>
	public string paymentId;           //if empty we should ignore purchase request and wait for payment dialog to complete...
	public string signedRequest;
	public string status;
	public bool isAsynchronous; 
	
	public bool success;
	public string error;

	public FacebookPurchaseModel (){}
}
