/*
 * Hosts any widget that implements IPlaceholderWidget, named and layered by Params. It passes the
 * widget a WidgetPayload that carries a freshly fetched bottom bar. The widget calls back into the
 * state to close it or to navigate. The state also runs the flow for buying a new showcase event
 * with gems: a prompt, a backend request under a loading popup, then a gem charge and event swap
 * when the reply succeeds. pendingShowcaseToRemove holds the event to replace while the request is
 * in flight.
 */
namespace Fashionista.States
{
	using Backend.Requests;
	using Fashionista.Game;
	using Fashionista.Game.Showcase;
	using Fashionista.GUI;
	using Fashionista.GUI.Popups;
	using Fashionista.GUI.Widgets;
	using Fashionista.Helpers;
	using Fashionista.Metrics;
	using Fashionista.Users;
	using Foundation.States;
	using I2.Loc;
	using UnityEngine;
	using UnityEngine.Events;

	public class HUDPlaceholderState : HUDStateBase
	{
		private BasicPopup loadingPopup;

		private ShowcaseEvent pendingShowcaseToRemove;

		private string pendingFromState;

		private BottombarScrollView bottombar;

		private StateParams lastParams;

		public HUDPlaceholderState()
		{
		}

		public override void OnEnter(StateParams stateParams)
		{
			Params @params = stateParams as Params;
			// Without Params nothing is created and lastParams is left unchanged.
			if (@params == null)
			{
				return;
			}
			// Saved before the widget check, so GetCurrentState returns these params even if the
			// widget turns out not to be a placeholder.
			lastParams = stateParams;
			IPlaceholderWidget placeholderWidget = WidgetManager.CreateWidget(@params.WidgetName, @params.Layer, false) as IPlaceholderWidget;
			if (placeholderWidget == null)
			{
				return;
			}
			bottombar = BottombarScrollView.GetBottombar(gameObject, 5);
			bottombar.Initialize(false);
			// The payload is created on demand, and the caller's Params object is changed to hold
			// it, so a saved lastParams carries the same payload.
			if (@params.Payload == null)
			{
				@params.Payload = new WidgetPayload();
			}
			WidgetPayload payload = @params.Payload;
			// The bar is set on every entry, so a reused payload never keeps a bar that was
			// already returned.
			payload.Bottombar = bottombar;
			placeholderWidget.Initialize(this, payload);
		}

		public override StateParams GetCurrentState()
		{
			return lastParams;
		}

		public override void OnExit()
		{
			BottombarScrollView.ReturnBottombar(gameObject);
			WidgetManager.DestroyAllWidgets(string.Empty);
		}

		public void ClosePlaceholder()
		{
			CloseCurrentState();
		}

		public void GoToHudState(HUDMenuStates state, StateParams stateParam)
		{
			GoToState((string)null, stateParam, state);
		}

		public void GoToState(string stateName, StateParams stateParam)
		{
			GoToState(stateName, stateParam, HUDMenuStates.News);
		}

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

		public void PromtForNewEventPopup(ShowcaseEvent showcase, GUIInactiveEventWidget inactiveEvent, BottombarScrollView bottomBar)
		{
			ShowcaseManager.Instance.SetPreparingEvent(showcase, false);
			// The message is the localized text, followed by the gem cost in size-90 rich text and
			// a gem quad.
			PromptPopup promptPopup = PromptPopup.Create(ScriptLocalization.GUIGenericText.gui_t_newevent + "\n<size=90>" + DynamicGameSettings.EventSettings.NewEventGemCost + "<quad class=\"gems\"></size>", null, true);
			promptPopup.MainText.lineSpacing = 2f;
			promptPopup.Button1Text.text = ScriptLocalization.GUIGenericText.gui_t_buy;
			// Existing listeners are cleared, so the buy button runs only this purchase handler.
			promptPopup.Button1.onClick.RemoveAllListeners();
			promptPopup.Button1.onClick.AddListener(delegate
			{
				BuyNewEvent(showcase, inactiveEvent, bottomBar, promptPopup);
			});
		}

