/*
 * Wraps a MenuAlertData created in the constructor and exposes only its toplist and friends flags.
 * Serialize and Deserialize delegate to it with the same serializer, so MenuData saves exactly the
 * keys MenuAlertData writes.
 */
using Backend.Serialization;

namespace Fashionista.GUI
{
	public class MenuData : IJsonSerializable {
		private MenuAlertData alertData;

		public MenuData() {
			this.alertData = new MenuAlertData();
		}

		public void SetToplistChanged(bool changed) {
			this.alertData.toplistChanged = changed;
		}

		public void SetFriendsChanged(bool changed) {
			this.alertData.friendsChanged = changed;
		}

		public bool ToplistChanged {
			get {
				return this.alertData.toplistChanged;
			}
		}

		public bool FriendsChanged {
			get {
				return this.alertData.friendsChanged;
			}
		}

		public void Serialize(IJsonSerializer serializer) {
			this.alertData.Serialize(serializer);
		}

		public void Deserialize(SerializedObject jsonObject) {
			this.alertData.Deserialize(jsonObject);
		}
	}
}
