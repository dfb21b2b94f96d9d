using UnityEngine;

namespace Fashionista.Helpers
{
	/// <summary>
	/// The state of the application as a whole. A scene object: it hears when the application quits.
	/// </summary>
	public class ApplicationUtility : MonoBehaviour
	{
		/// <summary>
		/// True once the application has started to quit; objects destroyed from then on skip their clean-up.
		/// </summary>
		public static bool IsQuitting { get; private set; }

		private void OnApplicationQuit()
		{
			IsQuitting = true;
		}
	}
}
