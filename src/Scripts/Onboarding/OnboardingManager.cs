using System.Collections.Generic;
using Backend.IO;
using Fashionista.Events;
using Fashionista.Game;
using Fashionista.GUI.Widgets;
using Fashionista.Helpers;
using Fashionista.Onboarding.Internal;
using Fashionista.Users;
using Foundation.Events;
using UnityEngine;

namespace Fashionista.Onboarding {
	/// <summary>
	/// Runs the onboarding: spawns the nodes that are not completed yet into the onboarding widget, checks their show, close
	/// and done conditions against the game's onboarding events, and keeps which nodes are completed.
	/// </summary>
	public class OnboardingManager : MonoBehaviour, ISavable {
		private const string SAVE_OBJECT_NAME = "onboarding";

		/// <summary>
		/// The node templates of the onboarding, in the order they are checked.
		/// </summary>
		public List<OnboardingNode> Nodes = new List<OnboardingNode>();

		public static OnboardingManager Instance { get; private set; }

		private OnboardingData data = new OnboardingData();
		private List<NodeContainer> containers = new List<NodeContainer>();
		private List<string> currentStates = new List<string>();
		private List<string> currentWidgets = new List<string>();
		private GUIOnboardingWidget widget;
		private Player player;
		private bool subscribed;

		private void Awake() {
			if (Instance != null) {
				Debug.LogError("[OnboardingManager] Multiple instances detected!");
				Destroy(this);
				return;
			}

			Instance = this;
			SaveManager.Instance.Register(this);
			SaveManager.Instance.LoadObject(this);
		}

		private void OnDestroy() {
			if (Instance != this || ApplicationUtility.IsQuitting) {
				return;
			}

			if (subscribed) {
				EventManager.Instance.Unsubscribe(OnboardingEvent.Name, OnOnboardingEvent);
			}
			if (player != null) {
				player.OnPlayerDataChanged -= OnPlayerDataChanged;
			}
			SaveManager.Instance.Unregister(this);
			Instance = null;
		}

		/// <summary>
		/// Starts the onboarding in the given widget: every node that is not completed is spawned into it, in the state it was saved in.
		/// </summary>
		public void Initialize(GUIOnboardingWidget onboardingWidget) {
			ClearNodes();
			widget = onboardingWidget;

			for (int i = 0; i < Nodes.Count; i++) {
				var template = Nodes[i];
				if (template == null || IsNodeCompleted(template.Id)) {
					continue;
				}

				var node = Instantiate(template, widget.transform, false);
				ActiveGameObjectManager.Instance.SetActive(node.gameObject, false);

				var container = new NodeContainer(node);
				RestoreNode(container);
				containers.Add(container);

				if (container.State == NodeState.Showing) {
					ShowNode(container);
				}
			}

			if (!subscribed) {
				EventManager.Instance.Subscribe(OnboardingEvent.Name, OnOnboardingEvent);
				subscribed = true;
			}

			if (player != null) {
				player.OnPlayerDataChanged -= OnPlayerDataChanged;
			}
			player = UserManager.LocalPlayer;
			if (player != null) {
				player.OnPlayerDataChanged += OnPlayerDataChanged;
			}
		}

		/// <summary>
		/// True if the node's done conditions were met.
		/// </summary>
		public bool IsNodeCompleted(string nodeId) {
			return data.completedNodes.Contains(nodeId);
		}

		/// <summary>
		/// True if the node is shown right now.
		/// </summary>
		public bool IsNodeShowing(string nodeId) {
			var container = containers.Find(x => x.Node.Id == nodeId);
			return container != null && container.State == NodeState.Showing;
		}

		#region Conditions

