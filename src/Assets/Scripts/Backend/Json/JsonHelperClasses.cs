/*
 * Converts between JSON arrays and objects of T with Json.NET. Every Serialize overload funnels
 * into the array form, so even a single object comes out as a one-element indented JSON array,
 * covering all members via AllMembersContractResolver.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using Backend.Json;

namespace Backend.Json {
	public class JsonParser<T> where T : new() {
		public static IEnumerable<T> Deserialize(string jsonData) {
			// The input must be a JSON array; a JSON null yields null, which is replaced by an
			// empty array so callers can enumerate without a check.
			T[] array = JsonConvert.DeserializeObject<T[]>(jsonData);
			if (array == null) {
				array = new T[0];
			}
			return array;
		}

		public static string Serialize(T obj) {
			return Serialize(obj, true, true);
		}

		public static string Serialize(T[] obj) {
			return Serialize(obj, true, true);
		}

		public static string Serialize(IEnumerable<T> obj) {
			return Serialize(obj.ToArray<T>(), true, true);
		}

		public static string Serialize(T obj, bool writeNullValues, bool writeDefaultValues) {
			T[] objs = new T[] { obj };
			return Serialize(objs, writeNullValues, writeDefaultValues);
		}

		/// <summary>
		/// The settings object is static and shared by every call for the same T; each call
		/// overwrites all three settings it uses, so flags from one call do not carry into the
		/// next.
		/// </summary>
		public static string Serialize(T[] objs, bool writeNullValues, bool writeDefaultValues) {
			settings.NullValueHandling = writeNullValues ? NullValueHandling.Include : NullValueHandling.Ignore;
			settings.DefaultValueHandling = writeDefaultValues ? DefaultValueHandling.Include : DefaultValueHandling.Ignore;
			settings.ContractResolver = new AllMembersContractResolver();
			return JsonConvert.SerializeObject(objs, Formatting.Indented, settings);
		}

		static JsonSerializerSettings settings = new JsonSerializerSettings();
	}
}
