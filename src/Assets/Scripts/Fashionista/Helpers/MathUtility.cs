using System;

namespace Fashionista.Helpers
{
	/// <summary>
	/// Rounding of the game's calculated rewards and costs.
	/// </summary>
	public static class MathUtility
	{
		/// <summary>
		/// Rounds to the nearest whole number, halves away from zero.
		/// </summary>
		public static int RoundToInt(float value)
		{
			return (int)Math.Round(value, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// Rounds to the nearest multiple of five.
		/// </summary>
		public static int RoundFloatToIntFives(float value)
		{
			return RoundToInt(value / 5f) * 5;
		}

		/// <summary>
		/// Rounds up to the next multiple of five.
		/// </summary>
		public static int RoundUpToFives(float value)
		{
			return (int)Math.Ceiling(value / 5f) * 5;
		}
	}
}
