// Stand-in for Unity UI: InputField. No keyboard: the device stand-in types through SimulateTyping; the label follows the text.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public delegate char OnValidateInput(string text, int charIndex, char addedChar);

		public enum ContentType
		{
			Standard,
			Autocorrected,
			IntegerNumber,
			DecimalNumber,
			Alphanumeric,
			Name,
			EmailAddress,
			Password,
			Pin,
			Custom
		}

		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[SerializeField] protected Text m_TextComponent;
		[SerializeField] protected Graphic m_Placeholder;
		[SerializeField] ContentType m_ContentType = ContentType.Standard;
		[SerializeField] int m_CharacterLimit;
		[SerializeField] bool m_ReadOnly;
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[SerializeField] OnValidateInput m_OnValidateInput;
		[SerializeField] protected string m_Text = string.Empty;
		bool m_HasFocus;

		public virtual string text
		{
			get { return m_Text; }
			set
			{
				if (m_Text == value)
				{
					return;
				}
				value = (value ?? string.Empty).Replace("\0", string.Empty);
				if (m_OnValidateInput != null || m_ContentType != ContentType.Standard)
				{
					m_Text = Filter(string.Empty, value);
				}
				else
				{
					m_Text = m_CharacterLimit > 0 && value.Length > m_CharacterLimit ? value.Substring(0, m_CharacterLimit) : value;
				}
				SendOnValueChangedAndUpdateLabel();
			}
		}

		public Text textComponent
		{
			get { return m_TextComponent; }
			set { m_TextComponent = value; }
		}

		public Graphic placeholder
		{
			get { return m_Placeholder; }
			set { m_Placeholder = value; }
		}

		public ContentType contentType
		{
			get { return m_ContentType; }
			set { m_ContentType = value; }
		}

		public int characterLimit
		{
			get { return m_CharacterLimit; }
			set
			{
				m_CharacterLimit = Math.Max(0, value);
				if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit)
				{
					text = m_Text.Substring(0, m_CharacterLimit);
				}
			}
		}

		public bool readOnly
		{
			get { return m_ReadOnly; }
			set { m_ReadOnly = value; }
		}

		public SubmitEvent onEndEdit
		{
			get { return m_OnEndEdit; }
			set { m_OnEndEdit = value; }
		}

		public OnChangeEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		public OnValidateInput onValidateInput
		{
			get { return m_OnValidateInput; }
			set { m_OnValidateInput = value; }
		}

		public bool isFocused
		{
			get { return m_HasFocus; }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			UpdateLabel();
		}

		protected override void OnDisable()
		{
			DeactivateInputField();
			base.OnDisable();
		}

		public void ActivateInputField()
		{
			if (!IsActive() || !IsInteractable())
			{
				return;
			}
			m_HasFocus = true;
		}

		/// <summary>Ends the edit, as Unity does when the field loses focus: the edit is submitted through onEndEdit.</summary>
		public void DeactivateInputField()
		{
			if (!m_HasFocus)
			{
				return;
			}
			m_HasFocus = false;
			UpdateLabel();
			m_OnEndEdit.Invoke(m_Text);
		}

		/// <summary>
		/// Types text as a user would on the device: the field is focused, each character goes through onValidateInput (or the
		/// content type's rule) and the character limit, the result replaces the text and raises onValueChanged, and the edit
		/// ends, raising onEndEdit. A field that isn't active, interactable and writable takes nothing.
		/// </summary>
		public void SimulateTyping(string text)
		{
			if (!IsActive() || !IsInteractable() || m_ReadOnly)
			{
				return;
			}
			ActivateInputField();
			m_Text = Filter(string.Empty, text ?? string.Empty);
			SendOnValueChangedAndUpdateLabel();
			DeactivateInputField();
		}

		public void ForceLabelUpdate()
		{
			UpdateLabel();
		}

		string Filter(string start, string typed)
		{
			string result = start;
			foreach (char c in typed)
			{
				if (m_CharacterLimit > 0 && result.Length >= m_CharacterLimit)
				{
					break;
				}
				char accepted = m_OnValidateInput != null ? m_OnValidateInput(result, result.Length, c) : Validate(result, result.Length, c);
				if (accepted != '\0')
				{
					result += accepted;
				}
			}
			return result;
		}

		protected char Validate(string text, int pos, char ch)
		{
			switch (m_ContentType)
			{
				case ContentType.IntegerNumber:
				case ContentType.Pin:
					return char.IsDigit(ch) || (ch == '-' && pos == 0 && m_ContentType == ContentType.IntegerNumber) ? ch : '\0';
				case ContentType.DecimalNumber:
					return char.IsDigit(ch) || (ch == '-' && pos == 0) || (ch == '.' && text.IndexOf('.') < 0) ? ch : '\0';
				case ContentType.Alphanumeric:
					return char.IsLetterOrDigit(ch) ? ch : '\0';
				case ContentType.Name:
					return char.IsLetter(ch) || ch == ' ' || ch == '\'' ? ch : '\0';
				case ContentType.EmailAddress:
					return char.IsLetterOrDigit(ch) || "!#$%&'*+-/=?^_`{|}~.@".IndexOf(ch) >= 0 ? ch : '\0';
				default:
					return ch;
			}
		}

		void SendOnValueChangedAndUpdateLabel()
		{
			m_OnValueChanged.Invoke(m_Text);
			UpdateLabel();
		}

		void UpdateLabel()
		{
			if (m_TextComponent != null)
			{
				m_TextComponent.text = m_ContentType == ContentType.Password ? new string('*', m_Text.Length) : m_Text;
			}
			if (m_Placeholder != null)
			{
				m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
			}
		}

		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);
			ActivateInputField();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			ActivateInputField();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			ActivateInputField();
		}
	}
}
