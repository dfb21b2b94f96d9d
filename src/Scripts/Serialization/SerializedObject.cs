/*
 * Wraps a Json.NET JObject so that IJsonSerializable types can pull their fields out of it by
 * property name. The TrySetValue, TrySetObject and TrySetArray families write into caller
 * variables passed by ref. Scalar writes happen only when the named property exists with a
 * suitable token type, so caller defaults survive missing data. Child objects and array elements
 * are read by wrapping their JObject in a new SerializedObject and calling Deserialize on it, so
 * nested types recurse through the same API. The static helpers parse a JSON string into a root
 * wrapper and run one of these readers on it.
 */
using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.Collections.Generic;
using System.Linq;

using Backend.Requests;
using Fashionista.Helpers;

namespace Backend.Serialization
{
    public class SerializedObject
    {
        /// <summary>
        /// Backing tree for every reader. Child wrappers share its sub-objects by reference.
        /// </summary>
        JObject json;
        /// <summary>
        /// Label returned by ToString. TryGetSerializedChild sets it to the child's property name.
        /// </summary>
        string  name;

        public SerializedObject()
        {
            this.json = new JObject();
            this.name = string.Empty;
        }

        public SerializedObject(JObject b_json, string b_name)
        {
            this.json = b_json;
            this.name = b_name;
        }

        /// <summary>
        /// Input not wrapped in '{' and '}' is replaced by "{}". So a JSON array, or text with
        /// leading or trailing whitespace, becomes an empty object instead of a parse error. Braced
        /// but malformed text still makes JObject.Parse throw.
        /// </summary>
        public SerializedObject(string b_jsonInput, string b_name = "")
        {
            // Check for emptied input
            if( string.IsNullOrEmpty(b_jsonInput) )
            {
                b_jsonInput = "{}";
            }
            // Check for open & close Object
            else if (
                        !b_jsonInput.StartsWith("{") || 
                        !b_jsonInput.EndsWith("}")
                    )
            {
                b_jsonInput = "{}";
            }

            this.json = JObject.Parse(b_jsonInput);
            this.name = b_name;
        }

        public override string ToString()
        {
            return name;
        }

        public JObject RawObject
        {
            get { return json; }
        }

        /// <summary>
        /// Indexes properties in document order. An index past the end makes ElementAt throw, and
        /// the property value is expected to be a scalar convertible to T.
        /// </summary>
        public T ValueAt<T>(int index)
        {
            return json.Properties().ElementAt(index).Value.Value<T>();
        }

