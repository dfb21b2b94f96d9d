using Fashionista.Game;

namespace Fashionista.GUI
{
	/// <summary>
	/// Sub types of the ButtonClicked events sent by the buy resources buttons.
	/// </summary>
	public static class ButtonTypeParams
	{
		public enum ButtonParamsBuyResource
		{
			Cash = (int)ButtonSubTypeBuyResource.Cash,
			Gold = (int)ButtonSubTypeBuyResource.Gems
		}

		public enum ButtonParamsCustomization
		{
			// A sub type of its own, after the ButtonSubTypeCustomization values
			Buy = (int)ButtonSubTypeCustomization.ColorPickerout + 1
		}
	}
}
