using System;
using System.Collections.Generic;
using System.Linq;
using Fashionista.RenderToTexture;
using Fashionista.States;
using Foundation.States;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Webp;
using Xunit;

namespace Fashionista.Tests
{
	/// <summary>
	/// The device's hands, for tests: waits as the device does, taps, types, swipes and slides on what is shown, presses the back key,
	/// quits, plays the first run.
	/// </summary>
	public static class Device
	{
		public const int MAX_FRAMES = 30 * 120;
		public const int IDLE_FRAMES = 60;
		public const string USERNAME = "Alice";
		public const int BODY_ITEM = 1;
		public const int MEDIUM_HAIR_ITEM = 302;

		#region Device

		/// <summary>Runs frames until images and renders have been done for a while, as the device waits before a tap.</summary>
		public static void Settle()
		{
			int idle = 0;
			Engine.RunUntil(() => (idle = Idle() ? idle + 1 : 0) >= IDLE_FRAMES, MAX_FRAMES);
		}

		public static bool Idle()
		{
			return (WebpManager.Instance == null || WebpManager.Instance.AllReadyToRender())
				&& (RenderToTextureManager.Instance == null || RenderToTextureManager.Instance.IsIdling);
		}

		public static IEnumerable<GameObject> Shown()
		{
			return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(go => go.activeInHierarchy);
		}

		public static string PathOf(Transform t)
		{
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}

		/// <summary>
		/// The click handler shown under that name or path, or the one button that the label showing that text sits on; "name#n" is
		/// the n-th of the handlers shown under that name, in the order the device's screen prints them.
		/// </summary>
		public static GameObject Button(string name)
		{
			int hash = name.LastIndexOf('#');
			if (hash > 0)
			{
				string nth = name.Substring(0, hash);
				return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).SelectMany(InScreenOrder)
					.Where(go => HandlerNamed(go, nth))
					.ElementAtOrDefault(int.Parse(name.Substring(hash + 1)) - 1);
			}
			GameObject named = Shown().LastOrDefault(go => HandlerNamed(go, name));
			if (named != null)
			{
				return named;
			}
			GameObject label = Shown().LastOrDefault(go => go.GetComponent<Text>() != null && go.GetComponent<Text>().text == name);
			for (Transform holder = label != null ? label.transform : null; holder != null; holder = holder.parent)
			{
				IPointerClickHandler[] handlers = holder.GetComponentsInChildren<IPointerClickHandler>();
				if (handlers.Length > 0)
				{
					return handlers.Length == 1 ? ((Component)handlers[0]).gameObject : null;
				}
			}
			return null;
		}

		/// <summary>Whether the object handles a click and has that name, or its path ends with it.</summary>
		static bool HandlerNamed(GameObject go, string name)
		{
			return (go.name == name || PathOf(go.transform).EndsWith("/" + name)) && go.GetComponent<IPointerClickHandler>() != null;
		}

		static IEnumerable<GameObject> InScreenOrder(Transform t)
		{
			return t.gameObject.activeInHierarchy ? new[] { t.gameObject }.Concat(t.Cast<Transform>().SelectMany(InScreenOrder)) : Enumerable.Empty<GameObject>();
		}

		/// <summary>Waits until the button is shown and the screen is idle, then touches it.</summary>
		public static void Tap(string name)
		{
			Assert.True(Engine.RunUntil(() => Button(name) != null, MAX_FRAMES), name + " isn't shown");
			Touch(Button(name));
		}

		/// <summary>A touch, once the screen is idle: pointer enter, down, up and click, each sent to the first object up from the target that handles it.</summary>
		public static void Touch(GameObject target)
		{
			Settle();
			PointerEventData pointer = new PointerEventData(EventSystem.current);
			pointer.pointerPress = target;
			Send<IPointerEnterHandler>(target, h => h.OnPointerEnter(pointer));
			Send<IPointerDownHandler>(target, h => h.OnPointerDown(pointer));
			Send<IPointerUpHandler>(target, h => h.OnPointerUp(pointer));
			Send<IPointerClickHandler>(target, h => h.OnPointerClick(pointer));
		}

