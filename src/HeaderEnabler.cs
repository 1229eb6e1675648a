/*
 * Hides the header when the scene starts and shows it on the first user-progress refresh. After
 * that it unregisters, so later refreshes don't touch it. OnDestroy unregisters as well, so the
 * callback is also removed if no refresh arrived.
 */
using UnityEngine;
using Fenlera;
using Spitfire;

#region USING_STATEMENTS
#endregion


#region CLASSES
    /// <summary>
    /// Enabler for Header GameObject that should be activated after UserProgress is acquired
    /// </summary>
    public class HeaderEnabler : MonoBehaviour 
    {
        [SerializeField]
        private GameObject m_header;

        private void Awake()
        {
        }

        private void Start()
        {
            m_header.SetActive(false);
            UserMethods.RegisterUserProgressRefreshedListener(OnUserProgressRefreshed);
        }

        private void OnUserProgressRefreshed(UserProgress userProgress)
        {
            m_header.CustomActivate(true);
            // Unregistering here makes the activation happen once.
            UserMethods.UnregisterUserProgressRefreshedListener(OnUserProgressRefreshed);
        }

        private void OnDestroy()
        {
            UserMethods.UnregisterUserProgressRefreshedListener(OnUserProgressRefreshed);
        }
    }
#endregion
