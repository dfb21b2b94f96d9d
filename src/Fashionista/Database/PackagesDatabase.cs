/*
 * Serializable list of packages, written after the base-class data under "pgs". Each Package
 * carries Android and iOS product ids, a type, costs in cents, gems, cash and stars, a quantity,
 * flags, an inactive marker and a revision. All are stored under short JSON keys that Serialize
 * and Deserialize must keep identical.
 */
using System.Collections.Generic;
using Backend.Serialization;


namespace Fashionista.Database
{
	public class PackagesDatabase : DatabaseBaseData
	{
		/// <summary>
		/// 17 sets the initial capacity only.
		/// </summary>
		public List<Package> Packages = new List<Package>(17);


		public PackagesDatabase() { }


		public override int LatestVersion => 1;


		public override void Serialize(IJsonSerializer serializer)
		{
			base.Serialize(serializer);

			serializer.WriteObject("pgs", Packages);
		}

		public override void Deserialize(SerializedObject jsonObject)
		{
			base.Deserialize(jsonObject);

			jsonObject.TrySetArray("pgs", ref Packages);
		}


		// Sub-classes
		public class Package : IJsonSerializable
		{
			public int Id;
			public string Name;
			public string AndroidProductId;
			public string IOSProductId;
			public int Type;
			public int CostCents;
			public int CostGems;
			public int CostCash;
			public int CostStars;
			public int Quantity;
			public int Flags;
			/// <summary>
			/// Inactive is an int rather than a bool and is stored as a number under "ini".
			/// </summary>
			public int Inactive;
			public int Revision;


			public Package() { }


			public void Serialize(IJsonSerializer serializer)
			{
				serializer.WriteValue("id", Id);
				serializer.WriteValue("n", Name);
				serializer.WriteValue("ai", AndroidProductId);
				serializer.WriteValue("ii", IOSProductId);
				serializer.WriteValue("t", Type);
				serializer.WriteValue("cc", CostCents);
				serializer.WriteValue("cg", CostGems);
				// CostCash is stored under "cic", distinct from "cc" used by CostCents, because
				// each key must be unique within the object.
				serializer.WriteValue("cic", CostCash);
				serializer.WriteValue("cs", CostStars);
				serializer.WriteValue("q", Quantity);
				serializer.WriteValue("f", Flags);
				serializer.WriteValue("ini", Inactive);
				serializer.WriteValue("r", Revision);
			}

			public void Deserialize(SerializedObject jsonObject)
			{
				jsonObject.TrySetValue("id", ref Id);
				jsonObject.TrySetValue("n", ref Name);
				jsonObject.TrySetValue("ai", ref AndroidProductId);
				jsonObject.TrySetValue("ii", ref IOSProductId);
				jsonObject.TrySetValue("t", ref Type);
				jsonObject.TrySetValue("cc", ref CostCents);
				jsonObject.TrySetValue("cg", ref CostGems);
				jsonObject.TrySetValue("cic", ref CostCash);
				jsonObject.TrySetValue("cs", ref CostStars);
				jsonObject.TrySetValue("q", ref Quantity);
				jsonObject.TrySetValue("f", ref Flags);
				jsonObject.TrySetValue("ini", ref Inactive);
				jsonObject.TrySetValue("r", ref Revision);
			}
		}
		
	}
}
