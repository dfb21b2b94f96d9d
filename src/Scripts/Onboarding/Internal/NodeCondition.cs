/*
 * Decides whether a serialized onboarding condition matches a value reported for a game event.
 * GetValueType sorts each condition type into a string, bool, enum or none group, and every check
 * method first requires the condition's type to fall in its own group. The enum checks also
 * require the stored EnumType to equal the enum that GetSupportedType maps the condition type to,
 * and the excluding enum check accepts that enum's none value from GetSupportedNoneEnumValue. Done
 * is not serialized, so it starts false on each load.
 */
using System;

namespace Fashionista.Onboarding.Internal {
	/// <summary>
	/// Represents a condition which triggers on certain game events
	/// </summary>
	[Serializable]
	public class NodeCondition {
		// The enum type of condition (choose from PopupType, RewardType, StoreType, UnlockedType, PlayerDataStat)
		public NodeConditionType Type;

		// True after condition has been triggered, don't edit in editor
		[NonSerialized]
		public bool Done;

		// True if the condition can be triggered multiple times
		public bool IsResetable;

		// Not used anymore
		public bool BoolValue;

		// Supported enum type for generic conditions
		public int EnumType;

		// Enum value to trigger on
		public int EnumValue;

		// String value to trigger on
		public string StringValue;

		public NodeCondition() { }

		/// <summary>
		/// Sets only the type; the value fields keep their defaults until they are filled in.
		/// </summary>
		public NodeCondition(NodeConditionType type) {
			this.Type = type;
			this.Done = false;
		}

		/// <summary>
		/// Passes only for a bool-group condition with a true value; the reported value alone
		/// decides the result.
		/// </summary>
		public static bool BoolValueCheck(NodeCondition node, bool value) {
			return (GetValueType(node.Type) == NodeValueType.Bool) && (value == true);
		}

		/// <summary>
		/// Mirror of BoolValueCheck: passes only for a bool-group condition with a false value.
		/// </summary>
		public static bool ExcludingBoolValueCheck(NodeCondition node, bool value) {
			return (GetValueType(node.Type) == NodeValueType.Bool) && (value == false);
		}

		/// <summary>
		/// Uses exact, case-sensitive string equality, so a StringValue of "shop" matches only
		/// "shop".
		/// </summary>
		public static bool StringValueCheck(NodeCondition node, string value) {
			return (GetValueType(node.Type) == NodeValueType.String) && (node.StringValue == value);
		}

		/// <summary>
		/// A null or empty StringValue excludes nothing and passes for any value. Otherwise the
		/// check passes only when the value differs: a StringValue of "shop" passes "home" but not
		/// "shop".
		/// </summary>
		public static bool ExcludingStringValueCheck(NodeCondition node, string value) {
			return (GetValueType(node.Type) == NodeValueType.String) && (string.IsNullOrEmpty(node.StringValue) ? true : node.StringValue != value);
		}

		/// <summary>
		/// For OnPopup, GetSupportedType gives PopupType, so EnumType must hold (int)PopupType and
		/// EnumValue must equal the reported value.
		/// </summary>
		public static bool EnumValueCheck(NodeCondition node, int value) {
			return (GetValueType(node.Type) == NodeValueType.Enum) && (node.EnumType == (int)GetSupportedType(node.Type)) && (node.EnumValue == value);
		}

		/// <summary>
		/// Passes when the reported value is the type's none value or differs from EnumValue. For a
		/// StoreType condition, a reported -1 always passes, and so does any value other than
		/// EnumValue.
		/// </summary>
		public static bool ExcludingEnumValueCheck(NodeCondition node, int value) {
			NodeSupportedEnums type = GetSupportedType(node.Type);
			return (GetValueType(node.Type) == NodeValueType.Enum)
				&& (node.EnumType == (int)type)
				&& ((GetSupportedNoneEnumValue(type) == value) || (node.EnumValue != value));
		}

