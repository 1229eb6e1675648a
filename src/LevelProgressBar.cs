/*
 * Shows the user's level number and a slider of progress within the level. A user-progress refresh
 * redraws it with no extra XP. Each value from GameResultData.xpGained redraws it with that amount
 * added on top of the stored experience. Both subscriptions are released in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;
using DG.Tweening;
using Spitfire;

public class LevelProgressBar : MonoBehaviour
{
    [SerializeField]
    private Text m_levelText;

    [SerializeField]
    private Slider m_xpSlider;

    /// <summary>
    /// Kept so the xpGained subscription can be disposed when the object is destroyed.
    /// </summary>
    private IDisposable m_xpGainedSubscription;

    private void Awake()
    {
    }

    private void Start()
    {
        UserMethods.RegisterUserProgressRefreshedListener(OnUserProgressUpdated);

        // If we're gaining experience, tick up to the new number after a game is done
        m_xpGainedSubscription = Fenlera.Singleton<GameResultData>.Instance.xpGained.Do((newXp) =>
        {
            UpdateProgressBar(newXp);
        }).Subscribe();
    }

    private void OnDestroy()
    {
        UserMethods.UnregisterUserProgressRefreshedListener(OnUserProgressUpdated);
        if (m_xpGainedSubscription != null)
        {
            m_xpGainedSubscription.Dispose();
        }
    }

    public void OnUserProgressUpdated(UserProgress userProgress)
    {
        UpdateProgressBar();
    }

    public void UpdateProgressBar(float xpGained = 0)
    {
        // Nothing is drawn until Spitfire is initialized and the game configuration is loaded.
        if (Fenlera.Singleton<SpitfireGameObject>.Instance.IsInitialized() && GameConfigurationMethods.gameConfiguration != null)
        {
            m_levelText.text = UserMethods.GetCurrentLevelNumber().ToString();

            GameLevelConfiguration currentLevelConfigurationValue;
            // When stored XP plus the gain passes the level-up threshold, the next level's bounds
            // and number are shown instead.
            if(UserMethods.GetCurrentExperience() + xpGained > UserMethods.GetCurrentLevelUpExperience())
            {
                currentLevelConfigurationValue = UserMethods.GetNextLevel();
                m_levelText.text = (UserMethods.GetCurrentLevelNumber() + 1).ToString();
            }
            else
            {
                currentLevelConfigurationValue = UserMethods.GetCurrentLevel();
            }

            // Example: a level spanning 100–300 with 150 stored XP and 50 gained gives (50 + 50) /
            // 200 = 0.5.
            float currentLevelAttainingExperience = UserMethods.GetCurrentExperience() - currentLevelConfigurationValue.minimumExperience;
            float levelPointDifference = currentLevelConfigurationValue.maximumExperience - currentLevelConfigurationValue.minimumExperience;
            float sliderValue = (currentLevelAttainingExperience + xpGained) / levelPointDifference;
            m_xpSlider.value = sliderValue;
        }
    }
}
