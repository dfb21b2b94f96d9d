/*
 * Holds one covergirl reward: a type, likes, gems, cash and a time. It is written to and read from
 * JSON under the keys "type", "likes", "gems", "cash" and "time". The empty constructor lets the
 * deserializer create an instance and then fill it.
 */
using System;
using Backend.Serialization;

namespace Fashionista.Cache
{
	public class CovergirlRewardEntryInfo : IJsonSerializable
	{
		/// <summary>
		/// Kept as an int so it can be serialized directly. Type casts it to CovergirlType with no
		/// range check.
		/// </summary>
		private int type;
		public int Likes;
		public int Gems;
		public int Cash;
		public DateTime Time;

		public CovergirlRewardEntryInfo()
		{
		}

		public CovergirlRewardEntryInfo(int type, int likes, int gems, int cash, DateTime time)
		{
			this.type = type;
			Likes = likes;
			Gems = gems;
			Cash = cash;
			Time = time;
		}

		public CovergirlType Type
		{
			get
			{
				return (CovergirlType)type;
			}
		}

		public void Serialize(IJsonSerializer serializer)
		{
			serializer.WriteValue("type", type);
			serializer.WriteValue("likes", Likes);
			serializer.WriteValue("gems", Gems);
			serializer.WriteValue("cash", Cash);
			serializer.WriteValue("time", Time);
		}

		public void Deserialize(SerializedObject jsonObject)
		{
			jsonObject.TrySetValue("type", ref type);
			jsonObject.TrySetValue("likes", ref Likes);
			jsonObject.TrySetValue("gems", ref Gems);
			jsonObject.TrySetValue("cash", ref Cash);
			jsonObject.TrySetValue("time", ref Time);
		}
	}
}
