/*
 * Extends UserData for non-player characters by setting type to UserTypes.NPC and adding a doll
 * preset name and a story-character flag. These two fields are written and read under "ndp" and
 * "nisc" before the base user fields.
 */
namespace Backend.Users
{
    public class NpcData : UserData{
        public string dollPreset;
        public bool storyCharacter;

        public NpcData() : base() {
            type = UserTypes.NPC;
        }
        /// <summary>
        /// Chains to the parameterless constructor so type is already NPC before the extra fields
        /// are assigned.
        /// </summary>
        public NpcData(string dollPreset, bool storyCharacter = false) : this() {
            this.dollPreset = dollPreset;
            this.storyCharacter = storyCharacter;
        }

        #region IJsonSerializable
        public override void Serialize(Serialization.IJsonSerializer serializer) {
            serializer.WriteValue("ndp", dollPreset);
            serializer.WriteValue("nisc", storyCharacter);
            base.Serialize(serializer);
        }
        /// <summary>
        /// The base Deserialize also reads the stored user type, which can replace the NPC value
        /// set by the constructor.
        /// </summary>
        public override void Deserialize(Serialization.SerializedObject jsonObject) {
            jsonObject.TrySetValue("ndp", ref dollPreset);
            jsonObject.TrySetValue("nisc", ref storyCharacter);
            base.Deserialize(jsonObject);
        }
        #endregion
    }
}
