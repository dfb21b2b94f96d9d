// Stand-in for the device that runs the game: it loads the first scene (Fashionista.GameStart), runs frames, and reads typed
// commands from standard input, one a line: tap <name>[#n], type <name> <text>, swipe <name> <left|right|up|down>, slide <name> <value>,
// back, wait <seconds>, screen, quit. tap takes an object's name, a path suffix ("Parent/Child") or the text a button shows, and
// "#n" picks the n-th of those in the order screen prints them; back presses the back key; quit quits the app, which the phone
// pauses first (as whenever the app ends).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Fashionista.Device
{
	public static class Program
	{
		const int SettleFrameLimit = 30 * 120;

		public static int Main(string[] args)
		{
			GameStart.LoadFirstScene();
			List<string> commands = new List<string>();
			bool interactive = !Console.IsInputRedirected;
			if (!interactive)
			{
				string line;
				while ((line = Console.In.ReadLine()) != null)
				{
					commands.Add(line);
				}
				if (commands.Count == 0)
				{
					Engine.RunUntil(WorldMapShown, SettleFrameLimit);
					Settle();
					Console.Out.WriteLine(Screen());
					return 0;
				}
			}
			IEnumerator<string> input = interactive ? ReadConsole().GetEnumerator() : commands.GetEnumerator();
			while (!Application.IsQuitRequested)
			{
				Settle();
				if (interactive)
				{
					Console.Out.Write("> ");
				}
				if (!input.MoveNext())
				{
					break;
				}
				if (!Run(input.Current.Trim()))
				{
					break;
				}
			}
			return 0;
		}

		static IEnumerable<string> ReadConsole()
		{
			string line;
			while ((line = Console.In.ReadLine()) != null)
			{
				yield return line;
			}
		}

		/// <summary>Runs one command; false to stop.</summary>
		static bool Run(string command)
		{
			if (command.Length == 0)
			{
				return true;
			}
			string[] parts = command.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			switch (parts[0])
			{
				case "quit":
					Application.Quit();
					return false;
				case "back":
					Input.SimulateKeyDown(KeyCode.Escape);
					break;
				case "screen":
					Console.Out.WriteLine(Screen());
					break;
				case "wait":
					float seconds;
					if (parts.Length > 1 && float.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
					{
						Engine.RunSeconds(seconds);
					}
					else
					{
						Console.Out.WriteLine("usage: wait <seconds>");
					}
					break;
				case "tap":
					if (parts.Length < 2)
					{
						Console.Out.WriteLine("usage: tap <name>[#n]");
					}
					else if (!Tap(command.Substring(4).Trim()))
					{
						Console.Out.WriteLine("nothing to tap: " + command.Substring(4).Trim());
					}
					break;
				case "type":
					if (parts.Length < 3 || !Type(parts[1], parts[2]))
					{
						Console.Out.WriteLine(parts.Length < 3 ? "usage: type <name> <text>" : "no input field: " + parts[1]);
					}
					break;
				case "swipe":
					TKSwipeDirection direction;
					if (parts.Length < 3 || !Enum.TryParse(parts[2], true, out direction))
					{
						Console.Out.WriteLine("usage: swipe <name> <left|right|up|down>");
					}
					else if (!Swipe(parts[1], direction))
					{
						Console.Out.WriteLine("nothing to swipe: " + parts[1]);
					}
					break;
				case "slide":
					float value;
					if (parts.Length < 3 || !float.TryParse(parts[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
					{
						Console.Out.WriteLine("usage: slide <name> <value>");
					}
					else if (!Slide(parts[1], value))
					{
						Console.Out.WriteLine("no slider: " + parts[1]);
					}
					break;
				default:
					Console.Out.WriteLine("commands: tap <name>[#n], type <name> <text>, swipe <name> <left|right|up|down>, slide <name> <value>, back, wait <seconds>, screen, quit");
					break;
			}
			return true;
		}

		/// <summary>Runs frames until images and renders are done and the screen has stayed the same for a few seconds of game time.</summary>
		static void Settle()
		{
			string last = Screen();
			int stable = 0;
			for (int frame = 0; frame < SettleFrameLimit && stable < 150 && !Application.IsQuitRequested; frame++)
			{
				Engine.RunFrame();
				string now = Screen();
				stable = now == last && Idle() ? stable + 1 : 0;
				last = now;
			}
		}

		static bool Idle()
		{
			return (Webp.WebpManager.Instance == null || Webp.WebpManager.Instance.AllReadyToRender())
				&& (Fashionista.RenderToTexture.RenderToTextureManager.Instance == null || Fashionista.RenderToTexture.RenderToTextureManager.Instance.IsIdling);
		}

		static bool WorldMapShown()
		{
			Fashionista.States.WorldState world = UnityEngine.Object.FindObjectOfType<Fashionista.States.WorldState>();
			return world != null && world.isActiveAndEnabled;
		}

		#region Finding objects

		static IEnumerable<GameObject> ActiveObjects()
		{
			return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(go => go.activeInHierarchy);
		}

		static string PathOf(Transform t)
		{
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}

		/// <summary>The active objects of that name, or whose path ends with it; the last one is the one drawn on top.</summary>
		static GameObject Find(string name, Func<GameObject, bool> usable)
		{
			return ActiveObjects().Where(go => Named(go, name)).Where(usable).LastOrDefault();
		}

		/// <summary>Whether the object has that name, or its path ends with it.</summary>
		static bool Named(GameObject go, string name)
		{
			return go.name == name || PathOf(go.transform).EndsWith("/" + name);
		}

		/// <summary>The active objects in the order screen prints them: each root, then its children, depth first.</summary>
		static IEnumerable<GameObject> InScreenOrder(Transform t)
		{
			return t.gameObject.activeInHierarchy ? new[] { t.gameObject }.Concat(t.Cast<Transform>().SelectMany(InScreenOrder)) : Enumerable.Empty<GameObject>();
		}

		/// <summary>The n-th (from 1) of the objects that a name, a path end or a button's label matches, in the order screen prints them.</summary>
		static GameObject FindNth(string name, int n, Func<GameObject, bool> usable)
		{
			var shown = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).SelectMany(InScreenOrder).ToList();
			var named = shown.Where(go => Named(go, name)).Where(usable).ToList();
			if (named.Count == 0)
			{
				named = shown.Where(go => go.GetComponent<Text>() != null && go.GetComponent<Text>().text == name).Select(ButtonOf).Where(go => go != null).ToList();
			}
			return n >= 1 && n <= named.Count ? named[n - 1] : null;
		}

		/// <summary>The active label showing that text; the last one is the one drawn on top.</summary>
		static GameObject FindLabel(string text)
		{
			return ActiveObjects().Where(go => go.GetComponent<Text>() != null && go.GetComponent<Text>().text == text).LastOrDefault();
		}

		/// <summary>The button a label sits on: the one click handler of the nearest object that holds the label and a handler.</summary>
		static GameObject ButtonOf(GameObject label)
		{
			for (Transform holder = label.transform; holder != null; holder = holder.parent)
			{
				IPointerClickHandler[] handlers = holder.GetComponentsInChildren<IPointerClickHandler>().Where(h => ((Component)h).gameObject.activeInHierarchy).ToArray();
				if (handlers.Length > 0)
				{
					return handlers.Length == 1 ? ((Component)handlers[0]).gameObject : null;
				}
			}
			return null;
		}

		#endregion

		#region Commands

		static bool Tap(string name)
		{
			Func<GameObject, bool> pressable = go => go.GetComponentInParent<IPointerClickHandler>() != null || go.GetComponentInParent<IPointerDownHandler>() != null;
			int hash = name.LastIndexOf('#');
			int n;
			if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n))
			{
				return Press(FindNth(name.Substring(0, hash), n, pressable));
			}
			GameObject target = Find(name, pressable);
			if (target == null && FindLabel(name) != null)
			{
				target = ButtonOf(FindLabel(name));
			}
			return Press(target);
		}

		/// <summary>A touch on the object: pointer enter, down, up and click, each to the first object up from it that handles it.</summary>
		static bool Press(GameObject target)
		{
			if (target == null)
			{
				return false;
			}
			PointerEventData pointer = new PointerEventData(EventSystem.current);
			pointer.pointerPress = target;
			Send<IPointerEnterHandler>(target, h => h.OnPointerEnter(pointer));
			Send<IPointerDownHandler>(target, h => h.OnPointerDown(pointer));
			Send<IPointerUpHandler>(target, h => h.OnPointerUp(pointer));
			Send<IPointerClickHandler>(target, h => h.OnPointerClick(pointer));
			return true;
		}

		/// <summary>Sends a pointer event as Unity's event system does: to the first object up from the target that handles it.</summary>
		static void Send<T>(GameObject target, Action<T> handle)
		{
			for (Transform t = target.transform; t != null; t = t.parent)
			{
				T[] handlers = t.GetComponents<T>();
				if (handlers.Length > 0)
				{
					foreach (T handler in handlers)
					{
						Execute(() => handle(handler));
					}
					return;
				}
			}
		}

		/// <summary>Sends an input event as Unity's event system does: an exception in a handler is logged, and the game goes on.</summary>
		static void Execute(Action handler)
		{
			try
			{
				handler();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		static bool Type(string name, string text)
		{
			GameObject target = Find(name, go => go.GetComponent<InputField>() != null);
			if (target == null)
			{
				return false;
			}
			Execute(() => target.GetComponent<InputField>().SimulateTyping(text));
			return true;
		}

		/// <summary>
		/// A finger drag across the object (a clone answers to its prefab's name too): begin drag, drag and end drag to the first
		/// object up from it that handles each, or from the topmost handler inside it; TouchKit sees the swipe as the finger moves.
		/// </summary>
		static bool Swipe(string name, TKSwipeDirection direction)
		{
			GameObject named = Find(name, go => true) ?? Find(name + "(Clone)", go => true);
			GameObject target = named == null || named.GetComponentInParent<IBeginDragHandler>() != null ? named
				: named.GetComponentsInChildren<IBeginDragHandler>().Select(h => ((Component)h).gameObject).Where(go => go.activeInHierarchy)
					.OrderBy(go => PathOf(go.transform).Count(c => c == '/')).FirstOrDefault();
			if (target == null)
			{
				return false;
			}
			PointerEventData pointer = new PointerEventData(EventSystem.current);
			pointer.pointerDrag = target;
			Send<IBeginDragHandler>(target, h => h.OnBeginDrag(pointer));
			pointer.dragging = true;
			pointer.delta = 200f * (direction == TKSwipeDirection.Left ? Vector2.left : direction == TKSwipeDirection.Right ? Vector2.right
				: direction == TKSwipeDirection.Up ? Vector2.up : Vector2.down);
			Send<IDragHandler>(target, h => h.OnDrag(pointer));
			Execute(() => TouchKit.Swipe(direction));
			Send<IEndDragHandler>(target, h => h.OnEndDrag(pointer));
			return true;
		}

		static bool Slide(string name, float value)
		{
			GameObject target = Find(name, go => go.GetComponent<Slider>() != null);
			if (target == null)
			{
				return false;
			}
			Execute(() => target.GetComponent<Slider>().value = value);
			return true;
		}

		/// <summary>
		/// The active UI: each active object with a Text, Button, Toggle, Slider (with its value), InputField or Image, indented, with its text; the objects
		/// that only hold such objects show as "name/", so that each can be told by its path.
		/// </summary>
		static string Screen()
		{
			StringBuilder screen = new StringBuilder();
			foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && t.gameObject.activeInHierarchy))
			{
				screen.Append(Print(root, 0));
			}
			return screen.ToString().TrimEnd();
		}

		static string Print(Transform t, int depth)
		{
			if (!t.gameObject.activeInHierarchy)
			{
				return string.Empty;
			}
			string line = Describe(t.gameObject);
			StringBuilder children = new StringBuilder();
			foreach (Transform child in t)
			{
				children.Append(Print(child, depth + 1));
			}
			if (line == null && children.Length == 0)
			{
				return string.Empty;
			}
			return new string(' ', depth * 2) + (line ?? t.name + "/") + "\n" + children;
		}

		static string Describe(GameObject go)
		{
			List<string> kinds = new List<string>();
			string text = null;
			InputField input = go.GetComponent<InputField>();
			Toggle toggle = go.GetComponent<Toggle>();
			Selectable selectable = go.GetComponent<Selectable>();
			if (go.GetComponent<Button>() != null)
			{
				kinds.Add(go.GetComponent<Button>().IsInteractable() ? "button" : "button, disabled");
			}
			if (toggle != null)
			{
				kinds.Add(toggle.isOn ? "toggle, on" : "toggle, off");
			}
			if (go.GetComponent<Slider>() != null)
			{
				kinds.Add("slider, " + go.GetComponent<Slider>().value.ToString(System.Globalization.CultureInfo.InvariantCulture));
			}
			if (input != null)
			{
				kinds.Add("input");
				text = input.text;
			}
			Text label = go.GetComponent<Text>();
			if (label != null && text == null)
			{
				text = label.text;
			}
			if (go.GetComponent<Image>() != null && kinds.Count == 0 && label == null)
			{
				kinds.Add("image");
			}
			if (kinds.Count == 0 && label == null)
			{
				return null;
			}
			string line = go.name + (kinds.Count > 0 ? " [" + string.Join(", ", kinds) + "]" : "");
			return string.IsNullOrEmpty(text) ? line : line + " \"" + text.Replace("\n", "\\n") + "\"";
		}

		#endregion
	}
}
