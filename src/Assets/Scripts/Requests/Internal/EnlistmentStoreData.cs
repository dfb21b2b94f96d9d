/*
 * Plain data holders for a player's enlistment (user, look slot, city, start time, linked showcase
 * IDs) and for an NPC enlistment; they have no behaviour beyond their constructors.
 */
using System;
using System.Collections.Generic;

namespace Backend.Requests.Internal
{
	public class EnlistmentStoreData
	{
		public EnlistmentStoreData(int enlistmentId, int userId, ushort lookSlotId, ushort cityId, DateTime startTime)
		{
			EnlistmentID = enlistmentId;
			UserId = userId;
			LookSlotId = lookSlotId;
			CityID = cityId;
			StartTime = startTime;
		}

		public int EnlistmentID;
		public DateTime StartTime;
		public int UserId;
		public ushort LookSlotId;
		public ushort CityID;
        /// <summary>
        /// Starts as an empty list rather than null, because the constructor does not set it.
        /// </summary>
        public List<int> ShowcaseIds = new List<int>();
	}

	public class NpcEnlistmentStoreData
	{
		public NpcEnlistmentStoreData(int enlistmentID, int npcID, ushort lookSlotID)
		{
			EnlistmentID = enlistmentID;
			NpcID = npcID;
			LookSlotID = lookSlotID;
		}

		public int EnlistmentID;
		public int NpcID;
		public ushort LookSlotID;
    }
}
