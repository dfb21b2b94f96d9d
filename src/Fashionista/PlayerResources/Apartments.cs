/*
 * Tracks which apartment background ids a player owns and which one was last in use, all stored in
 * the nested ApartmentsData, which is also what gets serialized. A new player starts out owning id
 * 1 with it selected. Ids are added without duplicates, and the previous id can only be set to an
 * id that is owned.
 */
using System.Collections.Generic;

using Backend.Serialization;

namespace Fashionista.PlayerResources
{
    public class Apartments : IJsonSerializable
    {
        private ApartmentsData apartmentsData;

        public Apartments()
        {
            // The default starting state is owning id 1, with id 1 also recorded as the previous
            // apartment.
            apartmentsData = new ApartmentsData(1);
        }

        public Apartments(int[] apartmentBackgroundIds, int currentBackgroundId)
        {
            apartmentsData = new ApartmentsData(apartmentBackgroundIds, currentBackgroundId);
        }

        public Apartments(ApartmentsData apartmentsData)
        {
            this.apartmentsData = apartmentsData;
        }

        public bool HasApartment(int id)
        {
            return apartmentsData.Ids.Contains(id);
        }

        public void AddApartment(int id)
        {
            if (!apartmentsData.Ids.Contains(id))
            {
                apartmentsData.Ids.Add(id);
            }
        }

        /// <summary>
        /// Removing the id that is also previousId leaves previousId pointing at an id that is no
        /// longer owned.
        /// </summary>
        public bool RemoveApartment(int id)
        {
            return apartmentsData.Ids.Remove(id);
        }

        public int PreviousApartmentId
        {
            get { return apartmentsData.previousId; }
        }

        public void SetPreviousApartment(int id)
        {
            // An unowned id is ignored without any message, leaving the previous selection in
            // place.
            if (HasApartment(id))
                apartmentsData.previousId = id;
        }

        public void ClearApartments()
        {
            // Clears the owned ids but keeps previousId.
            apartmentsData.Ids.Clear();
        }

        public int[] GetApartmentIds()
        {
            // Returns a copy, so changes made by the caller do not reach the stored list.
            return apartmentsData.Ids.ToArray();
        }

        public void Serialize(IJsonSerializer serializer)
        {
            apartmentsData.Serialize(serializer);
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetObject(string.Empty, ref apartmentsData, false);
        }

        public static Apartments CreateDefault()
        {
            return new Apartments();
        }

        public class ApartmentsData : IJsonSerializable
        {
            public List<int> Ids;
            public int previousId;

            /// <summary>
            /// Leaves Ids null until Deserialize or another constructor sets it.
            /// </summary>
            public ApartmentsData() { }

            public ApartmentsData(int startingId)
            {
                Ids = new List<int> { startingId };
                previousId = startingId;
            }

            public ApartmentsData(int[] apartmentBackgroundIds, int currentBackgroundId)
            {
                // Copies the given array into a new list, so later changes to the array do not
                // affect the owned ids.
                Ids = new List<int>(apartmentBackgroundIds);
                previousId = currentBackgroundId;
            }

            public void Deserialize(SerializedObject jsonObject)
            {
                jsonObject.TrySetArray(JsonFields.APARTMENT_BACKGROUNDS, ref Ids, false);
                jsonObject.TrySetValue(JsonFields.APARTMENT_BACKGROUND_ID, ref previousId);
            }

            public void Serialize(IJsonSerializer serializer)
            {
                // Ids are written under APARTMENT_BACKGROUNDS and previousId under
                // APARTMENT_BACKGROUND_ID, the same fields that Deserialize reads.
                serializer.WriteValue(JsonFields.APARTMENT_BACKGROUNDS, (IEnumerable<int>)Ids);
                serializer.WriteValue(JsonFields.APARTMENT_BACKGROUND_ID, previousId);
            }
        }
    }
}
