/*
 * Declares a level-up popup that adds nothing to BasicPopup's behaviour.
 */
using Backend.Requests;
using Fashionista.Events;
using Fashionista.Game;
using Foundation.Events;
using Fashionista.Assets;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

namespace Fashionista.GUI.Popups
{
	public class LevelupPopup : BasicPopup
	{

	}
}
