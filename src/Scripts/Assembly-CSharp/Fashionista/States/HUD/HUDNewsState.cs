/*
 * Shows the news screen and hands its behaviour to an INewsContext. The context starts as the
 * widget's News context, and SetupContext swaps contexts by exiting the old one before entering
 * the new. Contexts leave the screen through GoToState or GoToHudState. OnExit exits the active
 * context before the widgets are destroyed.
 */
namespace Fashionista.States
{
	using Fashionista.GUI.News;
	using Fashionista.GUI.Widgets;
	using Foundation.GUI;
	using Foundation.States;
	using I2.Loc;

	public class HUDNewsState : HUDStateBase
	{
		private BottombarScrollView hudScrollWidget;

		private GUINewsWidget newsWidget;

		private INewsContext currentContext;

		public HUDNewsState()
		{
		}

		public override void OnEnter(StateParams stateParams)
		{
			newsWidget = WidgetManager.CreateWidget("News", 2, false) as GUINewsWidget;
			SetupBottomScrollView();
			// Runs after the bar exists, so the context's OnEnter sees a complete screen.
			SetupContext(newsWidget.News);
		}

		private void SetupContext(INewsContext newContext)
		{
			// Null only on the first call; after that the previous context always gets OnExit
			// before it is replaced.
			if (currentContext != null)
			{
				currentContext.OnExit();
			}
			currentContext = newContext;
			newContext.OnEnter(this, newsWidget);
		}

		public override void OnExit()
		{
			BottombarScrollView.ReturnBottombar(gameObject);
			if (currentContext != null)
			{
				currentContext.OnExit();
			}
			WidgetManager.DestroyAllWidgets(string.Empty);
		}

		private void SetupBottomScrollView()
		{
			hudScrollWidget = BottombarScrollView.GetBottombar(gameObject, 4);
			AddCloseStateToBottombar(hudScrollWidget);
			// A single title button at index 0 with no action, used only as a label.
			hudScrollWidget.AddGenericButton(GUIManager.Instance.SpawnBottomScrollViewButton(), ScriptLocalization.GUI___Menu.gui_m_news, null, 0);
		}

		public void GoToHudState(HUDMenuStates state, StateParams stateParam)
		{
			GoToState((string)null, stateParam, state);
		}

		public void GoToState(string stateName, StateParams stateParam)
		{
			GoToState(stateName, stateParam, HUDMenuStates.News);
		}

		/// <summary>
		/// A non-null name clears every HUD state and force-creates that sub-state. A null name
		/// opens the given HUD menu state instead. Through the public string overload, a null name
		/// opens News.
		/// </summary>
		private void GoToState(string stateName, StateParams stateParams, HUDMenuStates hudState)
		{
			IngameState ingameState = ParentStateAs<IngameState>();
			if (stateName != null)
			{
				ingameState.ClearHudStates();
				StateManager subStateManager = ingameState.SubStateManager;
				subStateManager.ForceCreateAndChangeState(stateName, stateParams);
			}
			else
			{
				ingameState.StartHUDState(hudState, stateParams, true);
			}
		}
	}
}
