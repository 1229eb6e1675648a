/*
 * Runs the level-up screen. Open sets the level and a debug flag on the component, then pushes its
 * view. Before the view shows, the entry animations start and up to three cards are filled from
 * the level's configuration. Once it is shown, a card animation matching the number of unlocks
 * plays, followed by the star spin. Continue opens the stats screen for the last game, or in debug
 * mode steps to the next level and replays the setup.
 */
using System.Collections.Generic;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;
using Fenlera;

[RequireComponent(typeof(ViewController))]
public class LevelUpController : MonoBehaviour {

 	public Text levelText;
 	public Text levelDescriptionText;
 	public int level = 0;
 
    public List<LevelUpFeatureCardController> featureCards = new List<LevelUpFeatureCardController>();
 
 	private List<Spitfire.GameFeatureDefinition> m_unlockedFeatures = new List<Spitfire.GameFeatureDefinition>();
 	private List<Spitfire.GameRewardDefinition> m_unlockedRewards = new List<Spitfire.GameRewardDefinition>();
 
 	private Animator m_animator;
 	private bool m_animateDescription = false;
 
 	private static RuzzleViewController m_viewController;
 
 	private bool m_debugMode;
 
 	/// <summary>
 	/// Works only after Awake has stored the view controller in the static field.
 	/// </summary>
 	public static void Open(int level, bool debugMode = false) {
         m_viewController.GetComponent<LevelUpController>().m_debugMode = debugMode;
         m_viewController.GetComponent<LevelUpController>().level = level;
 		NavigationManager.Instance.Push(m_viewController);
 	}

 	public void Awake()
 	{
 		// Get the viewController, as well as the animator reference
 		m_viewController = GetComponent<RuzzleViewController>();
 		m_viewController.OnWillShow += OnWillShow;
 		m_viewController.OnShown += OnShow;

 		m_animator = GetComponent<Animator>();
 	}

 	private void OnWillShow()
 	{
        m_animator.Play("Entry");
        m_animator.Play("EntryStar");
 		SetupFeatureInfo();
 	}

 	private void OnShow()
 	{
 		PlayFeatureAnimations();
 	}

 	/// <summary>
 	/// Setups the feature info to show all of the features for the current level.
 	/// </summary>
 	private void SetupFeatureInfo()
 	{
 		// Reset first, so that a level without a description does not move the star because of a
 		// previous level's text.
 		m_animateDescription = false;

 		var config = GameConfigurationMethods.GetLevelConfiguration(level);

 		// Setup the titles
 		levelText.text = level.ToString();
 		m_unlockedFeatures = config.features;
 		m_unlockedRewards = config.rewards;

 		// Features fill the cards first and rewards follow, capped at three cards. With 2 features
 		// and 3 rewards, cards 0 and 1 get the features and card 2 gets reward 0. featureCards
 		// needs at least as many entries as cards filled.
 		for (int i = 0; i < m_unlockedFeatures.Count + m_unlockedRewards.Count && i < 3; ++i)
 		{
 			if (i < m_unlockedFeatures.Count)
 			{
				featureCards[i].SetupWithFeature(m_unlockedFeatures[i].feature);
			}
			else
			{
				featureCards[i].SetupWithReward(m_unlockedRewards[i - m_unlockedFeatures.Count]);
			}
 		}

 		if (config.description != null)
 		{
 			// We have a description for the info dialog
 			levelDescriptionText.text = LocalizationManager.Localize(config.description);
 			m_animateDescription = true;
 		}
 	}

 	/// <summary>
 	/// This function polls the animator to how many features are to be displayed
 	/// based on the currently unlocked featureset (for that level).
 	/// </summary>
 	private void PlayFeatureAnimations()
 	{
 		// Counts all unlocks, not the capped card count, so five unlocks still play the three-card
 		// animation; zero unlocks play none.
 		switch (m_unlockedFeatures.Count + m_unlockedRewards.Count)
 		{
 			case 0:
 				break;
 			case 1:
 				m_animator.Play("SingleFeatureCard");
 				break;
 			case 2:
 				m_animator.Play("TwoFeatureCards");
 				break;
 			default:
 				m_animator.Play("ThreeFeatureCards");
 				break;
 		}
        
 		m_animator.Play("LevelStarSpin");
 	}

 	public void OnContinuePressed()
 	{
 		if (m_debugMode)
 		{
            // Debug stepping reuses the open view: the cards are refilled and the animations
            // replayed without pushing the view again.
            level++;
            SetupFeatureInfo();
            PlayFeatureAnimations();
		}
 		else
        {
            StatsController.Open(Singleton<GameResultData>.Instance.game, Singleton<GameResultData>.Instance.currentGameRound);
 		}
 	}

    public void PlayThumpSound()
    {
        SoundPlayer.soundPlayerInstance.PlayTileHitSound();
    }

    public void PlayLevelUpSound()
    {
        SoundPlayer.soundPlayerInstance.PlayLevelUpSound();
    }

 	public void StarSpinAnimationFinished()
 	{
        // The star moves only when the current level has a description.
        if (m_animateDescription) {
            m_animator.Play("MoveScaleStar");
        }
    }
}