		/// <summary>
		/// A finger drag across the object (or a clone of that name), once the screen is idle: begin drag, drag and end drag from the
		/// topmost drag handler inside it, each to the first object up from there that handles it, and TouchKit's swipe as the finger moves.
		/// </summary>
		public static void Swipe(string name, TKSwipeDirection direction)
		{
			Func<GameObject> named = () => Shown().LastOrDefault(go => go.name == name || go.name == name + "(Clone)");
			Assert.True(Engine.RunUntil(() => named() != null, MAX_FRAMES), name + " isn't shown");
			Settle();
			GameObject target = named().GetComponentsInChildren<IBeginDragHandler>().Select(h => ((Component)h).gameObject)
				.OrderBy(go => PathOf(go.transform).Count(c => c == '/')).First();
			PointerEventData pointer = new PointerEventData(EventSystem.current);
			pointer.pointerDrag = target;
			Send<IBeginDragHandler>(target, h => h.OnBeginDrag(pointer));
			pointer.dragging = true;
			pointer.delta = 200f * (direction == TKSwipeDirection.Left ? Vector2.left : Vector2.right);
			Send<IDragHandler>(target, h => h.OnDrag(pointer));
			TouchKit.Swipe(direction);
			Send<IEndDragHandler>(target, h => h.OnEndDrag(pointer));
		}

		static void Send<T>(GameObject target, Action<T> handle)
		{
			for (Transform t = target.transform; t != null; t = t.parent)
			{
				T[] handlers = t.GetComponents<T>();
				if (handlers.Length > 0)
				{
					foreach (T handler in handlers)
					{
						handle(handler);
					}
					return;
				}
			}
		}

		public static void Type(string name, string text)
		{
			Func<InputField> input = () => Shown().Where(go => go.name == name).Select(go => go.GetComponent<InputField>()).LastOrDefault(i => i != null);
			Assert.True(Engine.RunUntil(() => input() != null, MAX_FRAMES), name + " isn't shown");
			Settle();
			input().SimulateTyping(text);
		}

		/// <summary>Moves the slider to the value, as a drag leaves it.</summary>
		public static void Slide(string name, float value)
		{
			Func<Slider> slider = () => Shown().Where(go => go.name == name).Select(go => go.GetComponent<Slider>()).LastOrDefault(s => s != null);
			Assert.True(Engine.RunUntil(() => slider() != null, MAX_FRAMES), name + " isn't shown");
			Settle();
			slider().value = value;
		}

		/// <summary>One press of the back key, once the screen is idle.</summary>
		public static void Back()
		{
			Settle();
			Input.SimulateKeyDown(KeyCode.Escape);
		}

		/// <summary>Leaves the app as the device's quit does: it quits, and the phone pauses it first.</summary>
		public static void Quit()
		{
			Settle();
			Application.Quit();
		}

		#endregion

		/// <summary>The first run as a player types it: a preset, a hairstyle, a piece of clothing in the dressing room, a username.</summary>
		public static StateManager PlayFirstRun()
		{
			StateManager root = GameStart.LoadFirstScene();
			Tap("DoneButton");
			Tap("GUIGenericText/Hair");
			Tap("GUIGenericText/Medium");
			Tap("ItemButton/Button");
			Tap("Customization(Clone)/OnBoardingNextButton");
			Tap("ItemButton/Button");
			Tap("DressingRoom(Clone)/OnBoardingNextButton");
			Type("InputField", USERNAME);
			Tap("Button1");
			return root;
		}

		public static IngameState InWorld(StateManager root)
		{
			Assert.True(Engine.RunUntil(() => root.CurrentState is IngameState && ((IngameState)root.CurrentState).SubStateManager.CurrentState is WorldState, MAX_FRAMES));
			return (IngameState)root.CurrentState;
		}
	}
}
