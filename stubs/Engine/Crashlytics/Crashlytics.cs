// Stands in for the Fabric Crashlytics plug-in: the test report it would send is logged.
using UnityEngine;

namespace Fabric.Crashlytics
{
    public class Crashlytics
    {
        public static void ThrowNonFatal()
        {
            Debug.Log("Crashlytics: non-fatal test exception reported");
        }
    }
}
