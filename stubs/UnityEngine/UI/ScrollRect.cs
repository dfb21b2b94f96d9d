// Stand-in for Unity UI: ScrollRect. The scroll position is the content's anchoredPosition (taken as top-left anchored); nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public enum MovementType
		{
			Unrestricted,
			Elastic,
			Clamped
		}

		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		[SerializeField] RectTransform m_Content;
		[SerializeField] RectTransform m_Viewport;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		[SerializeField] MovementType m_MovementType = MovementType.Elastic;
		[SerializeField] float m_Elasticity = 0.1f;
		[SerializeField] bool m_Inertia = true;
		[SerializeField] float m_DecelerationRate = 0.135f;
		[SerializeField] float m_ScrollSensitivity = 1f;
		[SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
		Vector2 m_Velocity;
		bool m_Dragging;
		Vector2 m_PrevPosition;
		Vector2 m_PrevNormalized;

		public RectTransform content
		{
			get { return m_Content; }
			set
			{
				m_Content = value;
				UpdatePrevData();
			}
		}

		public RectTransform viewport
		{
			get { return m_Viewport; }
			set
			{
				m_Viewport = value;
				UpdatePrevData();
			}
		}

		public bool horizontal
		{
			get { return m_Horizontal; }
			set { m_Horizontal = value; }
		}

		public bool vertical
		{
			get { return m_Vertical; }
			set { m_Vertical = value; }
		}

		public MovementType movementType
		{
			get { return m_MovementType; }
			set { m_MovementType = value; }
		}

		public float elasticity
		{
			get { return m_Elasticity; }
			set { m_Elasticity = value; }
		}

		public bool inertia
		{
			get { return m_Inertia; }
			set { m_Inertia = value; }
		}

		public float decelerationRate
		{
			get { return m_DecelerationRate; }
			set { m_DecelerationRate = value; }
		}

		public float scrollSensitivity
		{
			get { return m_ScrollSensitivity; }
			set { m_ScrollSensitivity = value; }
		}

		public ScrollRectEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		public Vector2 velocity
		{
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}

		protected RectTransform viewRect
		{
			get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; }
		}

		/// <summary>How far the content reaches beyond the view on each axis (never below zero).</summary>
		Vector2 Hidden()
		{
			Vector2 hidden = m_Content.rect.size - viewRect.rect.size;
			return new Vector2(Mathf.Max(0f, hidden.x), Mathf.Max(0f, hidden.y));
		}

		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set
			{
				SetNormalizedPosition(value.x, 0);
				SetNormalizedPosition(value.y, 1);
				Notify();
			}
		}

		public float horizontalNormalizedPosition
		{
			get
			{
				if (m_Content == null)
				{
					return 0f;
				}
				float hidden = Hidden().x, x = m_Content.anchoredPosition.x;
				return hidden > 0f ? -x / hidden : (x < 0f ? 1f : 0f);
			}
			set
			{
				SetNormalizedPosition(value, 0);
				Notify();
			}
		}

		public float verticalNormalizedPosition
		{
			get
			{
				if (m_Content == null)
				{
					return 0f;
				}
				float hidden = Hidden().y, y = m_Content.anchoredPosition.y;
				return hidden > 0f ? 1f - y / hidden : (y < 0f ? 1f : 0f);
			}
			set
			{
				SetNormalizedPosition(value, 1);
				Notify();
			}
		}

		protected virtual void SetNormalizedPosition(float value, int axis)
		{
			if (m_Content == null)
			{
				return;
			}
			float hidden = axis == 0 ? Hidden().x : Hidden().y;
			if (hidden <= 0f)
			{
				return;
			}
			Vector2 position = m_Content.anchoredPosition;
			if (axis == 0)
			{
				position.x = -value * hidden;
			}
			else
			{
				position.y = (1f - value) * hidden;
			}
			m_Content.anchoredPosition = position;
		}

		/// <summary>Moves the content, kept within the view unless the movement is unrestricted.</summary>
		protected virtual void SetContentAnchoredPosition(Vector2 position)
		{
			if (!m_Horizontal)
			{
				position.x = m_Content.anchoredPosition.x;
			}
			if (!m_Vertical)
			{
				position.y = m_Content.anchoredPosition.y;
			}
			if (m_MovementType != MovementType.Unrestricted)
			{
				Vector2 hidden = Hidden();
				position.x = Mathf.Clamp(position.x, -hidden.x, 0f);
				position.y = Mathf.Clamp(position.y, 0f, hidden.y);
			}
			m_Content.anchoredPosition = position;
		}

		void Notify()
		{
			Vector2 now = normalizedPosition;
			if (now != m_PrevNormalized)
			{
				m_PrevNormalized = now;
				m_OnValueChanged.Invoke(now);
			}
		}

		public virtual void StopMovement()
		{
			m_Velocity = Vector2.zero;
		}

		void UpdatePrevData()
		{
			m_PrevNormalized = normalizedPosition;
			if (m_Content != null)
			{
				m_PrevPosition = m_Content.anchoredPosition;
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			UpdatePrevData();
		}

		protected override void OnDisable()
		{
			m_Dragging = false;
			m_Velocity = Vector2.zero;
			base.OnDisable();
		}

		protected virtual void LateUpdate()
		{
			if (m_Content == null)
			{
				return;
			}
			float deltaTime = Time.unscaledDeltaTime;
			if (!m_Dragging && m_Velocity != Vector2.zero)
			{
				if (m_Inertia)
				{
					m_Velocity *= Mathf.Pow(m_DecelerationRate, deltaTime);
					if (Mathf.Abs(m_Velocity.x) < 1f)
					{
						m_Velocity.x = 0f;
					}
					if (Mathf.Abs(m_Velocity.y) < 1f)
					{
						m_Velocity.y = 0f;
					}
					SetContentAnchoredPosition(m_Content.anchoredPosition + m_Velocity * deltaTime);
				}
				else
				{
					m_Velocity = Vector2.zero;
				}
			}
			if (m_Dragging && m_Inertia && deltaTime > 0f)
			{
				Vector2 newVelocity = (m_Content.anchoredPosition - m_PrevPosition) / deltaTime;
				m_Velocity = Vector2.Lerp(m_Velocity, newVelocity, deltaTime * 10f);
			}
			m_PrevPosition = m_Content.anchoredPosition;
			Notify();
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if ((eventData != null && eventData.button != PointerEventData.InputButton.Left) || !IsActive())
			{
				return;
			}
			m_Dragging = true;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!m_Dragging || eventData == null || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null)
			{
				return;
			}
			SetContentAnchoredPosition(m_Content.anchoredPosition + eventData.delta);
			Notify();
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			m_Dragging = false;
		}
	}
}
