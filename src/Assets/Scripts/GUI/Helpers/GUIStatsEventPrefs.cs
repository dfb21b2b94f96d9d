/*
 * Shows or hides one UI object for each of four style stats, Casual, Chic, Alternative and Cute,
 * addressed by index 0 to 3, based on a float preference value. There are three public entry
 * points: a single index, a float array, or four separate floats. Each resolves the index to an
 * EventPreference and passes it to the private overload. That overload hides the object when the
 * preference is exactly 1 and shows it otherwise, always through ActiveGameObjectManager.
 */
using Fashionista.Assets;
using Fashionista.Game;
using Foundation;
using System;
using UnityEngine;
using Fashionista.GUI.Extensions;
using Fashionista.Users;
using Fashionista.GUI.Popups;
using Facebook.Unity;
using UnityEngine.Events;
using UnityEngine.UI;
using Fashionista.Events;

namespace Fashionista.GUI.Helpers
{
	//-----------------------------------------------------------------------------
	//-----------------------------------------------------------------------------
	public class GUIStatsEventPrefs : MonoBehaviour
	{
		/// <summary>
		/// Serializable so each stat's parent object can be assigned in the inspector.
		/// </summary>
		[Serializable]
		public class EventPreference
		{
			public GameObject 	parent;
		}
		
		public WebpAsset inActiveArrow;
		public WebpAsset activeArrow;

		[SerializeField] private EventPreference Casual;
		[SerializeField] private EventPreference Chic;
		[SerializeField] private EventPreference Alternative;
		[SerializeField] private EventPreference Cute;

		//-----------------------------------------------------------------------------
		//-----------------------------------------------------------------------------
		public void SetEventPreference(int whichStat, float preference)
		{
			// Indices outside 0–3 return without changing any object.
			EventPreference stat = null;
			switch (whichStat)
			{
				case 0: stat = Casual; break;
				case 1: stat = Chic; break;
				case 2: stat = Alternative; break;
				case 3: stat = Cute; break;
				default: return;
			}

			SetEventPreference(stat, preference);
		}

		//-----------------------------------------------------------------------------
		//-----------------------------------------------------------------------------
		public void SetEventPreferences(float[] preferences)
		{
			// Reads only the first four entries, and extra entries are ignored. A shorter array
			// throws IndexOutOfRangeException after the earlier stats have already been applied.
			for (int i = 0; i < 4; i++)
			{
				SetEventPreference(i, preferences[i]);
			}
		}

		//-----------------------------------------------------------------------------
		//-----------------------------------------------------------------------------
		public void SetTexts(float stat1, float stat2, float stat3, float stat4)
		{
			SetEventPreference(0, stat1);
			SetEventPreference(1, stat2);
			SetEventPreference(2, stat3);
			SetEventPreference(3, stat4);
		}

		//-----------------------------------------------------------------------------
		//-----------------------------------------------------------------------------
		private void SetEventPreference(EventPreference stat, float preference)
		{
			// Exact float comparison: 1f hides the object, while values such as 0.999f or 2f leave
			// it shown.
			if(preference == 1f)
			{
				ActiveGameObjectManager.Instance.SetActive(stat.parent, false);
			}
			else
			{
				ActiveGameObjectManager.Instance.SetActive(stat.parent, true);
			}
		}
	}
}
