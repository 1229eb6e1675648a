/*
 * Shows one swipeable page per language statistic, ordered by matches played, and updates the page
 * indicator, flag and language label when the snapper settles on a page. SetupStatsView stores and
 * sorts the statistics, rebuilds pages and indicators, then shows page 0. FeatureUnlocked rebuilds
 * only the pages, from the statistics stored at the last setup.
 */
using UnityEngine;
using UnityEngine.UI;
using Spitfire;

public class StatContentController : MonoBehaviour {

	public GameObject pagingPrefab;
	public Transform parentPagingContent;

	public Image flagIcon;
	public Text languageText;

	private UserStatistics userStats;

	public PageIndicatorController indicators;
	public bool addGameStatisticsCell = true;
	public ScrollViewSnapper snapper;

	public FloatingStoreCellToggler storeCellToggler;

	public void SetupStatsView(UserStatistics userStats) {

		if (userStats == null || userStats.statistics == null)
			return;

		this.userStats = userStats;
		// Sorts the caller's list in place, most matches played first.
		this.userStats.statistics.Sort(delegate(UserStatistic x, UserStatistic y)
			{
				return y.matchesPlayed.CompareTo(x.matchesPlayed);
			});

		DestroyPages ();
		DestroyIndicators();

		CreateHorizontalPagingStats ();

		// One indicator per statistic, matching the one page created for each.
		indicators.Init (userStats.statistics.Count); 

		// Only one subscription is kept, so the handler runs once per snap however often setup
		// happens.
		snapper.onMoveToSnapFinished -= SnapFinished;
		snapper.onMoveToSnapFinished += SnapFinished;

		if (userStats != null && userStats.statistics != null && userStats.statistics.Count > 0) {
			SnapFinished (0);
		}
	}

	public void DestroyPages() {
		
		foreach (Transform child in parentPagingContent.transform) {
			Destroy (child.gameObject);
		}
	}

	public void DestroyIndicators() {

		foreach (Transform child in indicators.transform) {
			Destroy (child.gameObject);
		}
	}

	private void CreateHorizontalPagingStats () {
		
		for (int i = 0; i < userStats.statistics.Count; i++) {

			GameObject page = (GameObject) Instantiate(pagingPrefab, Vector3.zero, Quaternion.identity);
			RectTransform rectPaging = page.transform as RectTransform;

			rectPaging.SetParent(parentPagingContent, false);
			page.name = "Page_" + i;

			page.GetComponent<LayoutElement>().preferredWidth = (transform as RectTransform).rect.width; 

			ScrollRect[] rects = GetComponentsInChildren<ScrollRect> ();

			storeCellToggler.UpdateState ();
			// While the toggler reports locked, pages get no statistic, and every ScrollRect under
			// this controller, including those of earlier pages, stops scrolling vertically.
			if (storeCellToggler.IsLocked ()) {
				page.GetComponent<ProfileStatsView> ().SetupView (null, addGameStatisticsCell);

				foreach (ScrollRect rect in rects) {
					rect.vertical = false;
				}
			} 
			else {
				page.GetComponent<ProfileStatsView> ().SetupView (userStats.statistics[i], addGameStatisticsCell);
			}
		}
	}

	public void SnapFinished(int activePage) {
		indicators.SetActivePage (activePage);
		// activePage indexes the sorted statistics list, so page order and list order must stay
		// the same.
		int language = userStats.statistics [activePage].language;
		// Without a WorldScripts object the flag keeps its previous sprite, but the language label
		// is still updated.
		GameObject worldScripts = GameObject.Find("WorldScripts");

		if (worldScripts != null) {
			flagIcon.sprite = worldScripts.GetComponent<AvatarFlagResources> ().GetFlagFromLanguage (language);
		}
		languageText.text = BoardConstants.GetLanguageStringForIndex (language);
	}

	public void FeatureUnlocked(Spitfire.GameFeature feature) {
		DestroyPages();
		CreateHorizontalPagingStats();
	}
}
