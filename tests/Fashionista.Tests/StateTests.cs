using System.Collections.Generic;
using Backend.Credentials;
using Backend.IO;
using Backend.Requests;
using Fashionista.Assets;
using Fashionista.Database;
using Fashionista.Game;
using Fashionista.GUI;
using Fashionista.GUI.Popups;
using Fashionista.GUI.Widgets;
using Fashionista.Helpers;
using Fashionista.IAP;
using Fashionista.Leveling;
using Fashionista.Onboarding;
using Fashionista.Onboarding.Internal;
using Fashionista.Packages;
using Fashionista.States;
using Fashionista.Syncing;
using Fashionista.Users;
using Foundation.Events;
using Foundation.GUI;
using Foundation.States;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Fashionista.Tests
{
	public class StateTests : GameTest
	{

		#region Scene

		/// <summary>
		/// What the first scene holds outside "Managers" and these tests need: events, the active-object manager, the GUI manager, the canvases
		/// (layers 0..7, and 8 for the onboarding nodes) and the popups with a loading popup template. Templates live under an inactive holder, so they never Awake.
		/// </summary>
		private void BuildBaseScene()
		{

			Manager<EventManager>();
			Manager<ActiveGameObjectManager>();

			StartCanvases();

			Manager<GUIManager>();
			PopupManager popups = Manager<PopupManager>();
			popups.PopupTemplates.Add(Template<LoadingPopup>("LoadingPopup", p => p.type = PopupType.Loading));
			popups.PopupTemplates.Add(Template<BasicPopup>("AlertPopup", p => p.type = PopupType.Alert));
		}

		private static T Child<T>(Component parent, string name) where T : Component
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			return go.AddComponent<T>();
		}

		private T StateTemplate<T>(string stateName) where T : StateBase
		{
			return Template<T>(stateName, s => s.StateName = stateName);
		}

		private StateManager SubStateManager(StateBase owner, params StateBase[] stateTemplates)
		{
			StateManager manager = Manager<StateManager>();
			manager.OwnerState = owner;
			manager.StateTemplates = stateTemplates;
			return manager;
		}

		#endregion

		[Fact]
		public void LoginWithoutCredentialCreatesThePlayerAndRegistersTheDeviceUnderTheFakeBackendsId()
		{
			BuildBaseScene();
			StartManagers(typeof(CredentialManager));

			Player loaded;
			UserManager.Instance.LoadOrCreatePlayer(out loaded);
			Assert.Equal(0, loaded.ID);

			BootState boot = StateTemplate<BootState>("BootState");
			StateManager bootStates = SubStateManager(boot, StateTemplate<LoginState>("LoginState"), StateTemplate<RegisterDeviceState>("RegisterDeviceState"));
			bootStates.ForceCreateAndChangeState("LoginState", new LoginState.Params(false, null));

			Assert.True(Engine.RunUntil(() => bootStates.CurrentStateName == "RegisterDeviceState" && UserManager.LocalPlayer.ID != 0, 600));

			Assert.Equal(AuthType.Device, CredentialManager.GetStrongestCredentialType());
			Assert.NotSame(loaded, UserManager.LocalPlayer);
			Assert.Equal(1, UserManager.LocalPlayer.ID);
			StateTransition next = boot.UpdateState();
			Assert.NotNull(next);
			Assert.Equal("IngameState", next.StateName);
		}

		[Fact]
		public void IngameEntersFirstStartForANewPlayerAndTheWorldForOneWhoHasStarted()
		{
			Assert.Equal("FirstStartState", EnterIngame(false));
			Assert.Equal("WorldState", EnterIngame(true));
		}

		/// <summary>
		/// Enters IngameState on a fresh scene for a player who has or has not started the game; answers the sub state it went to.
		/// </summary>
		private string EnterIngame(bool hasStartedGame)
		{
			Engine.Reset();
			BuildBaseScene();
			StartManagers(typeof(OnboardingManager), typeof(PresentationManager), typeof(PackageManager));

			Player player;
			UserManager.Instance.LoadOrCreatePlayer(out player);
			if (hasStartedGame)
			{
				player.SetGameStarted();
			}

			// The state's sub-managers are children of its prefab, as the scene had them; the sub states stand for themselves.
			IngameState ingame = StateTemplate<IngameState>("IngameState");
			ingame.SubStateManager = Child<StateManager>(ingame, "SubStateManager");
			ingame.SubStateManager.OwnerState = ingame;
			ingame.SubStateManager.StateTemplates = new StateBase[] { StateTemplate<StateBase>("FirstStartState"), StateTemplate<StateBase>("WorldState") };
			ingame.HUDSubStateManager = Child<StateManager>(ingame, "HUDSubStateManager");
			ingame.HUDSubStateManager.OwnerState = ingame;
			ingame.WidgetManager = Child<GUIWidgetManager>(ingame, "WidgetManager");
			ingame.WidgetManager.WidgetTemplates = new List<GUIWidgetBase>
			{
				Template<GUIWidgetBase>("Background", w => w.WidgetName = "Background"),
				Template<GUIOnboardingWidget>("Onboarding", w => w.WidgetName = "Onboarding"),
				Template<GUIHUDWidget>("HUD", w => w.WidgetName = "HUD"),
			};

			StateManager root = SubStateManager(null, ingame);
			root.ForceCreateAndChangeState("IngameState");
			Engine.RunUntil(() => root.CurrentState != null && ((IngameState)root.CurrentState).SubStateManager.CurrentState != null, 60);

			return ((IngameState)root.CurrentState).SubStateManager.CurrentStateName;
		}

		[Fact]
		public void OnboardingNodeIsCompletedWhenItsDoneConditionIsMet()
		{
			BuildBaseScene();
			Manager<SaveManager>();
			OnboardingManager onboarding = Manager<OnboardingManager>();
			OnboardingNode node = Template<OnboardingNode>("node6", n =>
			{
				n.Id = "node6";
				n.ShowConditions.Add(new NodeCondition(NodeConditionType.OnStateEnter) { StringValue = "WorldState" });
				n.DoneConditions.Add(new NodeCondition(NodeConditionType.OnEvent) { StringValue = "IntroductionDone" });
			});
			onboarding.Nodes.Add(node);
			GUIOnboardingWidget widget = Manager<GUIOnboardingWidget>();
			Engine.RunFrame();

			onboarding.Initialize(widget);
			EventManager.Instance.Trigger(new Events.OnboardingEvent(NodeConditionType.OnEvent, "IntroductionDone"));
			Assert.False(onboarding.IsNodeCompleted("node6"));

			EventManager.Instance.Trigger(new Events.OnboardingEvent(NodeConditionType.OnStateEnter, "WorldState"));
			Assert.True(onboarding.IsNodeShowing("node6"));
			Assert.False(onboarding.IsNodeCompleted("node6"));

			EventManager.Instance.Trigger(new Events.OnboardingEvent(NodeConditionType.OnEvent, "SomethingElse"));
			Assert.False(onboarding.IsNodeCompleted("node6"));

			EventManager.Instance.Trigger(new Events.OnboardingEvent(NodeConditionType.OnEvent, "IntroductionDone"));
			Assert.True(onboarding.IsNodeCompleted("node6"));
			Assert.False(onboarding.IsNodeShowing("node6"));
		}

		[Fact]
		public void OnboardingKeepsCompletedNodesAcrossSessions()
		{
			BuildBaseScene();
			Manager<SaveManager>();
			OnboardingManager onboarding = Manager<OnboardingManager>();
			onboarding.Nodes.Add(Template<OnboardingNode>("node3", n =>
			{
				n.Id = "node3";
				n.DoneBeforeShown = true;
				n.DoneConditions.Add(new NodeCondition(NodeConditionType.OnPlaceVisited) { StringValue = "studio" });
			}));
			Engine.RunFrame();
			onboarding.Initialize(Manager<GUIOnboardingWidget>());
			EventManager.Instance.Trigger(new Events.OnboardingEvent(NodeConditionType.OnPlaceVisited, "studio"));
			Assert.True(onboarding.IsNodeCompleted("node3"));

			// A new session on the same data folder.
			Engine.Reset();
			BuildBaseScene();
			Manager<SaveManager>();
			OnboardingManager next = Manager<OnboardingManager>();
			Engine.RunFrame();
			Assert.True(next.IsNodeCompleted("node3"));
		}

		[Fact]
		public void AndroidPurchaseOfAGemPackFailsUnpaidAndAddsNoGems()
		{
			BuildBaseScene();
			StartManagers(typeof(PresentationManager), typeof(PackageManager));

			Player player;
			UserManager.Instance.LoadOrCreatePlayer(out player);
			int gemsBefore = player.Gems;

			IAPStore.Initialize();
			Engine.RunUntil(IAPStore.IsInitialized, 10);
			PackageTemplate gemPack = PackageManager.Instance.PackagesByType(PackageType.GemPack)[0];

			PurchaseError? answer = null;
			IAPStore.StartAndroidPurchase(gemPack, (error, template) => answer = error);
			Engine.RunUntil(() => answer.HasValue, 10);

			Assert.True(answer.HasValue);
			Assert.NotEqual(PurchaseError.Ok, answer.Value);
			Engine.RunFrames(5);
			Assert.Equal(gemsBefore, UserManager.LocalPlayer.Gems);
		}
	}
}
