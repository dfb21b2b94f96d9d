/*
 * Restricts Json.NET contracts to the members the default resolver marks writable, so read-only
 * properties are left out of both serialization and deserialization.
 */
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace Backend.Json {
    public class WritablePropertiesContractResolver : DefaultContractResolver {
        protected override IList<Newtonsoft.Json.Serialization.JsonProperty> CreateProperties(System.Type type, Newtonsoft.Json.MemberSerialization memberSerialization) {
            IEnumerable<Newtonsoft.Json.Serialization.JsonProperty> result = from p in base.CreateProperties(type, memberSerialization)
																			where p.Writable
																			select p;
			
            return result.ToList();
        }
    }
}
