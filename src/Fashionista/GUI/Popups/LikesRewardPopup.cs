/*
 * A BasicPopup that adds only a reference to a progress-bar slider.
 */
using Backend.Requests;
using Fashionista.Events;
using Fashionista.Game;
using Foundation.Events;
using I2.Loc;
using UnityEngine.UI;
using UnityEngine;

namespace Fashionista.GUI.Popups
{
	public class LikesRewardPopup : BasicPopup
	{
		public Slider Progressbar;
	}
}
