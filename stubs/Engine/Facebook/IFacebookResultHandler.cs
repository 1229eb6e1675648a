/*
 * Stand-ins for the Facebook SDK's handler interfaces that the mobile handlers of src/Facebook
 * extend. Nothing in the game calls through them, so they declare no members here.
 */
namespace Facebook.Unity
{
    internal interface IFacebookResultHandler
    {
    }

    internal interface IFacebookCallbackHandler
    {
    }
}
