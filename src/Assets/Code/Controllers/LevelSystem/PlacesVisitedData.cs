/*
 * Records visited places as a list of strings without duplicates, and serializes that list under
 * one key. Showcases share the same list as "showcase_" followed by their ID, so showcase and
 * plain-place lookups see the same entries.
 */
using System.Collections.Generic;
using Backend.Serialization;

namespace Fashionista.Game
{
	public class PlacesVisitedData : IJsonSerializable
	{
		private List<string> visitedPlaces;
		private const string ShowcasePrefix = "showcase_";

		public PlacesVisitedData()
		{
			visitedPlaces = new List<string>();
		}

		/// <summary>
		/// Returns false when the place is already recorded. AddPlaceVisited("showcase_5") and
		/// AddShowcaseVisited(5) add the same entry.
		/// </summary>
		public bool AddPlaceVisited(string place)
		{
			if(!IsPlaceVisited(place))
			{
				visitedPlaces.Add(place);
				return true;
			}

			return false;
		}

		public void RemovePlaceVisited(string place)
		{
			// List.Remove removes only the first matching entry.
			visitedPlaces.Remove(place);
		}

		public bool IsPlaceVisited(string place)
		{
			return visitedPlaces.Exists(a => a == place);
		}

		public void AddShowcaseVisited(int showcaseID)
		{
			string place = ShowcasePrefix + showcaseID;

			if(!IsPlaceVisited(place))
			{
				visitedPlaces.Add(place);
			}
		}

		public void RemoveShowcaseVisited(int showcaseID)
		{
			string place = ShowcasePrefix + showcaseID;

			visitedPlaces.Remove(place);
		}

		public bool IsShowcaseVisited(int showcaseID)
		{
			return visitedPlaces.Exists(a => a == (ShowcasePrefix + showcaseID));
		}

		// IJsonSerializable	
		public void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteValue("vppv", visitedPlaces);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetStringArray("vppv", ref visitedPlaces);
		}
	}
}
