using System.Collections.Generic;
using Fashionista.Game;
using Foundation.States;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Fashionista.Tests
{
	public class StateFrameworkTests : GameTest
	{
		static readonly List<string> log = new List<string>();

		class NormalState : StateBase
		{
			public override void OnEnter(StateParams stateParams) { log.Add("enter " + StateName); }
			public override void OnExit() { log.Add("exit " + StateName); }
			public void Go(string next) { CreateAndChangeState(next); }
		}

		class FadingState : TransitionState
		{
			public override void OnEnter(StateParams stateParams) { log.Add("enter " + StateName); }
			public override void OnExit() { log.Add("exit " + StateName); }
			public override void OnExitTransitionStart() { log.Add("exit-start " + StateName); }
			public override void OnExitTransitionDone() { log.Add("exit-done " + StateName); }
			public override void OnEnterTransitionStart(bool semiTransition) { log.Add("enter-start " + StateName); }
			public override void OnEnterTransitionDone() { log.Add("enter-done " + StateName); }
			public void Go(string next) { CreateAndChangeState(next); }
		}

		StateManager CreateManager(params StateBase[] templates)
		{
			log.Clear();
			new GameObject("ActiveGameObjectManager").AddComponent<ActiveGameObjectManager>();
			StateManager manager = new GameObject("StateManager").AddComponent<StateManager>();
			manager.StateTemplates = templates;
			return manager;
		}

		static T Template<T>(string name) where T : StateBase
		{
			GameObject holder = new GameObject("Templates");
			holder.SetActive(false);
			T state = new GameObject(name).AddComponent<T>();
			state.transform.SetParent(holder.transform);
			state.StateName = name;
			return state;
		}

		[Fact]
		public void StateChangeHappensOnTheNextFrameAfterTheOldStateExits()
		{
			StateManager manager = CreateManager(Template<NormalState>("First"), Template<NormalState>("Second"));
			manager.ForceCreateAndChangeState("First");
			Assert.Equal(string.Empty, manager.CurrentStateName);
			Engine.RunFrame();
			Assert.Equal("First", manager.CurrentStateName);

			((NormalState)manager.CurrentState).Go("Second");
			Assert.Equal("First", manager.CurrentStateName);
			Engine.RunFrame();

			Assert.Equal("Second", manager.CurrentStateName);
			Assert.Equal(new[] { "enter First", "exit First", "enter Second" }, log);
			Assert.False(manager.StateExists("Third"));
		}

		[Fact]
		public void TransitionGoesThroughExitChangeAndEnter()
		{
			StateManager manager = CreateManager(Template<FadingState>("Street"), Template<FadingState>("Store"));
			manager.ForceCreateAndChangeState("Street");
			Engine.RunFrames(3);
			log.Clear();

			((FadingState)manager.CurrentState).Go("Store");
			Engine.RunFrames(5);

			Assert.Equal("Store", manager.CurrentStateName);
			Assert.Equal(new[] { "exit-start Street", "exit-done Street", "exit Street", "enter Store", "enter-start Store", "enter-done Store" }, log);
		}
	}
}
