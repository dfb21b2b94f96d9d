/*
 * Builds a Json.NET contract from every instance property and field of a type, public or not, and
 * forces each one readable and writable, so private state serializes and deserializes without
 * attributes.
 */
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Backend.Json {
	public class AllMembersContractResolver : DefaultContractResolver {
		protected override IList<Newtonsoft.Json.Serialization.JsonProperty> CreateProperties(System.Type type, Newtonsoft.Json.MemberSerialization memberSerialization) {
			List<Newtonsoft.Json.Serialization.JsonProperty> result = 
				type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
					.Where(a => a.MemberType != MemberTypes.Constructor)
					.Select(p => this.CreateProperty(p, memberSerialization))
                    .Union(type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
					.Select(f => this.CreateProperty(f, memberSerialization))).ToList();
			// Setting both flags overrides whatever CreateProperty decided from each member's
			// accessors and visibility.
			result.ForEach(delegate(JsonProperty p)
			{
				p.Writable = true;
				p.Readable = true;
			});
			return result;
		}
	}
}
