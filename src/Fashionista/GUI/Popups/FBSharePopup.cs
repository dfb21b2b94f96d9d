/*
 * Adds references to an input field, a toggle button and a raw image for a share popup; beyond
 * them it behaves as a plain BasicPopup.
 */
using Backend.Requests;
using Fashionista.Assets;
using Fashionista.Collections;
using Fashionista.Events;
using Fashionista.Game;
using Fashionista.GUI.Extensions;
using Fashionista.Metrics;
using Fashionista.Packages;
using Fashionista.SocialPlatform;
using Fashionista.Users;
using Foundation.Events;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.Popups
{
	public class FBSharePopup : BasicPopup
	{
		public InputField InputField;
		public ExtendedToggleButton Toggle;
		public RawImage fbRawImage;
	}
}
