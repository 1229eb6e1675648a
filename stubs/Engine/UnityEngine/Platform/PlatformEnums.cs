// Stand-ins for the UnityEngine enums that describe the device: only the values the game names,
// with Unity's numbers.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        WebGLPlayer = 17,
    }

    public enum SystemLanguage
    {
        Catalan = 5,
        Danish = 8,
        Dutch = 9,
        English = 10,
        French = 14,
        German = 15,
        Greek = 16,
        Italian = 21,
        Norwegian = 26,
        Portuguese = 28,
        Russian = 30,
        Spanish = 34,
        Swedish = 35,
        Turkish = 37,
    }

    public enum NetworkReachability
    {
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2,
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
    }
}