		private void OnOnboardingEvent(EventBase eventBase) {
			var onboardingEvent = eventBase as OnboardingEvent;
			if (onboardingEvent == null) {
				return;
			}

			var type = onboardingEvent.Type;
			var stringValue = onboardingEvent.StringValue;

			switch (type) {
				case NodeConditionType.OnStateEnter:
					currentStates.Add(stringValue);
					break;
				case NodeConditionType.OnStateExit:
					currentStates.Remove(stringValue);
					break;
				case NodeConditionType.OnWidgetEnter:
					currentWidgets.Add(stringValue);
					break;
				case NodeConditionType.OnWidgetExit:
					currentWidgets.Remove(stringValue);
					break;
			}

			CheckConditions(type, onboardingEvent.BoolValue, onboardingEvent.EnumValue, stringValue, false);

			// Every exit or event also counts for the conditions on any state, widget, popup or event.
			switch (type) {
				case NodeConditionType.OnStateExit:
					CheckConditions(NodeConditionType.OnAnyState, false, 0, stringValue, true);
					break;
				case NodeConditionType.OnWidgetExit:
					CheckConditions(NodeConditionType.OnAnyWidget, false, 0, stringValue, true);
					break;
				case NodeConditionType.OnPopupExit:
					CheckConditions(NodeConditionType.OnAnyPopup, false, onboardingEvent.EnumValue, null, true);
					break;
				case NodeConditionType.OnEvent:
					CheckConditions(NodeConditionType.OnAnyEvent, false, 0, stringValue, true);
					break;
			}

			CheckCurrentConditions();
		}

		private void OnPlayerDataChanged(PlayerDataChangedEventArgs e) {
			CheckConditions(NodeConditionType.OnPlayerStatChange, false, (int)e.StatChanged, null, false);
			CheckCurrentConditions();
		}

		/// <summary>
		/// The current state and widget conditions hold for as long as the player stays there, so they are checked after every change.
		/// </summary>
		private void CheckCurrentConditions() {
			for (int i = 0; i < currentStates.Count; i++) {
				CheckConditions(NodeConditionType.CurrentState, false, 0, currentStates[i], false);
			}
			for (int i = 0; i < currentWidgets.Count; i++) {
				CheckConditions(NodeConditionType.CurrentWidget, false, 0, currentWidgets[i], false);
			}
		}

		private void CheckConditions(NodeConditionType type, bool boolValue, int enumValue, string stringValue, bool excluding) {
			var matches = new List<NodeCondition>();
			var toCheck = containers.ToArray();

			for (int i = 0; i < toCheck.Length; i++) {
				var container = toCheck[i];
				if (!containers.Contains(container)) {
					continue;
				}

				matches.Clear();
				var lists = container.FindAll(type, false, container.Node.IsResetable, matches);
				if (lists == NodeListType.None) {
					continue;
				}

				bool changed = false;
				for (int x = 0; x < matches.Count; x++) {
					if (ValueCheck(matches[x], boolValue, enumValue, stringValue, excluding)) {
						matches[x].Done = true;
						changed = true;
					}
				}

				if (changed) {
					UpdateNode(container, lists);
				}
			}
		}

		private static bool ValueCheck(NodeCondition condition, bool boolValue, int enumValue, string stringValue, bool excluding) {
			switch (NodeCondition.GetValueType(condition.Type)) {
				case NodeValueType.Bool:
					return excluding ? NodeCondition.ExcludingBoolValueCheck(condition, boolValue) : NodeCondition.BoolValueCheck(condition, boolValue);
				case NodeValueType.Enum:
					return excluding ? NodeCondition.ExcludingEnumValueCheck(condition, enumValue) : NodeCondition.EnumValueCheck(condition, enumValue);
				case NodeValueType.String:
					return excluding ? NodeCondition.ExcludingStringValueCheck(condition, stringValue) : NodeCondition.StringValueCheck(condition, stringValue);
				default:
					return NodeCondition.NoValueCheck(condition, null, excluding);
			}
		}

		private static bool IsListComplete(NodeCondition[] conditions, NodeListCompletion completion) {
			if (conditions == null || conditions.Length == 0) {
				return false;
			}

			if (completion == NodeListCompletion.Any) {
				return System.Array.Exists(conditions, x => x.Done);
			}

			return System.Array.TrueForAll(conditions, x => x.Done);
		}