        /// <summary>
        /// A property holding a scalar, an array or null counts as no child.
        /// </summary>
        public bool HasChild(string childName)
        {
            JToken jsonObs;
            if (json.TryGetValue(childName, out jsonObs) && jsonObs.Type == JTokenType.Object)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A missing or null property fails quietly. A present property of any other non-object
        /// type also logs an error. The child wrapper is named after the property.
        /// </summary>
        public bool TryGetSerializedChild(string name, out SerializedObject jsonObject)
        {
            var token = json[ name ];
            jsonObject = null;

            if (token != null && token.Type != JTokenType.Null)
            {
                if (token.Type == JTokenType.Object)
                {
                    jsonObject = new SerializedObject(token as JObject, name);
                    return true;
                }
                else
                {
                    UnityEngine.Debug.LogErrorFormat("[SerializedObject:GetChild]: Property: {0} is not a valid child object", name);
                }
            }

            return false;
        }

        /// <summary>
        /// Each property of the named child object becomes one entry, its key produced by
        /// keyConverter. Object values require Value to implement IJsonSerializable; the first one
        /// that does not logs and returns false, keeping entries already added. Scalar values
        /// convert via Value&lt;Value&gt;. Keys that convert to the same value make Dictionary.Add
        /// throw, for example a lower-casing converter given "A" and "a".
        /// </summary>
        public bool TryGetDictionary<Key, Value>(string name, out Dictionary<Key, Value> values, System.Func<string, Key> keyConverter) where Value : new()
        {
            values = new Dictionary<Key, Value>(); 

            SerializedObject serializedObject;
            if(TryGetSerializedChild(name, out serializedObject))
            {
                var properties = serializedObject.RawObject.Properties();
                foreach (var property in properties)
                {
                    var valueData = property.Value;

                    // Value is an object
                    if (valueData.Type == JTokenType.Object)
                    {
                        Value value = new Value(); 
                        if (value is IJsonSerializable)
                        {
                            IJsonSerializable serializable = value as IJsonSerializable;
                            serializable.Deserialize(new SerializedObject(valueData as JObject, string.Empty));

                            // Add the data to the dictionary
                            values.Add(keyConverter(property.Name), value);
                        }
                        else
                        {
                            UnityEngine.Debug.LogErrorFormat("[SerializedObject:TryGetDictionary]: Value does not implement IJSonSerializable: {0}", name);
                            return false;
                        }
                    }
                    else
                    {
                        // add the value
                        values.Add(keyConverter(property.Name), valueData.Value<Value>());
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Only scalar token types pass. A JSON null, object or array fails, so the ref target
        /// keeps its previous value.
        /// </summary>
        private bool IsTokenValue(JToken token)
        {
            return (
                    token.Type == JTokenType.String ||
                    token.Type == JTokenType.Boolean ||
                    token.Type == JTokenType.Date ||
                    token.Type == JTokenType.TimeSpan ||
                    token.Type == JTokenType.Float ||
                    token.Type == JTokenType.Integer ||
                    token.Type == JTokenType.Guid ||
                    token.Type == JTokenType.Uri
                    );
        }

        /// <summary>
        /// Reads the property as an int and casts it to BackendError. The cast does not check that
        /// the number matches a named member, and value is unchanged when the read fails.
        /// </summary>
        public bool TrySetValue(string name, ref BackendError value)
        {
            int intValue = 0;

            if (TrySetValue<int>(name, ref intValue))
            {
                value = (BackendError)intValue;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Conversion through Value&lt;T&gt; can throw on incompatible scalars, for example "abc"
        /// read as int.
        /// </summary>
        public bool TrySetValue<T>(string name, ref T value) where T: struct
        {
            JToken token;
            if (json.TryGetValue(name, out token) && IsTokenValue(token))
            {
                value = token.Value<T>();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Accepts any scalar token, so numbers and booleans come back as their text form.
        /// </summary>
        public bool TrySetValue(string name, ref string value)
        {
            JToken token;
            if (json.TryGetValue(name, out token) && IsTokenValue(token))
            {
                value = token.Value<System.String>();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Expects a numeric timestamp: the token is read as long and handed to
        /// DateTimeUtility.FromUnixTime. A non-numeric string token can make the long conversion
        /// throw.
        /// </summary>
        public bool TrySetValue(string name, ref DateTime value)
        {
            JToken token;
            if (json.TryGetValue(name, out token) && IsTokenValue(token))
            {
                long time = token.Value<long>();
                value = DateTimeUtility.FromUnixTime(time);
                return true;
            }

            return false;
        }

        /// <summary>
        /// With a name, reads the named child object. With a null or empty name, deserializes from
        /// this object itself, so a type can read fields stored flat in its parent. When allowNull
        /// is false, a null value is replaced by a new T before the lookup, so the caller holds an
        /// empty instance even if the property is missing. When allowNull is true, a failed lookup
        /// leaves null. Existing instances are deserialized in place rather than replaced.
        /// </summary>
        public bool TrySetObject<T>(string name, ref T value, bool allowNull = false) where T:class, IJsonSerializable, new()
        {
            JToken token = null;
            SerializedObject obj = null;

            if (!string.IsNullOrEmpty(name))
            {
                if (value == null && !allowNull)
                {
                    value = new T();
                }

                if (!json.TryGetValue(name, out token))
                {
                    return false;
                }

                if (token.Type == JTokenType.Null ||
                   token.Type != JTokenType.Object)
                {
                    return false;
                }

                obj = new SerializedObject(token as JObject, name);
            }
            else
            {
                obj = this;
            }

            // Covers the unnamed path, and the named path when allowNull left value null but a
            // child object was found.
            if (value == null)
            {
                value = new T();
            }

            value.Deserialize(obj);
            return true;
        }

        /// <summary>
        /// Returns the existing non-null element at index, if any, so an element already in the
        /// list can be reused instead of created.
        /// </summary>
        private bool InternalTryGetListElement<T>(int index, IList<T> value, ref T element)
        {
            if ( (index < value.Count) && (value[index] != null) )
            {
                element = value[ index ];
                return true;
            }

            return false;
        }

        /// <summary>
        /// Fails for a missing property and for any non-array token, including JSON null.
        /// </summary>
        private bool InternalTryGetJArray(string name, out JArray array)
        {
            JToken token;
            if (!json.TryGetValue(name, out token))
            {
                array = null;
                return false;
            }

            if (token == null || token.Type != JTokenType.Array)
            {
                array = null;
                return false;
            }

            array = (JArray)token;
            return true;
        }

        /// <summary>
        /// Designed to ignore the 'ref value != null'
        /// value is expected to be null before the function is called
        /// as it may not be correct and should not be used.
        /// </summary>
        public bool TrySetStringArray(string name, ref string[] value, bool allowNull = false)
        {
            return TrySetArrayInternal(name, ref value, false);
        }

        public bool TrySetStringArray(string name, ref List<string> value, bool allowNull = false)
        {
            return TrySetArrayInternal(name, ref value, allowNull);
        }

        /// <summary>
        /// Designed to ignore the 'ref value != null'
        /// value is expected to be null before the function is called
        /// as it may not be correct and should not be used.
        /// </summary>
        public bool TrySetArray<T>(string name, ref T[] value, bool allowNull = false) where T:new()
        {
            return TrySetArrayInternal<T>(name, ref value, allowNull);
        }

        public bool TrySetArray<T>(string name, ref List<T> value, bool allowNull = false) where T : new()
        {
            return TrySetArrayInternal<T>(name, ref value, allowNull);
        }

        /// <summary>
        /// Goes through a temporary list that starts null. When allowNull is true and the array is
        /// missing, the list stays null and value is left untouched; otherwise value becomes the
        /// list's contents, which may be empty.
        /// </summary>
        protected bool TrySetArrayInternal<T>(string name, ref T[] value, bool allowNull) where T : new()
        {
            List<T> list = null;
            bool valid = TrySetArrayInternal<T>(name, ref list, allowNull);

            //NB: list == null denotes that no change took place with the array.
            if (list != null)
            {
                value = list.ToArray();
            }

            return valid;
        }

        protected bool TrySetArrayInternal(string name, ref string[] value, bool allowNull)
        {
            List<string> list = null;
            bool valid = TrySetArrayInternal(name, ref list, allowNull);

            //NB: list == null denotes that no change took place with the array.
            if (list != null)
            {
                value = list.ToArray();
            }

            return valid;
        }

        /// <summary>
        /// value is cleared before filling, so each JSON element gets a new T appended at its
        /// position. Object elements are deserialized into that instance when T implements
        /// IJsonSerializable. Scalar elements overwrite it with Value&lt;T&gt;, so for
        /// List&lt;int&gt; and [1, 2] two zeros are appended and replaced by 1 and 2. Without
        /// allowNull, a missing or non-array property still leaves an empty list and returns false.
        /// </summary>
        protected bool TrySetArrayInternal<T>(string name, ref List<T> value, bool allowNull) where T : new()
        {
            JArray array;
            bool valid = InternalTryGetJArray(name, out array);

            // Returning here, before value is touched, keeps a null reference null and leaves an
            // existing list's contents intact.
            if (allowNull && !valid)
            {
                return false;
            }

            if(value == null)
            {
                value = new List<T>();
            }
            else
            {
                value.Clear();
            }

            if (!valid)
            {
                return false;
            }
            
            for (int i = 0; i < array.Count; ++i)
            {
                JToken jsonToken = array[i];

                T element = new T();
                if (!InternalTryGetListElement(i, value, ref element))
                {
                    element = new T();
                    value.Add( element );
                }

                // When T does not implement IJsonSerializable, an object element stays as its new
                // T().
                if (jsonToken.Type == JTokenType.Object)
                {
                    IJsonSerializable obj = element as IJsonSerializable;
                    if (obj != null)
                    {
                        SerializedObject serializedObject = new SerializedObject(jsonToken as JObject, string.Empty);
                        obj.Deserialize(serializedObject);
                    }
                }
                else
                {
                    value[i] = array[ i ].Value<T>();
                }
                
            }

            return true;
        }

        /// <summary>
        /// String version of the list reader. Each element goes through Value&lt;string&gt;, so
        /// numeric elements become their text form.
        /// </summary>
        protected bool TrySetArrayInternal(string name, ref List<string> value, bool allowNull)
        {
            JArray array;
            bool valid = InternalTryGetJArray(name, out array);

            if (allowNull && !valid)
            {
                return false;
            }

            if (value == null)
            {
                value = new List<string>();
            }
            else
            {
                value.Clear();
            }

            if (!valid)
            {
                return false;
            }

            for (int i = 0; i < array.Count; ++i)
            {
                string element = string.Empty;
                if (!InternalTryGetListElement(i, value, ref element))
                {
                    element = string.Empty;
                    value.Add( element );
                }

                value[ i ] = array[ i ].Value<string>();
            }

            return true;
        }

        // Deserializes a string which is directly a complex object
        public static T DeserializeString<T>(string jsonData) where T : class, IJsonSerializable, new()
        {
            // jsonData must be a JSON object. Unlike the string constructor, there is no fallback
            // to {}, so an array or malformed text makes JObject.Parse throw.
            JObject jsonObj = JObject.Parse(jsonData);
            SerializedObject serializedObject = new SerializedObject(jsonObj, string.Empty);

            T outputStruct = new T();
            outputStruct.Deserialize(serializedObject);

            return outputStruct;
        }

        /// <summary>
        /// objectName is the array property on the root object. When it is missing or not an array,
        /// the method returns false with objs left as an empty list.
        /// </summary>
        public static bool DeserializeArray<T>(string objectName, string jsonData, out List<T> objs) where T:class, IJsonSerializable, new()
        {
            JObject jsonObj = JObject.Parse(jsonData);
            SerializedObject serializedObject = new SerializedObject(jsonObj, string.Empty);

            objs = new List<T>();
            return serializedObject.TrySetArray<T>(objectName, ref objs);
        }

        /// <summary>
        /// Converts the list result to an array, so objs is empty rather than null when the read
        /// fails.
        /// </summary>
        public static bool DeserializeArray<T>(string objectName, string jsonData, out T[] objs) where T : class, IJsonSerializable, new()
        {
            List<T> serializedObjects = new List<T>();
            bool result = DeserializeArray<T>( objectName, jsonData, out serializedObjects );
            objs = serializedObjects.ToArray();
            return result;
        }
    }
}
