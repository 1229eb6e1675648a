using UnityEngine;

namespace Fenlera
{
    /// <summary>
    /// A MonoBehaviour placed once in the scene; Instance finds it there on first use, so the type
    /// asked for may be an abstract base of the component (SocialManager).
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_instance;

        public static T Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = FindObjectOfType(typeof(T)) as T;
                }
                return s_instance;
            }
        }
    }
}
