using Backend.Requests;
using Fashionista.Events;
using Fashionista.Game;
using Fashionista.Rewards;
using Foundation.Events;
using Foundation.Tasks;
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