		private void BuyNewEvent(ShowcaseEvent showcase, GUIInactiveEventWidget inactiveEvent, BottombarScrollView bottomBar, PromptPopup buyPopup)
		{
			// The prompt closes before the gem check, whichever way the check goes.
			PopupManager.Instance.RemovePopup(buyPopup, false);
			if (UserManager.LocalPlayer.HasGems(DynamicGameSettings.EventSettings.NewEventGemCost))
			{
				// Gems are only checked here; they are deducted in OnNewShowcaseEvent once the
				// backend confirms.
				RequestBuilder.ShowcaseNewEvent(OnNewShowcaseEvent);
				// A loading popup is created only when the field is null.
				if (loadingPopup == null)
				{
					loadingPopup = LoadingPopup.Create(false);
				}
				pendingShowcaseToRemove = showcase;
			}
			else
			{
				OutOfResourcesPopup.Create(OutOfResourceType.Gems, Spending.OutOfGems_NewEvent);
			}
			// In both branches the bar goes back and the inactive-event widget is destroyed, so
			// the screen is empty while the request runs or the out-of-gems popup shows.
			BottombarScrollView.ReturnBottombar(gameObject);
			WidgetManager.DestroyWidget(inactiveEvent.WidgetName, true);
		}

		private void OnNewShowcaseEvent(RequestResult result)
		{
			PopupManager.Instance.RemovePopup(loadingPopup, false);
			// The pending event is taken and cleared before any result check, so each reply uses
			// it at most once.
			ShowcaseEvent showcaseEvent = pendingShowcaseToRemove;
			pendingShowcaseToRemove = null;
			if (result.Error != RequestError.None)
			{
				RequestErrorPopups.CreateRequestErrorPopup(result.Error, null);
				Debug.LogErrorFormat("[WorldState:OnNewShowcaseEvent] Request error {0}", new object[]
				{
					result.Error
				});
			}
			else
			{
				ShowcaseNewEventResultData showcaseNewEventResultData;
				BackendError backendError = RequestParser.ShowcaseNewEvent(result.Json, out showcaseNewEventResultData);
				if (backendError != BackendError.None)
				{
					RequestErrorPopups.CreateBackendErrorPopup(backendError, null);
					Debug.LogErrorFormat("[WorldState:OnNewShowcaseEvent] Backend error {0}", new object[]
					{
						backendError
					});
				}
				else if (showcaseEvent == null)
				{
					Debug.LogErrorFormat("[WorldState:OnNewShowcaseEvent] PendingShowcase removed while waiting for response", new object[0]);
				}
				else
				{
					// Order matters: charge the gems, abort the old event by its id, start a new
					// event, then look for another inactive showcase to show.
					UserManager.LocalPlayer.RemoveGems(DynamicGameSettings.EventSettings.NewEventGemCost);
					ShowcaseManager.Instance.AbortShowcaseEvent(showcaseEvent.EventId);
					ShowcaseManager.Instance.StartEventWithoutSpawntime();
					ShowcaseEvent inactiveShowcase = ShowcaseHelper.GetInactiveShowcase();
					if (inactiveShowcase != null)
					{
						WidgetPayload payload = GUIInactiveEventWidget.CreatePayload(inactiveShowcase);
						// The placeholder re-enters itself with the "ActiveEvent" widget on layer
						// 2. A new bar is fetched, since the old one was returned in BuyNewEvent.
						Params stateParams = new Params("ActiveEvent", payload, false, 2);
						OnEnter(stateParams);
					}
				}
			}
		}

		/// <summary>
		/// Shared between the state and the hosted widget; subclasses can add widget-specific data
		/// beside the bar.
		/// </summary>
		public class WidgetPayload
		{
			public BottombarScrollView Bottombar;
		}

		public class Params : StateParams
		{
			public string WidgetName;

			public WidgetPayload Payload;

			public bool UseHudBottombar;

			public int Layer;

			/// <summary>
			/// Layer defaults to 2, the layer the purchase flow uses too.
			/// </summary>
			public Params(string widgetName, WidgetPayload payload, bool useHudBottombar, int layer = 2)
			{
				WidgetName = widgetName;
				Payload = payload;
				UseHudBottombar = useHudBottombar;
				Layer = layer;
			}
		}

		/// <summary>
		/// Widgets hosted here must implement this, or OnEnter stops after creating them.
		/// </summary>
		public interface IPlaceholderWidget
		{
			void Initialize(HUDPlaceholderState state, WidgetPayload payload);
		}
	}
}
