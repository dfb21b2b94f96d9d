/*
 * Holds per-menu changed flags, but only the toplist and friends flags are written and read
 * through JSON, so the other four live only in memory. Deserialize reads the same two JsonFields
 * keys that Serialize writes.
 */
using Backend.Serialization;

namespace Fashionista.GUI {
	public class MenuAlertData : IJsonSerializable {
		public bool profileChanged;
		public bool toplistChanged;
		public bool friendsChanged;
		public bool settingsChanged;
		public bool homeChanged;
		public bool cityChanged;

		public MenuAlertData() {
		}

		public void Serialize(IJsonSerializer serializer) {
			serializer.WriteValue(JsonFields.CHANGES_IN_TOPLIST, this.toplistChanged);
			serializer.WriteValue(JsonFields.CHANGES_IN_FRIENDS, this.friendsChanged);
		}

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue<bool>(JsonFields.CHANGES_IN_TOPLIST, ref toplistChanged);
            jsonObject.TrySetValue<bool>(JsonFields.CHANGES_IN_FRIENDS, ref friendsChanged);
		}
	}
}
