/*
 * Base for HUD sub-states: subclasses may report params to be resumed with, and a bottombar back
 * button closes the state through the parent IngameState.
 */
using Foundation.States;
using Fashionista.GUI.Widgets;

namespace Fashionista.States
{
	public class HUDStateBase : StateBase
	{
		public virtual StateParams GetCurrentState()
		{
			return null;
		}

		protected void CloseCurrentState()
		{
			ParentStateAs<IngameState>().CloseHUDState();
		}

		protected void AddCloseStateToBottombar(BottombarScrollView bottombar)
		{
			bottombar.Initialize(false);
			bottombar.AddBackButtonSoundCallback();
			bottombar.BackButton.onClick.AddListener(CloseCurrentState);
		}
	}
}
