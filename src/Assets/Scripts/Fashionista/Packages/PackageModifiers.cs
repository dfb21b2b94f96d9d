using System;
namespace Fashionista.Packages
{
	/// <summary>
	/// The available package modifiers.
	/// </summary>
	[Flags]
	public enum PackageModifiers
	{
        None = 0,
        /// <summary>
        /// The package is on sale.
        /// </summary>
        OnSale = 1,
		/// <summary>
		/// Each flag is its own bit, so modifiers combine: OnSale | Popular is 3.
		/// </summary>
		Popular = 2,
		LimitedOffer = 4,
        FirstTimeOffer = 8
	}
}
