namespace Backend.Serialization
{
    /// <summary>
    /// Helpers for IJsonSerializable objects.
    /// </summary>
    public static class JsonUtility
    {
        /// <summary>
        /// Makes a deep copy of the object by writing it as json and reading it back.
        /// </summary>
        public static T Copy<T>(T obj) where T : class, IJsonSerializable, new()
        {
            if (obj == null)
            {
                return null;
            }

            string json = JsonSerializer.SerializeAsString(obj);
            return SerializedObject.DeserializeString<T>(json);
        }
    }
}
