/// <summary>
/// Facebook login model.
/// </summary>
public class FacebookLoginModel
{
    /// <summary>
    /// Whether login succeeded.
    /// </summary>
    public bool Success;

    /// <summary>
    /// User id.
    /// </summary>
    public string UserId;

    /// <summary>
    /// Access token.
    /// </summary>
    public string AccessToken;

    /// <summary>
    /// Token for business.
    /// </summary>
    public string TokenForBusiness;

    /// <summary>
    /// Facebook user name.
    /// </summary>
    public string Name;

    /// <summary>
    /// The ids for business.
    /// </summary>
    public IdsForBusinessModel IdsForBusiness;

}
