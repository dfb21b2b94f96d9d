using System.Collections.Generic;
using System.Reflection;
using Backend.Users;
using Fashionista.Game;
using Fashionista.GUI;
using Fashionista.GUI.Buttons;
using Fashionista.GUI.Popups;
using Fashionista.Transition;
using Fashionista.Users;
using Foundation.Events;
using Foundation.GUI;
using Foundation.Spawn;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Fashionista.Tests
{
	/// <summary>
	/// The GUI foundation: the canvas layers, the popup queue, the widget manager and the GUI pool, made as the first scene
	/// made them (templates are kept under an inactive holder, so that they never wake, as prefabs don't).
	/// </summary>
	public class GuiTests : GameTest
	{
		readonly CanvasManager canvases;
		readonly GUIManager gui;

		public GuiTests()
		{
			new GameObject("EventManager").AddComponent<EventManager>();
			new GameObject("ActiveGameObjectManager").AddComponent<ActiveGameObjectManager>();

			canvases = StartCanvases(8);

			gui = new GameObject("GUIManager").AddComponent<GUIManager>();
		}

		BasicPopup PopupTemplate(PopupType type)
		{
			BasicPopup popup = Template<BasicPopup>(type.ToString());
			popup.type = type;
			return popup;
		}

		GUIWidgetBase WidgetTemplate(string name, bool animated)
		{
			GUIWidgetBase widget = Template<GUIWidgetBase>(name);
			widget.WidgetName = name;
			widget.TakeFocus = true;
			if (animated)
			{
				widget.gameObject.AddComponent<Animator>();
				widget.EnterAnimation = name + "Enter";
				widget.ExitAnimation = name + "Exit";
			}
			return widget;
		}

		[Fact]
		public void PopupsShowOneAtATimeInTheOrderOfTheirTypes()
		{
			PopupManager popups = new GameObject("PopupManager").AddComponent<PopupManager>();
			popups.PopupTemplates.Add(PopupTemplate(PopupType.Confirm));
			popups.PopupTemplates.Add(PopupTemplate(PopupType.Reward));
			popups.PopupTemplates.Add(PopupTemplate(PopupType.Levelup));

			BasicPopup confirm = popups.CreatePopup(PopupType.Confirm);
			BasicPopup reward = popups.CreatePopup(PopupType.Reward);
			BasicPopup levelup = popups.CreatePopup(PopupType.Levelup);
			Engine.RunFrames(2);

			Assert.Same(reward, popups.CurrentPopup);
			Assert.True(reward.gameObject.activeInHierarchy);
			Assert.Same(canvases.CanvasLayers[4].transform, reward.transform.parent);
			Assert.False(levelup.gameObject.activeInHierarchy);
			Assert.False(confirm.gameObject.activeInHierarchy);

			// The player closes the reward popup: the level-up popup, next in the order, is shown
			reward.Button1.onClick.Invoke();
			Engine.RunFrames(2);

			Assert.True(reward == null);
			Assert.Same(levelup, popups.CurrentPopup);
			Assert.True(levelup.gameObject.activeInHierarchy);
			Assert.False(confirm.gameObject.activeInHierarchy);
			Assert.True(popups.HasPopup(PopupType.Confirm));
			Assert.False(popups.HasPopup(PopupType.Reward));
		}

		[Fact]
		public void MessageGoesInFrontOfTheQueueAndLeavesAfterItsLifeTime()
		{
			PopupManager popups = new GameObject("PopupManager").AddComponent<PopupManager>();
			popups.PopupTemplates.Add(PopupTemplate(PopupType.Confirm));
			MessagePopup messageTemplate = Template<MessagePopup>("Message");
			messageTemplate.type = PopupType.Message;
			popups.PopupTemplates.Add(messageTemplate);

			BasicPopup confirm = popups.CreatePopup(PopupType.Confirm);
			Engine.RunFrame();
			int closed = 0;
			MessagePopup message = MessagePopup.Create("Saved", 2f, () => closed++);
			Engine.RunFrame();

			Assert.Same(message, popups.CurrentPopup);
			Assert.Equal("Saved", message.MainText.text);
			Assert.Same(canvases.CanvasLayers[7].transform, message.transform.parent);
			Assert.True(message.gameObject.activeInHierarchy);

			Engine.RunSeconds(1.5f);
			Assert.True(message != null);
			Assert.Equal(0, closed);

			Engine.RunSeconds(1f);
			Assert.True(message == null);
			Assert.Equal(1, closed);
			Assert.Same(confirm, popups.CurrentPopup);
			Assert.True(confirm.gameObject.activeInHierarchy);
		}

		[Fact]
		public void LoadingPopupStaysUntilItsLastCallerRemovesIt()
		{
			PopupManager popups = new GameObject("PopupManager").AddComponent<PopupManager>();
			LoadingPopup template = Template<LoadingPopup>("Loading");
			template.type = PopupType.Loading;
			popups.PopupTemplates.Add(template);

			LoadingPopup first = LoadingPopup.Create();
			LoadingPopup second = LoadingPopup.Create();
			Engine.RunFrame();
			Assert.Same(first, second);
			Assert.Equal(2, LoadingPopup.RefCount);

			popups.RemovePopup(first);
			Engine.RunFrame();
			Assert.True(first != null);
			Assert.True(popups.HasPopup(PopupType.Loading));

			popups.RemovePopup(second);
			Engine.RunFrame();
			Assert.True(first == null);
			Assert.False(popups.ShowingPopup);
			Assert.Equal(0, LoadingPopup.RefCount);
		}

		[Fact]
		public void WidgetIsCreatedOnItsLayerWithFocusAndLeavesAfterItsExitAnimation()
		{
			GUIWidgetManager widgets = new GameObject("WidgetManager").AddComponent<GUIWidgetManager>();
			widgets.WidgetTemplates.Add(WidgetTemplate("Profile", true));
			widgets.WidgetTemplates.Add(WidgetTemplate("Settings", false));

			GUIWidgetBase profile = widgets.CreateWidget("Profile", 2);
			Assert.Equal("Profile", profile.WidgetName);
			Assert.Same(canvases.CanvasLayers[2].transform, profile.transform.parent);
			Assert.True(canvases.CanvasLayers[2].gameObject.activeSelf);
			Assert.True(profile.WidgetCanvasGroup.interactable);

			// A second widget takes the focus from the first
			GUIWidgetBase settings = widgets.CreateWidget("Settings", 3);
			Assert.Same(canvases.CanvasLayers[3].transform, settings.transform.parent);
			Assert.False(profile.WidgetCanvasGroup.interactable);
			Assert.True(settings.WidgetCanvasGroup.interactable);

			// Without an animator it goes at once, its layer is given back, and the focus returns
			widgets.DestroyWidget("Settings");
			Engine.RunFrame();
			Assert.True(settings == null);
			Assert.False(widgets.WidgetExists("Settings"));
			Assert.False(canvases.CanvasLayers[3].gameObject.activeSelf);
			Assert.True(profile.WidgetCanvasGroup.interactable);

			// With an exit state it stays until the animation ends
			Animator animator = profile.GetComponent<Animator>();
			animator.Play(profile.ExitAnimation);
			widgets.DestroyWidget("Profile");
			Engine.RunFrames(3);
			Assert.True(widgets.WidgetExists("Profile"));
			Assert.True(profile != null);

			profile.OnAnimationDone();
			Engine.RunFrame();
			Assert.False(widgets.WidgetExists("Profile"));
			Assert.True(profile == null);
			Assert.False(canvases.CanvasLayers[2].gameObject.activeSelf);
		}

		[Fact]
		public void PoolSpawnsTemplateByNameAndTakesItBackReset()
		{
			AgencyRatedItem template = Template<AgencyRatedItem>("ModelAgencyRatedItem");
			GameObject poolObject = new GameObject("GUITemplates");
			poolObject.SetActive(false);
			PoolBase pool = poolObject.AddComponent<PoolBase>();
			pool.Pools = new[] { new PoolItem { Prefab = template.gameObject, Count = 1, MaxCount = 2 } };
			poolObject.SetActive(true);
			typeof(GUIManager).GetField("GUITemplates", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(gui, pool);

			AgencyRatedItem item = gui.SpawnAgencyRatedItem();
			Assert.Equal("ModelAgencyRatedItem", item.gameObject.name);
			Assert.True(item.gameObject.activeInHierarchy);

			User model = new User(new UserData { name = "Zoey" });
			List<User> opened = new List<User>();
			item.Setup(model, opened.Add, 2);
			item.ProfileIcon.onClick.Invoke();
			Assert.Equal("Zoey", item.UserName.text);
			Assert.Equal(new[] { model }, opened);

			gui.DespawnResetable(item);
			Assert.False(item.gameObject.activeSelf);
			Assert.Equal(string.Empty, item.UserName.text);
			item.ProfileIcon.onClick.Invoke();
			Assert.Single(opened);

			// The next spawn takes the same object back out of the pool
			Assert.Same(item, gui.SpawnAgencyRatedItem());
			Assert.True(item.gameObject.activeInHierarchy);
		}

		[Fact]
		public void AButtonWithoutALabelIsResetWhole()
		{
			GenericButton button = Template<GenericButton>("IconButton");
			button.ButtonText = null;
			button.IndexId = 4;

			button.Reset();
			Assert.Equal(-1, button.IndexId);
		}

		[Fact]
		public void FadeCoversTheGameOnTheTransitionLayerAndCallsBackWhenDone()
		{
			GameObject managerObject = new GameObject("TransitionManager");
			managerObject.SetActive(false);
			TransitionManager transition = managerObject.AddComponent<TransitionManager>();
			transition.FadeOverlayTemplate = Template<Image>("FadeOverlay").gameObject;
			transition.LoadingPopupTemplate = Template<RectTransform>("LoadingPopup").gameObject;
			transition.FadeColor = new Color(0f, 0f, 0f, 0f);
			managerObject.SetActive(true);

			int faded = 0;
			Assert.True(transition.FadeIn(0.5f, () => faded++));
			Canvas layer = canvases.CanvasLayers[6];
			Image overlay = layer.GetComponentInChildren<Image>();
			Assert.True(layer.gameObject.activeSelf);
			Assert.Equal(0f, overlay.color.a);

			Engine.RunSeconds(0.25f);
			Assert.Equal(0, faded);
			Assert.InRange(overlay.color.a, 0.1f, 0.9f);

			Engine.RunSeconds(0.5f);
			Assert.Equal(1, faded);
			Assert.Equal(1f, overlay.color.a);

			// Fading out hides the overlay again when it is clear
			Assert.True(transition.FadeOut(0.5f, () => faded++));
			Engine.RunSeconds(1f);
			Assert.Equal(2, faded);
			Assert.False(overlay.gameObject.activeSelf);
		}
	}
}
