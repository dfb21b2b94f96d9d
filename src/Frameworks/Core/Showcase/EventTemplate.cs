/*
 * Wraps one database event row as a read-only template, with each property forwarding to the row.
 * The dress code is built lazily on first read from the row's four per-style counts and cached.
 * ClearCache drops the cache so the next read rebuilds it from the row.
 */
using Fashionista.Database;

namespace Fashionista.Game.Showcase {
	public class EventTemplate {
		#region private memeber variables
		private EventsDatabase.Event data;
		private Backend.Assets.StatType[] dressCode;
		#endregion

		#region constructor
		public EventTemplate(EventsDatabase.Event data) {
			this.data = data;
		}
		#endregion

		#region properties
		public int EventId {
			get { return data.Id; }
		}
		public int CityId {
			get { return data.CityId; }
		}
		public int TypeId {
			get { return data.TypeId; }
		}
		public string Key {
			get { return data.Key; }
		}
		public int Location {
			get { return data.Location; }
		}
		public string Image {
			get { return data.Image; }
		}
		public int Level {
			get { return data.Level; }
		}
		public int UnlockLevel {
			get { return data.UnlockLevel; }
		}
		public int Lifetime {
			get { return data.Lifetime; }
		}
		public int CompletionTime {
			get { return data.CompletionTime; }
		}
		public Backend.Assets.StatType[] DressCode {
			get {
				if(dressCode == null)
					dressCode = CreateDressCode(data.DressCode1, data.DressCode2, data.DressCode3, data.DressCode4);
				return dressCode;
			}
		}
		#endregion

		#region interface
		public void ClearCache() {
			dressCode = null;
		}

		#endregion

		#region private methods
		/// <summary>
		/// Expands the counts into a flat array in fixed order: all Casual slots first, then Chic,
		/// Alternative and Cute. For example, counts 2, 0, 1, 0 give [Casual, Casual, Alternative].
		/// With non-negative counts each slot takes one style, so None never remains.
		/// </summary>
		private Backend.Assets.StatType[] CreateDressCode(int stat1, int stat2, int stat3, int stat4) {
			int total = stat1 + stat2 + stat3 + stat4;
			Backend.Assets.StatType[] array = new Backend.Assets.StatType[total];

			for(int i = 0; i < total; i++) {
				Backend.Assets.StatType next = Backend.Assets.StatType.None;

				if(stat1 > 0) { next = Backend.Assets.StatType.Casual; stat1--; }
				else if(stat2 > 0) { next = Backend.Assets.StatType.Chic; stat2--; }
				else if(stat3 > 0) { next = Backend.Assets.StatType.Alternative; stat3--; }
				else if(stat4 > 0) { next = Backend.Assets.StatType.Cute; stat4--; }

				array[i] = next;
			}
			return array;
		}
		#endregion
	}
}
