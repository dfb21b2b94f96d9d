/*
 * Holds the inspector references for the apartment screen's buttons, labels, level requirement
 * markers and particle effects, plus the nested apartment list widget. Shutdown shuts that list
 * widget down before the base teardown runs.
 */
using System.Collections.Generic;
using UnityEngine;
using Foundation;
using Foundation.GUI;
using Fashionista.GUI.Extensions;
using UnityEngine.UI;
using Fashionista.GUI.Helpers;

namespace Fashionista.GUI.Widgets
{
	public class GUIApartmentWidget : GUIWidgetBase
	{
		public ExtendedButton MakeupRoomButton;
		public ExtendedButton DressingRoomButton;

		public ExtendedButton AvatarCustomization;
		public ExtendedButton InteriorButton;

		public Button ModelPoseButton;
		public Button FBShareLookButton;
		public Button FirstStartNextButton;
		public Button RunwayButton;

		public Text FirstStartNextText;
		public Text RunwayTicketsText;
		public Text StarsAmount;
		public Text StarsAmountBeauty;
		public Text VoteButtonText;
		public Text MyLooksText;

		public GameObject LevelReqRunway;
		public GameObject LevelReqMakeup;

		public GameObject CustomizationParticleEffect;
		public GameObject DressupParticleEffect;

		public GameObject NextParticleEffect;

		public List<GameObject> ObjectToDisable;

		public WebpAsset vipBackground;

		/// <summary>
		/// Starts as an empty list rather than null.
		/// </summary>
		public List<LookSlotModelAvatar> LookSlotButtons = new List<LookSlotModelAvatar>();
		public GUIApartmentListWidget GUIApartmentList;

		public void Awake()
		{
			
		}

		/// <summary>
		/// The nested list is shut down first, then this widget's own base teardown.
		/// </summary>
		public override void Shutdown() 
		{
			GUIApartmentList.Shutdown();
			base.Shutdown();
		}

	}
}
