// Stand-in for Unity UI: Toggle and ToggleGroup. Setting isOn raises onValueChanged; a group keeps one toggle on.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public enum ToggleTransition
		{
			None,
			Fade
		}

		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		public ToggleTransition toggleTransition = ToggleTransition.Fade;
		public Graphic graphic;
		public ToggleEvent onValueChanged = new ToggleEvent();

		[SerializeField] ToggleGroup m_Group;
		[SerializeField] bool m_IsOn;

		public ToggleGroup group
		{
			get { return m_Group; }
			set { SetToggleGroup(value, true); }
		}

		public bool isOn
		{
			get { return m_IsOn; }
			set { Set(value, true); }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			SetToggleGroup(m_Group, false);
		}

		protected override void OnDisable()
		{
			SetToggleGroup(null, false);
			base.OnDisable();
		}

		void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
		{
			if (m_Group != null)
			{
				m_Group.UnregisterToggle(this);
			}
			if (setMemberValue)
			{
				m_Group = newGroup;
			}
			if (newGroup != null && IsActive())
			{
				newGroup.RegisterToggle(this);
				if (m_IsOn)
				{
					newGroup.NotifyToggleOn(this);
				}
			}
		}

		internal void Set(bool value, bool sendCallback)
		{
			if (m_IsOn == value)
			{
				return;
			}
			m_IsOn = value;
			if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
			{
				if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
				{
					m_IsOn = true;
					m_Group.NotifyToggleOn(this, sendCallback);
				}
			}
			if (sendCallback)
			{
				onValueChanged.Invoke(m_IsOn);
			}
		}

		void InternalToggle()
		{
			if (!IsActive() || !IsInteractable())
			{
				return;
			}
			isOn = !isOn;
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			InternalToggle();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			InternalToggle();
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] bool m_AllowSwitchOff;
		List<Toggle> m_Toggles = new List<Toggle>();

		public bool allowSwitchOff
		{
			get { return m_AllowSwitchOff; }
			set { m_AllowSwitchOff = value; }
		}

		/// <summary>The registered toggles; entries a clone copied over from its original, or destroyed ones, are dropped.</summary>
		List<Toggle> Toggles
		{
			get
			{
				m_Toggles.RemoveAll(t => t == null || t.group != this);
				return m_Toggles;
			}
		}

		protected override void Start()
		{
			EnsureValidState();
			base.Start();
		}

		protected override void OnEnable()
		{
			EnsureValidState();
			base.OnEnable();
		}

		public void RegisterToggle(Toggle toggle)
		{
			if (!Toggles.Contains(toggle))
			{
				m_Toggles.Add(toggle);
			}
		}

		public void UnregisterToggle(Toggle toggle)
		{
			m_Toggles.Remove(toggle);
		}

		public void NotifyToggleOn(Toggle toggle)
		{
			NotifyToggleOn(toggle, true);
		}

		public void NotifyToggleOn(Toggle toggle, bool sendCallback)
		{
			foreach (Toggle other in Toggles.ToArray())
			{
				if (other != toggle)
				{
					other.Set(false, sendCallback);
				}
			}
		}

		public void EnsureValidState()
		{
			List<Toggle> toggles = Toggles;
			if (!m_AllowSwitchOff && !AnyTogglesOn() && toggles.Count != 0)
			{
				toggles[0].isOn = true;
				NotifyToggleOn(toggles[0]);
			}
			Toggle first = GetFirstActiveToggle();
			foreach (Toggle toggle in ActiveToggles().ToArray())
			{
				if (toggle != first)
				{
					toggle.isOn = false;
				}
			}
		}

		public bool AnyTogglesOn()
		{
			return Toggles.Any(t => t.isOn);
		}

		public IEnumerable<Toggle> ActiveToggles()
		{
			return Toggles.Where(t => t.isOn);
		}

		public Toggle GetFirstActiveToggle()
		{
			return ActiveToggles().FirstOrDefault();
		}

		public void SetAllTogglesOff()
		{
			SetAllTogglesOff(true);
		}

		public void SetAllTogglesOff(bool sendCallback)
		{
			bool oldAllowSwitchOff = m_AllowSwitchOff;
			m_AllowSwitchOff = true;
			foreach (Toggle toggle in Toggles.ToArray())
			{
				toggle.Set(false, sendCallback);
			}
			m_AllowSwitchOff = oldAllowSwitchOff;
		}
	}
}
