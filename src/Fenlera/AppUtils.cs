using UnityEngine;

namespace Fenlera
{
    public static class AppUtils
    {
        /// <summary>
        /// The platform the game runs on; in the editor this is the editor's platform.
        /// </summary>
        public static RuntimePlatform Platform
        {
            get { return Application.platform; }
        }
    }
}
