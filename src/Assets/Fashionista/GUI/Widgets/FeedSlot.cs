/*
 * Serializable UI parts for feed and versus screens. Like buttons report their slot id to a vote
 * callback and can play a particle burst. A progress bar shows how far current is toward max and
 * which reward is pending. Versus panels fill avatar widgets from a user array, wire each profile
 * button to a callback carrying that user, and check whether every avatar renderer can draw yet.
 */
using Fashionista.GUI;
using Fashionista.Game;
using System;
using Fashionista.Users;

using Facebook.Unity;

using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using I2.Loc;

using Fashionista.GUI.Helpers;
using Foundation.GUI;


using Foundation;


namespace Fashionista.GUI.Widgets
{
	[Serializable]
	public class FeedSlot
	{
		public Transform ModelPosition;

		public Button LikeButton;
		public ParticleSystem LikeParticle;


		/// <summary>
		/// Removes earlier handlers first, so calling this again replaces the vote callback instead
		/// of stacking it. slotId is captured, so a click reports the id given here.
		/// </summary>
		public void RegisterVoteListener(int slotId, System.Action<int> voteCallback) {
				LikeButton.onClick.RemoveAllListeners ();
				LikeButton.onClick.AddListener (delegate() {
					voteCallback.Invoke (slotId);

				});
		}

		public void Play() {
			LikeParticle.Play ();
		}
	}

	[Serializable]
	public class BeautyFeedSlot
	{
		public ModelAvatar avatar;
		public ParticleSystem LikeParticles;
		public Button LikeButton;
		public GameObject wholeImage;
		/// <summary>
		/// Same as FeedSlot: replaces any earlier handler and reports the captured slotId.
		/// </summary>
		public void RegisterVoteListener(int slotId, System.Action<int> voteCallback) {
			LikeButton.onClick.RemoveAllListeners ();
			LikeButton.onClick.AddListener (delegate() {
				voteCallback.Invoke (slotId);

			});
		}

		public void Play() {
			LikeParticles.Play ();
		}
	}

	[Serializable]
	public class FeedProgress
	{
		public GameObject Container;
		public Slider ProgressSlider;
		public Text ProgressText;
		public GameObject CashReward;
		public GameObject GemReward;

		/// <summary>
		/// The slider gets current/max and the text the remainder, e.g. current 3 and max 5 give
		/// 0.6 and "2". The cash icon shows for Small, the gem icon for Big, and the whole
		/// container hides for RewardType.None.
		/// </summary>
		public void SetProgress(float current, float max, RewardType reward) {
			ProgressSlider.value = current / max;
			ProgressText.text = (max-current).ToString();
			ActiveGameObjectManager.Instance.SetActive (CashReward, reward == RewardType.Small);
			ActiveGameObjectManager.Instance.SetActive (GemReward, reward == RewardType.Big);
			Container.SetActive (reward != RewardType.None);
		}
	}

	[Serializable]
	public class FeedVersus
	{
		public Fashionista.Users.User[] Users;

		public FeedModelAvatar[] OwnerAvatar;

		public Text QuestionText;

		public bool HasAppliedAvatars;

		/// <summary>
		/// Uses the serialized Users array, then marks the avatars as applied; Clear resets that
		/// flag.
		/// </summary>
		public void ApplyUsers(System.Action<Users.User> callback) {
			Setup (Users, callback);
			HasAppliedAvatars = true;
		}

		/// <summary>
		/// Walks OwnerAvatar, so users must hold at least as many entries or indexing throws. The
		/// per-iteration local user makes each callback receive its own user rather than the last
		/// one.
		/// </summary>
		public void Setup(Fashionista.Users.User[] users, System.Action<Fashionista.Users.User> callback)
		{
			for (int i = 0; i < OwnerAvatar.Length ; i++) {
				Fashionista.Users.User user = users [i];

					OwnerAvatar [i].Setup (user, delegate () {
						callback.Invoke (user);
					});
			}
				
			QuestionText.text = ScriptLocalization.GUIGenericText.gui_t_runwayQuestion;
		}

		public void SetAvatarsActive(bool active) {
			for (int i = 0; i < OwnerAvatar.Length; i++) {
				OwnerAvatar [i].Avatar.gameObject.SetActive (active);
			}
		}

		public void Clear() {
			for (int i = 0; i < OwnerAvatar.Length; i++) {
				OwnerAvatar [i].Clear ();
			}
			QuestionText.text = string.Empty;
			HasAppliedAvatars = false;
		}

		/// <summary>
		/// False when there are no avatars. Otherwise it is false only when some renderer is not
		/// ready and reports state 0, so not-ready with any other state counts as ready.
		/// </summary>
		public bool AvatarsReady() {
			if(OwnerAvatar.Length == 0) return false;

			for(int i = 0; i < OwnerAvatar.Length; i++) {
				int state;
				if(!OwnerAvatar [i].ButtonRenderer.ReadyToRender(out state)) {
					if (state == 0) {
						return false;
					}
				}
			}

			return true;
		}

		public void SetAvatarScale(float fraction) {
			for (int i = 0; i < OwnerAvatar.Length; i++) {
				// The two-argument Vector3 leaves the z scale at 0.
				OwnerAvatar [i].Avatar.gameObject.transform.localScale = new Vector3 (fraction,fraction);
			}
		}
	}

	[Serializable]
	public class FeedModelAvatar
	{
		public Webp.WebpSpriteRenderer ButtonRenderer;
		public Button ProfileButton;
		public Text Name;
		public ModelAvatar Avatar;

		public void Setup(Fashionista.Users.User user, UnityAction callback) {
			// Adds without removing, so Clear must run before another Setup, or one click fires
			// several callbacks.
			ProfileButton.onClick.AddListener (callback);
			Name.text = user.Stats.Name;
			Avatar.SetupForShowcase(user, null);
		}
		public void Clear() {
			ProfileButton.onClick.RemoveAllListeners ();
			Name.text = string.Empty;
		}
	}

	[Serializable]
	public class BeautyFeedVersus
	{
		public BeautyFeedAvatar[] OwnerAvatar;

		public void Setup(Fashionista.Users.User[] users, System.Action<Fashionista.Users.User> callback)
		{
			// Same index rule as FeedVersus.Setup: users needs an entry for every OwnerAvatar.
			for (int i = 0; i < OwnerAvatar.Length ; i++) {
				Fashionista.Users.User user = users [i];
				OwnerAvatar [i].Setup (user, delegate () {
					callback.Invoke (user);
				});
			}
		}

		public void Clear() {
			for (int i = 0; i < OwnerAvatar.Length; i++) {
				OwnerAvatar [i].Clear ();
			}
		}

		/// <summary>
		/// Same readiness rule as FeedVersus.AvatarsReady, read from AvatarRenderer.
		/// </summary>
		public bool AvatarsReady() {
			if(OwnerAvatar.Length == 0) return false;

			for(int i = 0; i < OwnerAvatar.Length; i++) {
				int state;
				if(!OwnerAvatar [i].AvatarRenderer.ReadyToRender(out state)) {
					if (state == 0) {
						return false;
					}
				}
			}

			return true;
		}
	}

	[Serializable]
	public class BeautyFeedAvatar
	{
		public Webp.WebpSpriteRenderer AvatarRenderer;
		public Text Name;

		public void Setup(Fashionista.Users.User user, UnityAction callback) {
			Name.text = user.Stats.Name;
		}
		public void Clear() {
			Name.text = string.Empty;
		}
	}

}