		private void UpdateNode(NodeContainer container, NodeListType lists) {
			var listToGet = lists;
			while (listToGet != NodeListType.None) {
				var completion = NodeListCompletion.None;
				NodeListType currentList;
				var conditions = container.GetConditionList(ref completion, ref listToGet, out currentList);

				if (!IsListComplete(conditions, completion)) {
					continue;
				}

				switch (currentList) {
					case NodeListType.Show:
						container.State = NodeState.Showing;
						ShowNode(container);
						break;
					case NodeListType.Close:
						container.State = NodeState.Closed;
						CloseNode(container);
						break;
					case NodeListType.Done:
						CompleteNode(container);
						return;
				}
			}

			SaveManager.Instance.SaveAll();
		}

		#endregion

		#region Nodes

		private void ShowNode(NodeContainer container) {
			var node = container.Node;
			widget.SetCanvasLayer(node);
			node.Activate();

			EventManager.Instance.Trigger(new TriggerOnboarding(node.Id, true));
		}

		private void CloseNode(NodeContainer container) {
			var node = container.Node;
			if (node.IsResetable) {
				ResetConditions(node.ShowConditions);
				ResetConditions(node.CloseConditions);
			}

			node.Deactivate(x => ActiveGameObjectManager.Instance.SetActive(x.gameObject, false), false);

			EventManager.Instance.Trigger(new TriggerOnboarding(node.Id, false));
		}

		private void CompleteNode(NodeContainer container) {
			var node = container.Node;
			container.State = NodeState.Done;
			containers.Remove(container);

			if (!data.completedNodes.Contains(node.Id)) {
				data.completedNodes.Add(node.Id);
			}
			node.SetDone(true);
			node.Deactivate(x => x.DestroyNode(), false);

			EventManager.Instance.Trigger(new TriggerOnboarding(node.Id, false));
			SaveManager.Instance.ManualSave(this);

			// Other nodes may wait for this one.
			CheckConditions(NodeConditionType.OnNodeComplete, false, 0, node.Id, false);
		}

		private static void ResetConditions(List<NodeCondition> conditions) {
			for (int i = 0; i < conditions.Count; i++) {
				if (conditions[i].IsResetable) {
					conditions[i].Done = false;
				}
			}
		}

		private void ClearNodes() {
			for (int i = 0; i < containers.Count; i++) {
				if (containers[i].Node != null) {
					containers[i].Node.DestroyNode();
				}
			}
			containers.Clear();
		}

		/// <summary>
		/// Puts a spawned node back into its saved state: the saved list holds the conditions that were not done yet.
		/// </summary>
		private void RestoreNode(NodeContainer container) {
			var saved = data.uncompletedNodes.Find(x => x.Id == container.Node.Id);
			if (saved == null) {
				return;
			}

			container.State = (NodeState)saved.State;
			var openConditions = new List<NodeConditionData>(saved.Conditions ?? new List<NodeConditionData>());

			RestoreConditions(container.Node.ShowConditions, NodeListType.Show, openConditions);
			RestoreConditions(container.Node.CloseConditions, NodeListType.Close, openConditions);
			RestoreConditions(container.Node.DoneConditions, NodeListType.Done, openConditions);
		}

		private static void RestoreConditions(List<NodeCondition> conditions, NodeListType listType, List<NodeConditionData> openConditions) {
			// The open conditions of a type are the last ones of that type in the list.
			for (int i = conditions.Count - 1; i >= 0; i--) {
				var condition = conditions[i];
				int index = openConditions.FindIndex(x => x.ListType == listType && x.Type == condition.Type);

				condition.Done = index == -1;
				if (index != -1) {
					openConditions.RemoveAt(index);
				}
			}
		}

		#endregion

		#region ISavable

		public void Save(ISaveManager save) {
			// Until the nodes are spawned, the loaded states are kept as they are.
			if (widget != null) {
				data.uncompletedNodes.Clear();
				for (int i = 0; i < containers.Count; i++) {
					data.uncompletedNodes.Add(new NodeData(containers[i]));
				}
			}

			save.SaveToFile(FilePaths.OnboardingDataFilePath(), SAVE_OBJECT_NAME, data);
		}

		public bool Load(ISaveManager save) {
			return save.TryLoadFromFile(FilePaths.OnboardingDataFilePath(), SAVE_OBJECT_NAME, ref data);
		}

		#endregion
	}
}
