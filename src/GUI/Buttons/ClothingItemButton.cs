/*
 * Button that carries the ItemTemplate of the clothing item it represents.
 */
using Fashionista.Assets;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fashionista.GUI.Buttons
{
	public class ClothingItemButton : Button
	{
		private ItemTemplate itemTemplate;
		public ItemTemplate ButtonItemInfo
		{
			get { return itemTemplate; }
			set { itemTemplate = value; }
		}
	}
}
