/*
 * Shows a running showcase event inside a HUD placeholder: a doll or beauty avatar, the time left
 * and a like count fetched from the backend. Initialize unpacks the payload built by
 * CreatePayload, calls Setup, and wires the bottom bar so its back button closes the placeholder.
 * Setup opens a loading popup and sends the likes request, and OnShowcaseLikesReceived closes that
 * popup and then either fills the count or shows an error popup. Update refreshes the countdown
 * about once a second, and Shutdown releases the doll and avatar.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Foundation;
using Foundation.GUI;
using Foundation.Events;
using Fashionista.Assets;
using Fashionista.Game.Showcase;
using Fashionista.Events;
using Fashionista.Helpers;
using Fashionista.Collections;
using Fashionista.GUI.Popups;
using Fashionista.GUI.Helpers;
using Fashionista.GUI.Buttons;
using Fashionista.Game;
using Fashionista.States;
using Fashionista.Onboarding;
using Fashionista.Users;

namespace Fashionista.GUI.Widgets
{
	public class GUIActiveRunwayWidget : GUIWidgetBase, HUDPlaceholderState.IPlaceholderWidget
	{
		public Text CurrentLikes;
		public Text CurrentLikesCount;

		public Text TimeleftTitle;
		public Text Timeleft;

		public Text CancelText;
		public Button CancelAttend;

		/// <summary>
		/// Spawned by Setup only for non-beauty showcases; Shutdown despawns it.
		/// </summary>
		MeshDollAsset dollAsset;
		/// <summary>
		/// Setup creates one only while this is unset, and the likes response removes it.
		/// </summary>
		BasicPopup	loadingPopup = null;

		/// <summary>
		/// Seconds gathered since the last countdown refresh.
		/// </summary>
		float timer = 0f;

		/// <summary>
		/// Set by Setup; UpdateTimer reads its CompletionTime, so Setup must run before the first
		/// Update.
		/// </summary>
		ShowcaseEvent showcase;


		public GameObject InfoContainer;

		public GameObject BeautyPolaroid;

		public ModelAvatar BeautyAvatar;

		public override void Shutdown()
		{
			base.Shutdown();

			if (dollAsset)
			{
				AssetManager.Instance.DespawnAsset(dollAsset);
			}

			if (BeautyAvatar)
			{
				BeautyAvatar.Clear();
			}

			EventManager.Instance.Trigger(new OnboardingEvent(NodeConditionType.OnWidgetExit, WidgetName));
		}

		public void Setup(ShowcaseEvent showcase)
		{
			if (!loadingPopup)
			{
				//Loading popup while we get the data back from the backend.
				loadingPopup = LoadingPopup.Create(false);
			}

			this.showcase = showcase;

			UserLookSlot userLookSlot = null;

			// A showcase without a model falls back to the mannequin preset, dressed in the first
			// outfit of the local player's collection with this CollectionId, so that collection
			// must exist and hold at least one outfit.
			if (showcase.Model != null)
			{
				userLookSlot = showcase.Model.ActiveLookSlot;
			}
			else
			{
				userLookSlot = AssetPresetsManager.Instance.GetDollPresetAsLookSlot("Mannequin01");
				var col = UserManager.LocalPlayer.GetCollectionByServerId(showcase.CollectionId);
				userLookSlot = new UserLookSlot(userLookSlot.Data, userLookSlot.LookOutfit, col.AllOutfits[0]);
			}


			// Beauty runways put the model on the polaroid avatar, and this path spawns no doll.
			if (showcase.Type == ShowcaseEventType.BeautyRunway)
			{
				ActiveGameObjectManager.Instance.SetActive(BeautyPolaroid, true);

				User beauty = showcase.Model;
				BeautyAvatar.SetupForCatwalk(beauty, showcase);

			}
			else
			{
				dollAsset = AssetManager.Instance.SpawnDoll("runwayWidget" + userLookSlot.SlotID, userLookSlot, useLoader: true);

				dollAsset.transform.SetParent(transform, false);

				// x and z are scaled to 390 while y stays 1, and the doll sits 240 units above the
				// widget's origin.
				float dollScale = 390f;
				float dollHeight = 240f;

				dollAsset.transform.localPosition = new Vector3(0, dollHeight, 0);
				dollAsset.transform.localScale = new Vector3(dollScale, 1, dollScale);

				dollAsset.PrepareForUI();
			}


			RequestBuilder.ShowcaseLikes(new Backend.Requests.ShowcaseLikesSendData(showcase.ShowcaseId), OnShowcaseLikesReceived);

			TimeleftTitle.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_eventTime;
			CancelText.text = I2.Loc.ScriptLocalization.GUI___Buttons.gui_b_cancel;
			CurrentLikes.text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_likesText;

			CurrentLikesCount.text = string.Empty;

			// Fills the time left at once instead of waiting up to a second for Update.
			UpdateTimer();
		}

		void OnShowcaseLikesReceived(Backend.Requests.RequestResult result)
		{
			// The widget can be destroyed before the response arrives; Unity's overloaded null
			// check is then true and nothing is touched.
			if (this == null)
				return;

			//Close the popup.
			if (loadingPopup)
			{
				PopupManager.Instance.RemovePopup(loadingPopup, true);
			}

			// Transport errors are handled first; only a delivered response is parsed for a
			// backend error.
			if (result.Error != Backend.Requests.RequestError.NoError)
			{
				Debug.LogErrorFormat("[GUIActiveRunwayWidget:OnShowcaseLikesReceived]: Request Error: {0}", result.Error);
				RequestErrorPopups.CreateRequestErrorPopup(result.Error);
			}
			else
			{
				//Parse the request into a server error and some result data.
				Backend.Requests.ShowcaseLikesResultData resultData;
				Backend.Requests.BackendError serverError = RequestParser.ShowcaseLikes(result.Json, out resultData);

				//Check if we got a good response.
				if (serverError != Backend.Requests.BackendError.NoError)
				{
					Debug.LogFormat("[GUIActiveRunwayWidget:OnShowcaseLikesReceived]: Error when getting likes: {0} Json Result: {1}", serverError, result.Json);
					RequestErrorPopups.CreateBackendErrorPopup(serverError);
				}
				else
				{
					//Set the likes to the UI!
					CurrentLikesCount.text = "<quad class=\"like\"> " + resultData.Likes;

				}
			}
		}

		void Update()
		{
			if (timer < 1f)
			{
				timer += Time.deltaTime;
			}
			else 
			{
				timer = 0f;
				UpdateTimer();
			}
		}

		void UpdateTimer()
		{
			//Keep the timer ticking till the event is done.
			TimeSpan delta = showcase.CompletionTime - DateTime.UtcNow;

			// One hour or more uses the long format and a positive time under an hour the short
			// one, e.g. 90 minutes long and 30 minutes short; once the event is over the text
			// keeps its last value.
			if (delta.TotalHours >= 1)
			{
				Timeleft.text = GUIManager.Instance.LongFormatTime(delta);
			}
			else if (delta.TotalSeconds > 0)
			{
				Timeleft.text = GUIManager.Instance.ShortFormatTime(delta);
			}
		}

		public void Initialize(HUDPlaceholderState state, HUDPlaceholderState.WidgetPayload payload)
		{
			// Expects the RunwayShowcasePayload built by CreatePayload; any other payload type
			// casts to null.
			RunwayShowcasePayload pay = payload as RunwayShowcasePayload;
			Setup(pay.Showcase);

			//We want to use this widget in the bottombar.
			BottombarScrollView bottom = payload.Bottombar;

			//Set cancel to inactive.
			ActiveGameObjectManager.Instance.SetActive(CancelAttend.gameObject, false);

			//Callbacks from the bottombar
			bottom.AddBackButtonSoundCallback();
			// Back closes the whole placeholder state, not just this widget.
			bottom.BackButton.onClick.AddListener(() => {
				state.ClosePlaceholder();
			});

			//Add custom buttons to bottombar.
			GenericButton button = GUIManager.Instance.SpawnBottomScrollViewButton();

			string text = I2.Loc.ScriptLocalization.GUIGenericText.gui_t_runway.ToUpper();
			
			bottom.AddGenericButton(button, text);
		}
		
		public static HUDPlaceholderState.WidgetPayload CreatePayload(ShowcaseEvent showcase)
		{
			var pay = new RunwayShowcasePayload()
			{
				Showcase = showcase
			};
			return pay;
		}

		public class RunwayShowcasePayload : HUDPlaceholderState.WidgetPayload
		{
			public ShowcaseEvent Showcase;
		}
	}
}