		/// <summary>
		/// Only the condition type matters here: it passes for every type that GetValueType puts in
		/// the None group.
		/// </summary>
		public static bool NoValueCheck(NodeCondition node, object value, bool excluding) {
			return (GetValueType(node.Type) == NodeValueType.None);
		}

		/// <summary>
		/// Gives the value each supported enum uses to mean no specific value. Types not listed,
		/// including None, fall through to 0.
		/// </summary>
		public static int GetSupportedNoneEnumValue(NodeSupportedEnums type) {
			switch (type) {
				case NodeSupportedEnums.RewardType: return 0;
				case NodeSupportedEnums.PopupType: return 30;
				case NodeSupportedEnums.StoreType: return -1;
				case NodeSupportedEnums.UnlockedType: return 11;
				case NodeSupportedEnums.PlayerDataStat: return 0;
				case NodeSupportedEnums.IsUnlockedType: return -1;
				default: return 0;
			}
		}

		/// <summary>
		/// OnPopup, OnPopupExit and OnAnyPopup share PopupType, so their EnumValue is read against
		/// the same enum. Unlisted condition types map to None, and the enum checks then compare
		/// that against EnumType.
		/// </summary>
		public static NodeSupportedEnums GetSupportedType(NodeConditionType type) {
			switch (type) {
				case NodeConditionType.OnRewardPopup: return NodeSupportedEnums.RewardType;
				case NodeConditionType.OnPopup: return NodeSupportedEnums.PopupType;
				case NodeConditionType.OnStoreEnter: return NodeSupportedEnums.StoreType;
				case NodeConditionType.OnUnlockPopup: return NodeSupportedEnums.UnlockedType;
				case NodeConditionType.OnPlayerStatChange: return NodeSupportedEnums.PlayerDataStat;
				case NodeConditionType.OnPopupExit: return NodeSupportedEnums.PopupType;
				case NodeConditionType.OnAnyPopup: return NodeSupportedEnums.PopupType;
				case NodeConditionType.IsUnlocked: return NodeSupportedEnums.IsUnlockedType;
				default: return NodeSupportedEnums.None;
			}
		}

		/// <summary>
		/// Returns the supported value type for conditions (ex. string, bool, enum)
		/// </summary>
		/// <param name="type">NodeCondition type</param>
		/// <returns>value type (ex. string, bool, enum, none)</returns>
		public static NodeValueType GetValueType(NodeConditionType type) {
			// Four string cases come before the bool group and eight after it, and both sets
			// return String. Any type not listed is None, so only NoValueCheck can pass for it.
			switch (type) {
				case NodeConditionType.OnNodeComplete:
				case NodeConditionType.OnStateEnter:
				case NodeConditionType.OnWidgetEnter: 
				case NodeConditionType.OnEvent: return NodeValueType.String;

				case NodeConditionType.OnShowcaseDone:
				case NodeConditionType.OnShowcaseHurry:
				case NodeConditionType.OnAllPopupsClosed:
				case NodeConditionType.OnShowcasePoor: return NodeValueType.Bool;

				case NodeConditionType.OnRewardPopup:
				case NodeConditionType.OnPopup:
				case NodeConditionType.OnStoreEnter:
				case NodeConditionType.OnUnlockPopup:
				case NodeConditionType.OnPlayerStatChange:
				case NodeConditionType.OnPopupExit:
				case NodeConditionType.OnAnyPopup:
				case NodeConditionType.IsUnlocked: return NodeValueType.Enum;

				case NodeConditionType.OnStateExit:
				case NodeConditionType.OnWidgetExit:
				case NodeConditionType.OnAnyState:
				case NodeConditionType.OnAnyWidget:
				case NodeConditionType.OnAnyEvent:
				case NodeConditionType.CurrentState:
				case NodeConditionType.OnPlaceVisited:
				case NodeConditionType.CurrentWidget: return NodeValueType.String;

				default: return NodeValueType.None;
			}
		}
	}
}
