/*
 * Categories for filtering available elements; All is first and so the default.
 */
using UnityEngine;

/** Class used for identifying different categories of available elements. */
[System.Serializable]
public enum Category
{
	All,
	People,
	Places,
	Nature,
	Objects,
	Symbols,
	Customize
}
