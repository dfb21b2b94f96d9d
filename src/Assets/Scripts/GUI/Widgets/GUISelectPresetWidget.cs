/*
 * Base for widgets that list presets: AddPreset instantiates PresetPrefab under PresetsHolder and
 * returns it for the caller to fill. Shutdown raises an OnWidgetExit onboarding event carrying
 * this widget's name.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Fashionista.Assets;
using Fashionista.Events;
using Fashionista.GUI.Helpers;
using Fashionista.Onboarding;
using Foundation.Events;
using Fashionista.Game;

namespace Fashionista.GUI.Widgets
{
	public class GUISelectPresetWidget : Foundation.GUI.GUIWidgetBase
	{
		public Button DoneButton;

		public GameObject PresetPrefab;
		public Transform PresetsHolder;

        public Foundation.GUI.GUIScrollRectSnapExtension SnapExtension;

		public GameObject AddPreset()
		{
			var preset = (GameObject)Instantiate(PresetPrefab);
			// Passing false keeps the prefab's local layout instead of preserving its world
			// position.
			preset.transform.SetParent(PresetsHolder, false);

			return preset;
		}

		public override void Shutdown()
		{
			base.Shutdown();

			EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnWidgetExit, WidgetName));
		}
	}
}
