/*
 * Parses a hex color of six digits, optionally prefixed by "#" or "0x", into an opaque Color32;
 * the validity check tests only length and prefix, so non-hex characters make byte.Parse throw a
 * FormatException.
 */
using System;
using System.Globalization;
using UnityEngine;

public static class ColorHelper
{
	public static Color32 HexToColor(string hex)
	{
		if(!IsHexColorValid(hex))
			throw new InvalidOperationException("Invalid hex");

		// remove prexi
		if( hex.StartsWith("#"))
			hex = hex.Remove(0,1);
		else if( hex.StartsWith("0x"))
			hex = hex.Remove(0,2);

		const NumberStyles hexStyle = NumberStyles.HexNumber;
		var r = byte.Parse(hex.Substring(0,2),hexStyle);
		var g = byte.Parse(hex.Substring(2,2),hexStyle);
		var b = byte.Parse(hex.Substring(4,2),hexStyle);
		
		// Alpha is fixed at 255, e.g. "#FF8000" gives (255, 128, 0, 255).
		return new Color32(r,g,b,255);
	}

	/// <summary>
	/// Checks if hex is valid for color parsing
	/// </summary>
	public static bool IsHexColorValid(string hex)
	{
		return !string.IsNullOrEmpty(hex) && ( hex.Length == 6 || ( hex.StartsWith("#") && hex.Length == 7) || (hex.StartsWith("0x") && hex.Length == 8) );
	}
}
