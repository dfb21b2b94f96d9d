using UnityEngine;
using Backend.Assets;
using Backend.Serialization;
using Fashionista.Helpers;

namespace Fashionista.Assets
{
    /// <summary>
    /// Non-monobehaviour which serves as an object in which bunch of a item presets are stored.
    /// </summary>
    [System.Serializable]
    public class PresetAsset : IJsonSerializable
    {
        /// <summary>
        /// A preset may have Colors, Variables and TextureIds at once. The color and item checks
        /// below are not mutually exclusive.
        /// </summary>
        public int Id;
        public int SortId;
        public int Cost;
        public int Pose;
        public Color[] Colors;
        public float[] Variables;
        public int[] TextureIds;
        public ItemType Type;
        public int SubType;
        public int UnlockLevel;

        /// <summary>
        /// Returns true if this preset is a color preset (having at least 1 preset).
        /// </summary>
        /// <returns>True a color preset.</returns>
        public bool IsAColorPreset()
        {
            return (Colors != null && Colors.Length > 0);
        }

        /// <summary>
        /// Return true if this preset is a item preset (having variables or texture ids)
        /// </summary>
        /// <returns>True is a item preset.</returns>
        public bool IsAItemPreset()
        {
            return ((Variables != null && Variables.Length > 0) || (TextureIds != null && TextureIds.Length > 0));
        }

        /// <summary>
        /// Returns true if this preset is a correct color preset, checking the length of the color preset array.
        /// </summary>
        /// <param name="length">Correct length.</param>
        /// <returns>True if is correct and has the right length</returns>
        public bool ValidColorPreset(byte length)
        {
            // The length must match exactly, so a preset with extra colors is also rejected.
            return ( Colors != null && Colors.Length == length );
        }

        /// <summary>
        /// Returns true if this preset is a correct item preset. Checking the length of either variables or textureIds.
        /// </summary>
        /// <param name="length">Correct length.</param>
        /// <returns>Returns true if this preset is a correct item preset. Checking the length of either variables or textureIds.</returns>
        public bool ValidItemPreset(byte length)
        {
            // Passes when either array has the given length. A texture-only preset can satisfy it
            // with Variables null.
            return ((Variables != null && Variables.Length == length) || (TextureIds != null && TextureIds.Length == length));
        }

        /// <summary>
        /// Returns true if this preset is a correct item preset. Checking that the item and sub-type are correctly equal.
        /// </summary>
        /// <param name="type">Item type to check.</param>
        /// <param name="subType">Subtype to check.</param>
        public bool ValidType(ItemType type, int subType)
        {

            return (Type == type && SubType == subType);
        }

        // Getters



        public Color GetColor(byte length, byte index)
        {
            // A valid length does not bound index, which must be below length or the lookup
            // throws.
            if ( ValidColorPreset(length) )
                return Colors[index];
            else
                Debug.LogWarningFormat("[PresetItem:GetColor] Invalid color length returning Color.clear, id: {0} , type: {1}, subtype {2}", Id, Type, SubType);
            // Color.clear is returned on failure, so callers cannot tell a failure from a preset
            // that really is clear.
            return Color.clear;
        }

        public Color GetColor( ItemType type, int subType, byte length, byte index)
        {
            if ( ValidType(type, subType) && ValidColorPreset(length) )
                return Colors[index];
            else
                Debug.LogWarningFormat("[PresetItem:GetColor] Incorrect PresetItem TYPE returning Color.clear, id: {0} , type: {1}, subtype {2}", Id, Type, SubType);
            return Color.clear;
        }

        public float GetVariable( byte length, byte index)
        {
            // This overload checks Variables itself, unlike the typed overload, which uses
            // ValidItemPreset.
            if ( Variables != null && Variables.Length == length )
                return Variables[index];
            else
                Debug.LogWarningFormat("[PresetItem:GetTextureId] Invalid variable length returning 0, id: {0} , type: {1}, subtype {2}", Id, Type, SubType);
            return 0f;
        }

