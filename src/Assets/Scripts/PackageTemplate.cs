/*
 * Wraps one PackagesDatabase.Package record in read-only properties. The integer type becomes a
 * PackageType, the flags field becomes four booleans and the inactive field becomes a bool.
 */
using Fashionista.Database;
using System;

namespace Fashionista.Packages
{
    public class PackageTemplate
    {
        private PackagesDatabase.Package data;

        public PackageTemplate(PackagesDatabase.Package data)
        {
            this.data = data;
        }

        public int PackageId
        {
            get { return data.Id; }
        }

        public string Name
        {
            get { return data.Name; }
        }

        public string AndroidProductId
        {
            get { return data.AndroidProductId; }
        }

        public string IOSProductId
        {
            get { return data.IOSProductId; }
        }

        public PackageType Type
        {
            // The stored integer is cast without a range check, so a value with no matching
            // PackageType member still comes back as that number typed as PackageType.
            get { return (PackageType)data.Type; }
        }

        public int CostInCents
        {
            get { return data.CostCents; }
        }

        public int CostGems
        {
            get { return data.CostGems; }
        }

        public int CostCash
        {
            get { return data.CostCash; }
        }

        public int CostStars
        {
            get { return data.CostStars; }
        }

        public int Quantity
        {
            get { return data.Quantity; }
        }

        public bool IsOnSale
        {
            get { return HasFlag(PackageModifiers.OnSale); }
        }

        public bool IsPopular
        {
            get { return HasFlag(PackageModifiers.Popular); }
        }

        public bool IsLimitedOffer
        {
            get { return HasFlag(PackageModifiers.LimitedOffer); }
        }

        public bool IsFirstTimeOffer
        {
            get { return HasFlag(PackageModifiers.FirstTimeOffer); }
        }

        public bool IsInactive
        {
            // Only a stored value of 1 counts as inactive.
            get { return data.Inactive == 1; }
        }

        private bool HasFlag(PackageModifiers flag)
        {
            // Every bit of the modifier must be set in Flags. With Flags 6 and a modifier worth 2,
            // 6 & 2 is 2, so the modifier is set; a modifier worth 1 gives 0 and is not set.
            return (data.Flags & (int)flag) == (int)flag;
        }
    }
}
