/*
 * Holds one package definition as private serialized fields behind read-only properties. The
 * fields are filled either by Unity serialization or from backend JSON through Deserialize. Only
 * reading is supported, since Serialize throws NotSupportedException. PackagePresets stores an
 * array of these as a ScriptableObject asset.
 */
using Backend;
using System;
using UnityEngine;
using Backend.Serialization;

namespace Fashionista.Packages
{
    [Serializable]
    public class PackageItem : IJsonSerializable
    {
        /// <summary>
        /// SerializeField exposes the private fields to Unity's serializer, which is how values set
        /// in a presets asset reach these otherwise read-only properties.
        /// </summary>
        [SerializeField]
        private int packageId;
        public int PackageId
        {
            get { return packageId; }
        }

        [SerializeField]
        private string name;
        public string Name
        {
            get { return name; }
        }

        [SerializeField]
        private PackageType type;
        public PackageType Type
        {
            get { return type; }
        }

        [SerializeField]
        private int costInCents;
        public int CostInCents
        {
            get { return costInCents; }
        }

        [SerializeField]
        private int costGems;
        public int CostGems
        {
            get { return costGems; }
        }

        [SerializeField]
        private int costCash;
        public int CostCash
        {
            get { return costCash; }
        }

        [SerializeField]
        private int costStars;
        public int CostStars
        {
            get { return costStars; }
        }

        [SerializeField]
        private int quantity;
        public int Quantity
        {
            get { return quantity; }
        }

        [SerializeField]
        private bool isInactive;
        public bool IsInactive
        {
            get { return isInactive; }
        }

        public void Serialize(IJsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public void Deserialize(SerializedObject jsonObject)
        {
            jsonObject.TrySetValue("iPackageId",   ref packageId);
            jsonObject.TrySetValue("vName",        ref name);
            // The type arrives as an integer. It is read into a local that starts at 0 and is then
            // cast to PackageType, so if TrySetValue leaves it untouched the result is the
            // PackageType with value 0.
            int iType = 0;
            jsonObject.TrySetValue("iType", ref iType);
            type = (PackageType)iType;
            jsonObject.TrySetValue("iCostInCents", ref costInCents);
            jsonObject.TrySetValue("iCostGems",    ref costGems);
            jsonObject.TrySetValue("iCostCash",    ref costCash);
            jsonObject.TrySetValue("iCostStars",   ref costStars);
            jsonObject.TrySetValue("iQuantity",    ref quantity);

            int iFlag = 0;
            jsonObject.TrySetValue("isInactive", ref iFlag);
            // Only an integer 1 sets the flag; 0, any other number or an unset value gives false.
            isInactive = iFlag == 1;
        }
    }
}
