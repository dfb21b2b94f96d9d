/*
 * Creates a text message popup with a lifetime and optional upper-casing. It runs an optional
 * callback when the popup shuts down.
 */
using System;
using Fashionista.Game;
using I2.Loc;
using UnityEngine;

namespace Fashionista.GUI.Popups
{
	public class MessagePopup : BasicPopup
	{
		private Action onLifeTimeComplete;

		public static MessagePopup Create(string text, float lifeTime = 5f, Action onLifeTimeComplete = null, bool upperCaseText = false)
		{
			MessagePopup popup = PopupManager.Instance.CreatePopup(PopupType.Message, true) as MessagePopup;
			popup.MainText.text = upperCaseText ? text.ToUpper() : text;
			popup.LifeTime = lifeTime;
			popup.onLifeTimeComplete = onLifeTimeComplete;
			return popup;
		}

		public override void Shutdown()
		{
			base.Shutdown();

			// Runs after the base teardown on every Shutdown, not only when the lifetime runs out.
			if (this.onLifeTimeComplete != null)
				this.onLifeTimeComplete();
		}
	}
}
