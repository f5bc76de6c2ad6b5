/*
 * Converts between Unity Colors and eight-digit RRGGBBAA hex strings, one byte per channel scaled
 * to the 0–1 range.
 */
using System;
using UnityEngine;

public static class Ferr_Color
{
	public static Color FromHex (string aHex)
	{
		// Any other length yields red instead of throwing; e.g. "FF000080" gives r=1, g=0, b=0,
		// a=128/255≈0.5.
		if (aHex.Length != 8)
			return Color.red;

		return new Color(Convert.ToInt32(string.Empty + aHex[0] + aHex[1], 16) / 255.0f, Convert.ToInt32(string.Empty + aHex[2] + aHex[3], 16) / 255.0f, Convert.ToInt32(string.Empty + aHex[4] + aHex[5], 16) / 255.0f, Convert.ToInt32(string.Empty + aHex[6] + aHex[7], 16) / 255.0f);
	}
	public static string ToHex (Color aColor)
	{
		return string.Format ("{0:X2}{1:X2}{2:X2}{3:X2}", (int)(aColor.r * 255), (int)(aColor.g * 255), (int)(aColor.b * 255), (int)(aColor.a * 255));
	}
}
