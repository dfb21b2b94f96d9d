/*
 * Wraps a Json.NET JArray and reads its elements back either as scalar values or as objects that
 * fill themselves through IJsonSerializable.Deserialize. Object elements go through
 * DeserializeObject, wrapped in an unnamed SerializedObject. Scalar elements go through
 * TryGetValueAt and JToken.Value<T>. The array and ReadOnlyCollection overloads of
 * TryGetAllObjects and TryGetAllValues build on the List overloads and copy their results into the
 * requested collection type. The JArray is stored by reference, so later changes to it show up in
 * reads.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.Collections.Generic;
using System.Collections.ObjectModel;

using Backend.Requests;

namespace Backend.Serialization
{
    public class SerializedArray
    {
        /// <summary>
        /// Source of every read. With the default constructor it is empty, so Count is 0 and every
        /// index-based read returns false.
        /// </summary>
        JArray  array;
        /// <summary>
        /// Only a label for ToString; no lookup uses it.
        /// </summary>
        string  name;

        public SerializedArray()
        {
            this.array = new JArray();
            this.name = string.Empty;
        }

        /// <summary>
        /// b_array must not be null, because Count and every reader dereference it.
        /// </summary>
        public SerializedArray(JArray b_array, string b_name)
        {
            this.array = b_array;
            this.name = b_name;
        }

        public override string ToString()
        {
            return name;
        }

        public int Count
        {
            get { return array.Count; }
        }

        /// <summary>
        /// An empty object such as {} has no values, so it yields null rather than an instance.
        /// Otherwise a fresh T populates itself from a view over the same JObject, not a copy.
        /// </summary>
        private T DeserializeObject<T>(JObject serializedObject) where T:class, IJsonSerializable, new()
        {
            if (serializedObject.HasValues)
            {
                T obj = new T();
                obj.Deserialize(new SerializedObject(serializedObject, string.Empty));
                return obj;
            }

            return null;
        }

        /// <summary>
        /// On failure this gives an empty array rather than null, so callers can iterate the result
        /// directly.
        /// </summary>
        public bool TryGetAllObjects<T>(out T[] allObjects) where T : class, IJsonSerializable, new()
        {
            ReadOnlyCollection<T> list;
            if (TryGetAllObjects<T>(out list))
            {
                allObjects = new T[list.Count];
                for (int index = 0; index < list.Count; ++index)
                {
                    allObjects[index] = list[ index ];
                }

                return true;
            }

            allObjects = new T[0];
            return false;
        }

        /// <summary>
        /// Keeps only object elements, in order. For [ {"a":1}, 5, {} ] the list holds two entries:
        /// a deserialized instance, then null from the empty object. Returns true even when no
        /// element is an object, leaving an empty list.
        /// </summary>
        public bool TryGetAllObjects<T>(out List<T> allObjects) where T : class, IJsonSerializable, new()
        {
            allObjects = new List<T>();
            for (int i = 0; i < array.Count; ++i)
            {
                if (IsValidObject(array[ i ]))
                {
                    var obj = DeserializeObject<T>(array[ i ] as JObject);
                    allObjects.Add(obj);
                }
            }

            return true;
        }

        public bool TryGetAllObjects<T>(out ReadOnlyCollection<T> allObjects) where T : class, IJsonSerializable, new()
        {
            List<T> tempAllObjects;
            if (TryGetAllObjects<T>(out tempAllObjects))
            {
                allObjects = new ReadOnlyCollection<T>(tempAllObjects);
                return true;
            }

            allObjects = new ReadOnlyCollection<T>(new List<T>());
            return false;
        }

        /// <summary>
        /// Checks only that the index is in the range 0..Count-1. The result can be null when the
        /// element is an empty object.
        /// </summary>
        public bool TryGetObjectAt<T>(int index, out T obj) where T:class, IJsonSerializable, new()
        {
            if (index < array.Count && index >= 0)
            {
                obj = DeserializeObject<T>(array[ index ] as JObject);
                return true;
            }

            obj = null;
            return false;
        }

        public bool TryGetAllValues<T>(out T[] allValues)
        {
            List<T> values;
            if (TryGetAllValues<T>(out values))
            {
                allValues = new T[ values.Count ];
                for (int index = 0; index < values.Count; ++index)
                {
                    allValues[ index ] = values[ index ];
                }

                return true;
            }

            allValues = new T[0];
            return true;
        }

        public bool TryGetAllValues<T>(out ReadOnlyCollection<T> allValues)
        {
            List<T> tempAllValues;
            if (TryGetAllValues<T>(out tempAllValues))
            {
                allValues = new ReadOnlyCollection<T>(tempAllValues);
                return true;
            }

            allValues = new ReadOnlyCollection<T>(new List<T>());
            return false;
        }

        /// <summary>
        /// Drops any element that TryGetValueAt rejects, so later values shift down: [1, [2], 3]
        /// yields {1, 3}.
        /// </summary>
        public bool TryGetAllValues<T>(out List<T> allValues)
        {
            allValues = new List<T>();
            for (int i = 0; i < array.Count; ++i)
            {
                T val;
                if (TryGetValueAt<T>(i, out val))
                {
                    allValues.Add(val);
                }
            }

            return true;
        }

        private bool IsValidObject(JToken token)
        {
            return  (token.Type == JTokenType.Object);
        }

        /// <summary>
        /// Everything except objects, arrays, comments, undefined and constructors counts as a
        /// scalar. This includes JSON null, which is passed on to Value&lt;T&gt;.
        /// </summary>
        private bool IsValidValue(JToken token)
        {
            return  (token.Type != JTokenType.Object) &&
                    (token.Type != JTokenType.Array) &&
                    !(token.Type == JTokenType.Comment)&&
                    !(token.Type == JTokenType.Undefined) &&
                    (token.Type != JTokenType.Constructor);
        }

        /// <summary>
        /// Hands out a view over the element itself when it is a JSON object. An out-of-range index
        /// and a non-object element both give null and false.
        /// </summary>
        public bool TryGetSerializableObject(int index, out SerializedObject value)
        {
            if (index < array.Count && index >= 0)
            {
                JToken token = array[ index ];
                if (token.Type != JTokenType.Object)
                {
                    value = null;
                    return false;
                }
                value = new SerializedObject(token as JObject, string.Empty);
                return true;
            }

            value = null;
            return false;
        }

        /// <summary>
        /// JToken.Value&lt;T&gt; can throw when a scalar cannot convert to T, for example the
        /// string "abc" read as int. An out-of-range index or a non-scalar element returns
        /// default(T) instead.
        /// </summary>
        public bool TryGetValueAt<T>(int index, out T value)
        {
            if (index < array.Count && index >= 0)
            {
                JToken token = array[ index ];
                if (IsValidValue(token))
                {
                    value = array[ index ].Value<T>();
                    return true;
                }
            }

            value = default(T);
            return false;
        }
    }
}
