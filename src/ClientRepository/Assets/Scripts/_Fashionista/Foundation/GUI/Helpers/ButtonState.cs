/*
 * Switches a button between visual looks. The current look of child WebpSpriteRenderers (asset,
 * Image colour, enabled flag) and of child Text colours is captured as the Active state.
 * Highlighted and Disabled are set in the inspector, and SetState reapplies the chosen snapshot.
 */
namespace Fashionista.GUI.Helpers
{
	using Fashionista.GUI.Buttons;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	using Webp;

	public class ButtonStates : MonoBehaviour
	{
		ButtonStateInformation Active;

		public ButtonState State { get; private set; }

		public ButtonStateInformation Highlighted;

		public ButtonStateInformation Disabled;

		void Awake()
		{
			SetupActiveState();
		}

		/// <summary>
		/// Runs only once. Every WebpSpriteRenderer child needs an Image, because its colour is
		/// read without a check.
		/// </summary>
		void SetupActiveState()
		{
			if (Active != null) { return; }
			Active = new ButtonStateInformation();
			
			WebpSpriteRenderer[] spriteRenderers = this.GetComponentsInChildren<WebpSpriteRenderer>();
			Active.Sprites = new List<ButtonSprite>();
			for (int i = 0; i < spriteRenderers.Length; i++)
			{
				WebpSpriteRenderer spriteRenderer = spriteRenderers[i];
				Image image = spriteRenderer.GetComponent<Image>();
				Active.Sprites.Add(new ButtonSprite(spriteRenderer, spriteRenderer.Asset, image.color, spriteRenderer.enabled));
			}

			Text[] texts = this.GetComponentsInChildren<Text>();
			Active.Texts = new List<ButtonText>();
			for (int i = 0; i < texts.Length; i++)
			{
				Text text = texts[i];
				Active.Texts.Add(new ButtonText(text, text.color));
			}
		}

		/// <summary>
		/// Builds the Active snapshot on demand when it is not there yet.
		/// </summary>
		public void SetState(ButtonState buttonState)
		{
			if (Active == null)
			{
				SetupActiveState();
			}
			this.State = buttonState;
			switch (buttonState)
			{
				case ButtonState.Active:
					SetupState(Active);
					break;
				case ButtonState.Highlighted:
					SetupState(Highlighted);
					break;
				case ButtonState.Disabled:
					SetupState(Disabled);
					break;
				// Other values only update State.
				default:
					break;
			}
		}

		void SetupState(ButtonStateInformation stateInformation)
		{
			for (int i = 0; i < stateInformation.Sprites.Count; i++)
			{
				ButtonSprite sprite = stateInformation.Sprites[i];
				if (sprite.SpriteRenderer != null)
				{
					// A null NewSprite keeps the current image, while the colour and enabled flag
					// are still applied.
					if (sprite.NewSprite != null)
					{
						sprite.SpriteRenderer.ExternalSetImage(sprite.NewSprite);
					}

					Image image = sprite.SpriteRenderer.GetComponent<Image>();
					if(image != null)
					{
						image.color = sprite.Color;
					}
					sprite.SpriteRenderer.enabled = sprite.Enabled;
				}
			}

			for (int i = 0; i < stateInformation.Texts.Count; i++)
			{
				ButtonText text = stateInformation.Texts[i];
				if (text.TextComponent != null)
				{
					text.TextComponent.color = text.Color;
				}
			}
		}
	}
}
