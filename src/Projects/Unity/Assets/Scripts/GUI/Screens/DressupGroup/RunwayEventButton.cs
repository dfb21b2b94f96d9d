/*
 * Shows one runway slot in two modes: an Enter mode that previews the local player's active look
 * while selected, and an active mode that shows a running showcase event with a countdown and,
 * once it is done, a collect button. Both setup methods start with Shutdown, which clears
 * listeners, the portrait, the look slot buttons and the stored event, so a button can be set up
 * again in either mode. While an event is stored, Update refreshes the plate once per second and
 * swaps in the collect handler when the event turns Done.
 */
using System;
using System.Collections.Generic;
using Fashionista.Assets;
using Fashionista.Collections;
using Fashionista.Game;
using Fashionista.Game.Showcase;
using Fashionista.GUI.Helpers;
using Fashionista.Helpers;
using Foundation.GUI;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Fashionista.GUI
{
	public class RunwayEventButton : MonoBehaviour
	{
		#region Properties
		public Button							Button;
		public GameObject						NotSelected;
		public GameObject						Selected;
		public GameObject						Enter;
		public GameObject						Started;
		public RectTransform					EnterAvatarHolder;
		public GameObject						EnterBackground;
		public GameObject						EnterPlus;
		public GameObject						GrayOverlay;
		public RectTransform					StartedAvatarHolder;
		public GameObject						StartedRevenue;
		public GameObject						StartedPlate;
		public Text								StartedPlateText;
		
		/// <summary>
		/// One portrait shared by both modes: the player's look in Enter mode or the event model's
		/// look in active mode.
		/// </summary>
		private UIAsset							dollAsset;
		private ShowcaseEvent					showcaseEvent;
		/// <summary>
		/// Starts at the Unix epoch so the first Update after an event is set refreshes at once.
		/// </summary>
		private DateTime						nextUpdateTime	= DateTimeUtility.UnixZero();
		private List<LookSlotModelAvatar>		lookSlotButtons	= new List<LookSlotModelAvatar>();
		/// <summary>
		/// Lets SpawnEnterAvatar skip rebuilding the portrait when the active look has not changed.
		/// </summary>
		private UserLookSlot					lastEnterAvatarLookSlot;
			
		public ShowcaseEvent Showcase
		{
			get { return this.showcaseEvent; }
		}
		#endregion
		#region Public Functions
		public void SetupEnter(UnityAction<RunwayEventButton> buttonClicked, UnityAction<int, RunwayEventButton> assignLookSlot, UnityAction<PlayerLookSlot> buyLookSlot)
		{
			Shutdown();
			
			ActiveGameObjectManager.Instance.SetActive(this.Enter, true);
			ActiveGameObjectManager.Instance.SetActive(this.Started, false);
			ActiveGameObjectManager.Instance.SetActive(this.StartedPlate, false);
			
			// Each click refreshes the look slot highlights before handing this button to
			// buttonClicked.
			Button.onClick.AddListener
			( 
				() => 
				{
					UpdateActiveLookSlot();
					buttonClicked(this);
				} 
			);
		}
		
		public void SetupActive(ShowcaseEvent showcaseEvent, UnityAction buttonSelect)
		{
			Shutdown();
			ActiveGameObjectManager.Instance.SetActive(this.Enter, false);
			ActiveGameObjectManager.Instance.SetActive(this.Started, true);
			ActiveGameObjectManager.Instance.SetActive(this.StartedPlate, true);
			this.showcaseEvent = showcaseEvent;
			dollAsset = GUIHelper.CreateUIPortrait("RunwayButton" + showcaseEvent.ShowcaseId, showcaseEvent.Model.ActiveLookSlot, StartedAvatarHolder);
			
			// A done event gets the collect handler instead of buttonSelect, and no timer is
			// started.
			if (showcaseEvent.EventState == ShowcaseEventState.Done)
			{
				Button.onClick.AddListener(() => { ShowcaseManager.Instance.CollectRewardOnEvent(showcaseEvent.EventId, false, false); });
				ActiveGameObjectManager.Instance.SetActive(StartedRevenue, true);
				StartedPlateText.text = ScriptLocalization.GUI___Buttons.gui_b_collect.ToUpper();
			}
			else
			{
				ActiveGameObjectManager.Instance.SetActive(StartedRevenue, false);
				Button.onClick.AddListener(buttonSelect);
				UpdateActiveTimer();
			}
		}
		
		/// <summary>
		/// Disabling shows the gray overlay and turns off the Button component.
		/// </summary>
		public void SetEnabled(bool enabled)
		{
			ActiveGameObjectManager.Instance.SetActive(GrayOverlay, !enabled);
			Button.enabled = enabled;
		}
		
		public void Shutdown()
		{
			// Clears selection first, so in Enter mode the portrait is despawned and the
			// background and plus return.
			SetSelected(false);
			
			if(dollAsset)
			{
				AssetManager.Instance.DespawnAsset(dollAsset);
				dollAsset = null;
			}
			
			for(int i = 0; i < this.lookSlotButtons.Count; ++i)
			{
				GUIManager.Instance.DespawnResetable(this.lookSlotButtons[i]);
			}
			this.lookSlotButtons.Clear();

			this.Button.onClick.RemoveAllListeners();
			this.showcaseEvent		= null;
			this.lastEnterAvatarLookSlot = null;
		}
		
		public void Update()
		{
			if (showcaseEvent == null)
				return;
			
			DateTime now = DateTime.UtcNow;
			
			if (nextUpdateTime > now)
				return;
			
			// Limits the work below to one pass per second.
			nextUpdateTime = now + TimeSpan.FromSeconds(1);
			
			switch (showcaseEvent.EventState)
			{
				case ShowcaseEventState.Active		:	UpdateActiveTimer();
														break;
					
				case ShowcaseEventState.Done		: 	
														// StartedRevenue serves as the marker, so the
														// listener swap happens once rather than every
														// second.
														if (!StartedRevenue.activeSelf)
														{
															ActiveGameObjectManager.Instance.SetActive(StartedRevenue, true);
															StartedPlateText.text = ScriptLocalization.GUI___Buttons.gui_b_collect.ToUpper();
															Button.onClick.RemoveAllListeners();
															Button.onClick.AddListener(() => { ShowcaseManager.Instance.CollectRewardOnEvent(showcaseEvent.EventId, false, false); });
														}
														break;
			}
		}

		/// <summary>
		/// At least an hour uses the long format and under an hour the short one, e.g. 90 minutes
		/// long and 30 minutes short; at or past the completion time the text is left as it was.
		/// </summary>
		void UpdateActiveTimer()
		{
			TimeSpan remainingTime = showcaseEvent.CompletionTime - DateTime.UtcNow;
			
			if (remainingTime.TotalHours >= 1)
				StartedPlateText.text = GUIManager.Instance.LongFormatTime(remainingTime, true);
			else if (remainingTime.TotalSeconds > 0)
				StartedPlateText.text = GUIManager.Instance.ShortFormatTime(remainingTime, true);
		}
		
		public void SetSelected(bool selected)
		{
			ActiveGameObjectManager.Instance.SetActive(NotSelected, !selected);
			ActiveGameObjectManager.Instance.SetActive(Selected, selected);
			
			if(selected)
			{
				SpawnEnterAvatar();
			}
			else
			{
				DespawnEnterAvatar();
			}
		}
		
		public void SpawnEnterAvatar()
		{
			// Only acts in Enter mode; the portrait is rebuilt only when the player's active look
			// slot differs from the last one shown.
			if(!Enter.activeSelf)
			{
				return;
			}
			
			ActiveGameObjectManager.Instance.SetActive(EnterBackground, false);
			ActiveGameObjectManager.Instance.SetActive(EnterPlus, false);
			
			var user 	= Users.UserManager.LocalPlayer;
			var look	= user.ActiveLookSlot;
			
			if(look != this.lastEnterAvatarLookSlot)
			{
				if(dollAsset != null)
				{
					AssetManager.Instance.DespawnAsset(dollAsset);
				}
				
				this.dollAsset	= GUIHelper.CreateUIPortrait("RunwayButton" + look.SlotID, look, EnterAvatarHolder);
			}
			
			this.lastEnterAvatarLookSlot = look;
		}
		
		private void DespawnEnterAvatar()
		{
			// Restores background and plus and forgets the last look, so the next spawn rebuilds
			// the portrait.
			if(!Enter.activeSelf)
			{
				return;
			}
			
			ActiveGameObjectManager.Instance.SetActive(EnterBackground, true);
			ActiveGameObjectManager.Instance.SetActive(EnterPlus, true);
			
			if(dollAsset != null)
			{
				AssetManager.Instance.DespawnAsset(dollAsset);
				dollAsset = null;
			}
			
			this.lastEnterAvatarLookSlot = null;
		}
		
		public void ShowLookSlots(bool show)
		{

		}
		
		void ToggleLookSlots()
		{
		}
		
		/// <summary>
		/// Highlights the look slot button whose index equals the active look slot's ID and clears
		/// the rest.
		/// </summary>
		public void UpdateActiveLookSlot()
		{
			var player			= Users.UserManager.LocalPlayer;
			var currentLookID 	= player.GetLookSlotID(x => (x == player.ActiveLookSlot));
			
			for(int i = 0; i < this.lookSlotButtons.Count; ++i)
			{
				this.lookSlotButtons[i].Selected(i == currentLookID);
			}
		}
		#endregion
	}
}
