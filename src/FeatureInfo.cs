using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Icons, colours and texts of a feature, as the shop, the level-up cards and the rewards show them.
/// </summary>
[System.Serializable]
public class FeatureInfo {
	[SerializeField] public Spitfire.GameFeature feature;
	public string title;
	public string subtitle;
	public string description;
	public Sprite icon;
	public Sprite background;
	public Color colorText = Color.white;
}

/// <summary>
/// Asset holding the FeatureInfo of every feature, loaded from Resources as "FeatureData".
/// </summary>
[CreateAssetMenu()]
public class FeatureInfoData : ScriptableObject {
	public List<FeatureInfo> featureInfo = new List<FeatureInfo>();
}
