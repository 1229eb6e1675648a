/*
 * Shows its target object only once the player's current level reaches a required number, checking
 * again on each progress refresh and each time the component is enabled.
 */
using UnityEngine;
using Fenlera;
using Spitfire;

public class LevelHider : MonoBehaviour
{
    [SerializeField] private GameObject m_target = null;

    [SerializeField] private int m_requiredLevel = 1;

    #region Monobehavior methods

    private void Awake()
    {
    }

    private void Start()
    {
        UserMethods.RegisterUserProgressRefreshedListener(OnUserProgressUpdated);
    }

    private void OnEnable()
    {
        // Skipped until the game is initialized and the user is logged in, leaving the target as
        // it was until a progress refresh arrives.
        if (SpitfireGameObject.Instance.IsInitialized() && UserMethods.IsLoggedIn)
        {
            OnUserProgressUpdated(UserMethods.Player.userProgress);
        }
    }

    #endregion

    #region Private methods

    private void OnUserProgressUpdated(UserProgress userProgress)
    {
        m_target.CustomActivate(UserMethods.GetCurrentLevelNumber() >= m_requiredLevel);
    }

    #endregion
}
