using UnityEngine;

namespace Fashionista.Helpers
{
	/// <summary>
	/// Puts this installation into one of two test groups (1 or 2), kept across sessions, so that variants of a feature can be compared.
	/// </summary>
	public class ABTesting : MonoBehaviour
	{
		private const string AB_TYPE_KEY = "ab_testing_type";

		private int abType;

		public static ABTesting Instance { get; private set; }

		private void Awake()
		{
			if (Instance != null)
			{
				Debug.LogError("[ABTesting] Multiple instances detected!");
				Destroy(this);
				return;
			}
			Instance = this;

			abType = PlayerPrefs.GetInt(AB_TYPE_KEY, 0);
			if (abType != 1 && abType != 2)
			{
				abType = Random.Range(1, 3);
				PlayerPrefs.SetInt(AB_TYPE_KEY, abType);
				PlayerPrefs.Save();
			}
		}

		/// <summary>
		/// The test group of this installation: 1 or 2.
		/// </summary>
		public int GetABType()
		{
			return abType;
		}
	}
}
