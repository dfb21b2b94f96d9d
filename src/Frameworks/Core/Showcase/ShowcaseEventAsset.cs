/*
 * Editor-authored configuration for one city's showcase events. The ScriptableObject holds the
 * city's caps and counts plus a separate array of event definitions for each category.
 * ShowcaseEventData is one serializable definition: display assets, location, level gates, timing,
 * preferences, reward multiplier, collection size and dress code. Neither type has behavior of its
 * own.
 */
using System;

using UnityEngine;
using Backend.Assets;
using Backend.Serialization;

namespace Fashionista.Game.Showcase {

	public class ShowcaseEventAsset : ScriptableObject {
		public int CityId;
		public string CityName;
		/// <summary>
		/// These initializers apply only to newly created assets. Values saved in an asset take
		/// precedence over them.
		/// </summary>
		public int PlayerLevelCap = 40;
		public int NumberOfLocations = 4;
		public int NormalEventMaxCount = 3;
		public ShowcaseEventData[] NormalEvents;
		public ShowcaseEventData[] SpecialEvents;
		public ShowcaseEventData[] StoryEvents;
		public ShowcaseEventData[] RunwayEvents;
		public ShowcaseEventData[] StaticEvents;
	}

	[Serializable]
	public class ShowcaseEventData {
		public string UIName;
		public string LocalizationKey;
		public int Id;
		public ShowcaseEventType Type;
		public WebpAsset Banner;
		public WebpAsset PopupImage;
		public int Location;
		public int Level;
		public int AvailableLevel;
		public float LifeTime;
		public float CompletionTime;
		public float[] Preferences;
		public float RewardMultiplyer;
		public int CollectionSize;
		public StatType[] DressCode;
	}
}
