// Stand-in for UnityEngine.ColorUtility: parsing HTML colour strings (#RGB, #RGBA, #RRGGBB, #RRGGBBAA, names) and formatting hex.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public static partial class ColorUtility
	{
		// Unity's named colours (HTML values, so "green" is #008000 as in Unity); "clear" is an extra.
		static readonly Dictionary<string, Color32> namedColors = new Dictionary<string, Color32>(StringComparer.OrdinalIgnoreCase)
		{
			{ "red", new Color32(255, 0, 0, 255) },
			{ "cyan", new Color32(0, 255, 255, 255) },
			{ "blue", new Color32(0, 0, 255, 255) },
			{ "darkblue", new Color32(0, 0, 160, 255) },
			{ "lightblue", new Color32(173, 216, 230, 255) },
			{ "purple", new Color32(128, 0, 128, 255) },
			{ "yellow", new Color32(255, 255, 0, 255) },
			{ "lime", new Color32(0, 255, 0, 255) },
			{ "fuchsia", new Color32(255, 0, 255, 255) },
			{ "white", new Color32(255, 255, 255, 255) },
			{ "silver", new Color32(192, 192, 192, 255) },
			{ "grey", new Color32(128, 128, 128, 255) },
			{ "gray", new Color32(128, 128, 128, 255) },
			{ "black", new Color32(0, 0, 0, 255) },
			{ "orange", new Color32(255, 165, 0, 255) },
			{ "brown", new Color32(165, 42, 42, 255) },
			{ "maroon", new Color32(128, 0, 0, 255) },
			{ "green", new Color32(0, 128, 0, 255) },
			{ "olive", new Color32(128, 128, 0, 255) },
			{ "navy", new Color32(0, 0, 128, 255) },
			{ "teal", new Color32(0, 128, 128, 255) },
			{ "aqua", new Color32(0, 255, 255, 255) },
			{ "magenta", new Color32(255, 0, 255, 255) },
			{ "clear", new Color32(0, 0, 0, 0) },
		};

		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = new Color(0f, 0f, 0f, 0f);
			if (string.IsNullOrEmpty(htmlString)) return false;
			string s = htmlString.Trim();
			if (s[0] != '#')
			{
				if (!namedColors.TryGetValue(s, out Color32 named)) return false;
				color = named;
				return true;
			}
			string hex = s.Substring(1);
			foreach (char ch in hex)
				if (!Uri.IsHexDigit(ch)) return false;
			if (hex.Length == 3 || hex.Length == 4)
			{
				char[] expanded = new char[hex.Length * 2];
				for (int i = 0; i < hex.Length; i++) { expanded[2 * i] = hex[i]; expanded[2 * i + 1] = hex[i]; }
				hex = new string(expanded);
			}
			if (hex.Length != 6 && hex.Length != 8) return false;
			byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			byte a = hex.Length == 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture) : (byte)255;
			color = new Color32(r, g, b, a);
			return true;
		}

		static byte ToByte(float f) => (byte)Mathf.Clamp(Mathf.RoundToInt(f * 255f), 0, 255);

		public static string ToHtmlStringRGB(Color color) =>
			ToByte(color.r).ToString("X2") + ToByte(color.g).ToString("X2") + ToByte(color.b).ToString("X2");

		public static string ToHtmlStringRGBA(Color color) =>
			ToHtmlStringRGB(color) + ToByte(color.a).ToString("X2");
	}
}
