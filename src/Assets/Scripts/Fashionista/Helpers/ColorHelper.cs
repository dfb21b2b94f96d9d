using UnityEngine;

namespace Fashionista.Helpers
{
	/// <summary>
	/// Reads the colors that the databases hold as hex strings.
	/// </summary>
	public static class ColorHelper
	{
		/// <summary>
		/// Parses "RRGGBB" or "RRGGBBAA", with or without a leading '#'.
		/// </summary>
		public static bool TryParseHexString(string hex, out Color color)
		{
			if (hex == null)
			{
				color = Color.white;
				return false;
			}

			hex = hex.Trim().TrimStart('#');
			if (hex.Length != 6 && hex.Length != 8)
			{
				color = Color.white;
				return false;
			}

			return ColorUtility.TryParseHtmlString("#" + hex, out color);
		}
	}
}
