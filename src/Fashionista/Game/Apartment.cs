/*
 * Read-only view of an apartment database record that passes through its Id, Image and Cost. The
 * record is set once in the constructor and never reassigned.
 */
using Backend.IO;
using UnityEngine;
using ApartmentData = Fashionista.Database.ApartmentsDatabase.Apartment;

namespace Fashionista.Game
{
	public class ApartmentTemplate
	{
		private readonly ApartmentData data;

		public ApartmentTemplate(ApartmentData data)
		{
			this.data = data;
		}

		public int Id
		{
			get
			{
				return data.Id;
			}
		}

		public string Image
		{
			get
			{
				return data.Image;
			}
		}

		public int Cost
		{
			get
			{
				return data.Cost;
			}
		}
	}
}
