/*
 * Shared SDK delegate and enums: HTTP verbs, request action types and share dialog modes.
 */
namespace Facebook.Unity
{
    public delegate void HideUnityDelegate(bool isUnityShown);

    public enum HttpMethod { GET, POST, DELETE }

    public enum OGActionType { SEND, ASKFOR, TURN }

    public enum ShareDialogMode { AUTOMATIC, NATIVE, WEB, FEED }
}
