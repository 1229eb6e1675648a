/*
 * Stand-in for Unity Ads (UnityEngine.Advertisements). The game only names the namespace; this
 * empty type makes it exist.
 */
namespace UnityEngine.Advertisements
{
    internal static class Advertisement
    {
    }
}
