using System;
using System.Collections.Generic;

namespace Backend.Serialization
{
    /// <summary>
    /// The SerializedObject setters in the form that reads into a fresh value (out) rather than into the current one (ref).
    /// </summary>
    public static class SerializedObjectExtensions
    {
        public static bool TrySetValue<T>(this SerializedObject jsonObject, string name, out T value) where T : struct
        {
            value = default(T);
            return jsonObject.TrySetValue(name, ref value);
        }

        public static bool TrySetValue(this SerializedObject jsonObject, string name, out DateTime value)
        {
            value = default(DateTime);
            return jsonObject.TrySetValue(name, ref value);
        }

        public static bool TrySetValue(this SerializedObject jsonObject, string name, out string value)
        {
            value = null;
            return jsonObject.TrySetValue(name, ref value);
        }

        public static bool TrySetObject<T>(this SerializedObject jsonObject, string name, out T value, bool allowNull = false) where T : class, IJsonSerializable, new()
        {
            value = null;
            return jsonObject.TrySetObject(name, ref value, allowNull);
        }

        public static bool TrySetArray<T>(this SerializedObject jsonObject, string name, out T[] value, bool allowNull = false) where T : new()
        {
            value = null;
            return jsonObject.TrySetArray(name, ref value, allowNull);
        }

        public static bool TrySetArray<T>(this SerializedObject jsonObject, string name, out List<T> value, bool allowNull = false) where T : new()
        {
            value = null;
            return jsonObject.TrySetArray(name, ref value, allowNull);
        }
    }
}