        public float GetVariable(ItemType type, int subType, byte length, byte index)
        {
            if ( ValidType(type, subType) && ValidItemPreset(length) )
                return Variables[index];
            else
                Debug.LogWarningFormat("[PresetItem:GetVariable] Incorrect PresetItem TYPE returning 0, id: {0} , type: {1}, subtype {2}", Id, Type, SubType);
            return 0.0f;
        }

        public int GetTextureId(byte length, byte index)
        {
            if ( ValidItemPreset(length) )
                return TextureIds[index];
            else
                Debug.LogWarningFormat("[PresetItem:GetTextureId] Invalid textureids length returning 0, id: {0} , type: {1}, subtype {2}", Id, Type, SubType);
            return 0;
        }

        public int GetTextureId(ItemType type, int subType, byte length, byte index)
        {
            if ( ValidType(type, subType) && ValidItemPreset(length) )
                return TextureIds[index];
            else
                Debug.LogWarningFormat("[PresetItem:GetTextureId] Incorrect PresetItem TYPE returning 0, id: {0} , type: {1}, subtype {2}", Id, Type, SubType);
            return 0;
        }

        /// <summary>
        /// Serializes this object to be saved in the database.
        /// </summary>
        /// <param name="serializer">Given Json Serializer.</param>
        void IJsonSerializable.Serialize(IJsonSerializer serializer)
        {
            serializer.WriteValue("id", Id);
            serializer.WriteValue("sortId", SortId);
            serializer.WriteValue("cost", Cost);
            // The colors key is omitted when Colors is null. Variables and texture ids are written
            // even when null.
            if ( Colors != null )
            {
                var colorHex = new string[Colors.Length];
                for ( int i = 0; i < colorHex.Length; i++ )
                    colorHex[i] = ColorUtility.ToHtmlStringRGBA(Colors[i]);
                serializer.WriteValue("colors", colorHex);
            }

            serializer.WriteValue("variables", Variables);
            serializer.WriteValue("textureIds", TextureIds);
            serializer.WriteValue("pose", Pose);
            // The enum goes out as its number, so reordering ItemType changes how saved presets
            // read back.
            serializer.WriteValue("type", (int)Type);
            serializer.WriteValue("subType", SubType);
        }

        /// <summary>
        /// Deserializes a given serialized object and updates it in this object values.
        /// </summary>
        /// <param name="jsonObject">Serialized object.</param>
        void IJsonSerializable.Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue<int>("id", ref Id);
            jsonObject.TrySetValue<int>("sortId", ref SortId);
            jsonObject.TrySetValue<int>("cost", ref Cost);

            string[] colorHex = null;
            jsonObject.TrySetStringArray("colors", ref colorHex);
            // A missing or empty colors array keeps the current Colors instead of clearing them.
            if ( colorHex != null && colorHex.Length > 0 )
                DeserializeColors(colorHex);
            jsonObject.TrySetArray<float>("variables", ref Variables);
            jsonObject.TrySetArray<int>("textureIds", ref TextureIds);

            jsonObject.TrySetValue<int>("pose", ref Pose);

            var nType = 0;
            // Type changes only when the key is read, so the 0 in nType is never applied by
            // default.
            if ( jsonObject.TrySetValue<int>("type", ref nType) )
                Type = (ItemType)nType;

            jsonObject.TrySetValue<int>("subType", ref SubType);
        }

        /// <summary>
        /// Given array of hex string colors, this method converts it into Unity Color and stores it inside Colors.
        /// </summary>
        /// <param name="hexValues">Array of hex color strings.</param>
        private void DeserializeColors( string[] hexValues )
        {
            // Always allocated at full length, so an unparsable entry keeps the default all-zero
            // color in its slot.
            Colors = new Color[hexValues.Length];
            for ( int i = 0; i < hexValues.Length; i++ )
            {
                if ( ColorHelper.TryParseHexString(hexValues[i], out Color col) )
                    Colors[i] = col;
                else
                    Debug.LogWarning("[PresetItem:DeserializeColors] Could not parse color hex, presetItem Id: +" + Id);
            }
        }
    }
}
