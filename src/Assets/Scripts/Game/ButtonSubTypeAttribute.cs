using UnityEngine;


namespace Fashionista.Game
{
   /// <summary>Adds a sub-type enum under the selected button type.</summary>
	public class ButtonSubTypeAttribute : PropertyAttribute
    {
		/// <summary>
		/// Member name exactly as passed to the constructor; not checked.
		/// </summary>
		public readonly string VariableName;
		public ButtonSubTypeAttribute(string variableName)
		{
			VariableName = variableName;
		}
    }
}
