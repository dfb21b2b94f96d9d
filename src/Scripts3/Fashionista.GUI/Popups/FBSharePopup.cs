using Backend.Requests;
using Fashionista.Assets;
using Fashionista.Collections;
using Fashionista.Events;
using Fashionista.Game;
using Fashionista.GUI.Extensions;
using Fashionista.Messages;
using Fashionista.Metrics;
using Fashionista.Packages;
using Fashionista.SocialPlatform;
using Fashionista.Users;
using Fashionista.Utility;
using Foundation.Events;
using Foundation.Tasks;
using I2.Loc;
using Slash.Unity.DataBind.Core.Data;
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
