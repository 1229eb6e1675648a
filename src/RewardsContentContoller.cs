/*
 * Builds a paged grid of level-unlock reward tiles for levels below 41, followed by a teaser page,
 * and keeps a page indicator in step with a snapping scroll view. SetupRewardsView clears the old
 * pages and fills the parallel allTiles and levels lists from the game configuration. It then
 * places sixteen tiles per page and sizes the indicator. A coroutine sets tile cell sizes one
 * frame later, once layout has given each page its height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Spitfire;

public class RewardsContentContoller : MonoBehaviour {

	public GameObject pagingPrefab;
	public GameObject pagingMoreLevelsPrefab;
	public GameObject tilePrefab;

	public Transform parentPagingContent;
	public PageIndicatorController indicators;
	public ScrollViewSnapper snapper;

	/// <summary>
	/// Item in the list of all tiles corresponds with the level at the same index in levels list 
	/// </summary>
	private List<FeatureInfo> allTiles = new List<FeatureInfo> ();
	private List<int> levels = new List<int> ();
	
	public void SetupRewardsView() {

		DestroyPages ();

		allTiles.Clear ();
		levels.Clear ();
		CalculateAmountOfTiles ();

		CreateHorizontalPagingStats ();

		// The extra indicator is for the teaser page placed after the tile pages: 35 tiles give
		// Ceiling(35/16) = 3 tile pages and 4 indicators.
		indicators.Init (CalculatePages() + 1); 

		// Any earlier subscription is removed first, so the handler runs once however often setup
		// has happened.
		snapper.onMoveToSnapFinished -= SnapFinished;
		snapper.onMoveToSnapFinished += SnapFinished;
		indicators.SetActivePage (snapper.CurrentSnapIndex ());
	}

	private int CalculatePages() {

		// Sixteen tiles per page, rounded up, and zero tiles give zero pages; dividing by 16.0
		// keeps the division in floating point so Ceiling can round up.
		return (int) Math.Ceiling(allTiles.Count / 16.0);
	}

	private void CalculateAmountOfTiles() {

		List<GameLevelConfiguration> levelss = GameConfigurationMethods.gameConfiguration.levels;
		foreach (GameLevelConfiguration element in levelss) {
			// The loop stops at the first entry whose level is 41 or higher, so entries after it
			// are not read whatever their level.
			if (element.level >= 41)
				break;		// Break at last stage gained by level 40		
			if (element.level == 4) {
				allTiles.Add (GameConfigurationMethods.GetFeatureInfoForFeature (GameFeature.RuzzleCoinStack2));
				levels.Add (element.level);
			}
			foreach (GameFeatureDefinition feature in element.features) {
				allTiles.Add (GameConfigurationMethods.GetFeatureInfoForFeature (feature.feature));
				levels.Add (element.level);
			}
		}
	}

	private void CreateHorizontalPagingStats () {

		int currentLevel = UserMethods.GetCurrentLevelNumber ();

		for (int i = 0; i < CalculatePages(); i++) {

			GameObject page = (GameObject) Instantiate(pagingPrefab, Vector3.zero, Quaternion.identity);
			RectTransform rectPaging = page.transform as RectTransform;

			rectPaging.SetParent(parentPagingContent, false);
			page.name = "Page_" + i;

			page.GetComponent<LayoutElement>().preferredWidth = (transform as RectTransform).rect.width; 
			StartCoroutine(UpdateRectTransform(page));

			// Page i takes tiles i*16 up to 16*(i+1)-1, clipped to the list end, so with 35 tiles
			// page 2 gets only tiles 32 to 34.
			for (int j = i * 16; j < 16 * (i + 1) && j < allTiles.Count ; j++) {

				GameObject tile = (GameObject) Instantiate(tilePrefab, Vector3.zero, Quaternion.identity);
				RectTransform rectTile = tile.transform as RectTransform;

				rectTile.SetParent(page.transform, false);
				// The last argument is true for tiles whose unlock level is above the player's
				// current level.
				tile.GetComponent<RewardTileController>().SetRewardCellData(allTiles[j], levels[j], (levels[j] > currentLevel));
			}
		}

		GameObject pagingMoreLevels = (GameObject) Instantiate(pagingMoreLevelsPrefab, Vector3.zero, Quaternion.identity);
		RectTransform rectPagingMoreLevels = pagingMoreLevels.transform as RectTransform;
		pagingMoreLevels.GetComponent<LayoutElement>().preferredWidth = (transform as RectTransform).rect.width;

		rectPagingMoreLevels.SetParent(parentPagingContent, false);

		rectPagingMoreLevels.GetChild(0).GetComponent<Text>().text = LocalizationManager.Localize("UNLOCKS_TEASER1").ToUpper();
		rectPagingMoreLevels.GetChild(2).GetComponent<Text>().text = LocalizationManager.Localize("UNLOCKS_TEASER2").ToUpper();
	}

	// Need to wait one frame for the height to be properly calculated
	private IEnumerator UpdateRectTransform(GameObject page) {
		yield return 0;

		// Four rows per page less 30 units, capped at 200: a page 1000 high gives 250 - 30 = 220,
		// clamped to 200, and a page 600 high gives 150 - 30 = 120.
		int cellSize = (int) ((page.transform as RectTransform).rect.height / 4) - 30;

		if (cellSize > 200) { 
			cellSize = 200;
		}

		page.GetComponent<GridLayoutGroup>().cellSize = new Vector2(cellSize, cellSize);
	}

	public void DestroyPages() {
		
		foreach (Transform child in parentPagingContent.transform) {
			// Destroy takes effect at the end of the frame, so the old children are still present
			// while the new pages are added in the same call.
			Destroy (child.gameObject);
		}

		foreach (Transform child in indicators.transform) {
			Destroy (child.gameObject);
		}
	}

	public void SnapFinished(int activePage) {
		indicators.SetActivePage (activePage);
	}

	private void OnDestroy() {
		if (snapper != null) {
			snapper.onMoveToSnapFinished -= SnapFinished;
		}
	}

	private int GetActivePage () {

		// Content scrolled left has a negative x, so negating it gives the scrolled distance; x =
		// -1500 with a view width of 750 gives page 2.
		float contImageWidth = parentPagingContent.transform.GetComponent<RectTransform>().anchoredPosition.x * (-1);

		float currentPage = contImageWidth / (transform as RectTransform).rect.width;

		return Mathf.RoundToInt (currentPage);
	}
}
