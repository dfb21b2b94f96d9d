/*
 * Drives a half-width tile through three views of the player's runway showcases: collecting a
 * finished show with its like count, a countdown for a running show, or a prompt to enter a
 * runway. Validate picks the state and the showcase through the mutually recursive
 * ValidateCollect, ValidateTimer and ValidateEnterRunway. UpdateGui then toggles the matching
 * object groups and button action. Likes arrive through a backend callback that fills likesValue.
 * lastShowcase holds the show just collected or opened so the next selection skips it.
 */
using System.Linq;
using Foundation.GUI;
using Fashionista.States;
using Fashionista.Leveling;
using Fashionista.Game;
using Fashionista.Game.Showcase;
using Fashionista.Users;
using UnityEngine;
using UnityEngine.UI;
using Backend.Requests;
using Fashionista.Helpers;


namespace Fashionista.GUI.News
{
    public class EarnLikesNews : TextAndButtonNews
    {
		[SerializeField]
		private Text showcaseLikes = null;
		[SerializeField]
		private Text TimerText = null;

		[SerializeField]
		private GameObject[] runwayFinished = null;
		[SerializeField]
		private GameObject[] runwayTimer = null;
		[SerializeField]
		private GameObject[] earnLikes = null;

		/// <summary>
		/// None means there is nothing to show; Validate sets it whenever validation fails.
		/// </summary>
		private State currentState = State.Collect;
		private ShowcaseEvent lastShowcase;
		private ShowcaseEvent showcase = null;

		/// <summary>
		/// 0 means not fetched yet, -1 means the last likes request failed, and any other value is
		/// the fetched count; ValidateCollect rejects the held showcase while this is -1.
		/// </summary>
		private int likesValue = 0;

		private int previousTimeleft = 0;
		/// <summary>
		/// One-shot flag set on enter so UpdateGui sends at most one likes request per entry.
		/// </summary>
		private bool requestLikes = false;

		internal enum State
		{
			None,
			Collect,
			Timer,
			EnterRunway,
		}

		public override void OnEnter(Player player, HUDNewsState state, Widgets.GUINewsWidget widget, INewsContext context)
		{
			scaleBackgroundOnEnter = false;

			base.OnEnter(player, state, widget, context);

			// Reset gui to the top
			currentState = State.Collect;
			likesValue = 0;
			requestLikes = true;

			Validate();
			UpdateGui();

			if (Valid)
			{
				ScaleBackground(true, false);
			}
		}

		/// <summary>
		/// Orders events done-first then active-first and returns the first active runway event
		/// other than lastShowcase. Because FirstOrDefault stops at the first match, count holds
		/// the runway events inspected up to the hit, or all of them if none matches. Example: done
		/// and active runway A plus inactive runway B gives A with count 1.
		/// </summary>
		private ShowcaseEvent GetRunwayEvent(out int count)
		{
			var showcaseEvents = ShowcaseManager.Instance.CurrentShowcaseEvents;

			var runwayCount = 0;
			var events = from item in showcaseEvents
						 orderby item.Done descending, item.Active descending
						 select item;

			var found = events.FirstOrDefault(item =>
			{
				if (item.IsARunwayType && item != lastShowcase)
				{
					runwayCount++;
					return item.Active;
				}
				return false;
			});

			count = runwayCount;

			return found;
		}

		/// <summary>
		/// Unlike GetRunwayEvent, this also skips the current showcase and requires both Done and
		/// Active.
		/// </summary>
		private ShowcaseEvent GetNextRunwayEvent()
		{
			var showcaseEvents = ShowcaseManager.Instance.CurrentShowcaseEvents;

			var events = from item in showcaseEvents
						 where item.IsARunwayType && item != lastShowcase && item != showcase && item.Done && item.Active
						 select item;

			return events.FirstOrDefault();
		}

		public override NewsElementSizeType SizeType()
		{
			return NewsElementSizeType.HalfWidth;
		}

		public override void UpdateGui()
		{
			switch (currentState)
			{
				case State.Collect:
					// Request on Enter looking put because its not valid if there is no id (see Validate)
					if (requestLikes && showcase != null && likesValue == 0)
					{
						requestLikes = false;

						RequestBuilder.ShowcaseLikes(new ShowcaseLikesSendData(showcase.ShowcaseId), OnShowcaseLikesReceived);

						// Starts a loader only when there is none or it is not already loading.
						if (!loader || !loader.IsLoading)
						{
							StartLoader(true);
						}
					}

					ActivateGameObjects(earnLikes, false);
					ActivateGameObjects(runwayTimer, false);
					ActivateGameObjects(runwayFinished, true);
					SetButtonListener(CollectShowcase);
					break;
				case State.Timer:
					ActivateGameObjects(earnLikes, false);
					ActivateGameObjects(runwayFinished, false);
					ActivateGameObjects(runwayTimer, true);
					SetButtonListener(GoToRunwayShowcase);
					break;
				case State.EnterRunway:
					ActivateGameObjects(runwayFinished, false);
					ActivateGameObjects(runwayTimer, false);
					ActivateGameObjects(earnLikes, true);
					SetButtonListener(GoToRunway);
					break;
				// None hides every group, sets no button action, and asks the context to refresh
				// when invalid.
				default:
					ActivateGameObjects(runwayFinished, false);
					ActivateGameObjects(runwayTimer, false);
					ActivateGameObjects(earnLikes, false);
					if(!Valid)
						newsContext.UpdateElements();
					return;
			}
		}

		/// <summary>
		/// Polls only in Timer state and rewrites the label only when the whole-second value
		/// changes; a finished show makes it ask the context to refresh its elements.
		/// </summary>
		void Update()
		{
			if (currentState == State.Timer && showcase != null)
			{
				var timeLeft = showcase.GetProgressionLeftInSeconds();
				if (timeLeft != previousTimeleft)
				{
					previousTimeleft = timeLeft;
					TimerText.text = GUIManager.Instance.FormatTime(System.TimeSpan.FromSeconds(timeLeft), true);
				}

				if (showcase.Done)
				{
					newsContext.UpdateElements();
				}
			}
		}

		private void ActivateGameObjects(GameObject[] objects, bool activate)
		{
			if (objects == null)
				return;

			for(var i = 0; i < objects.Length; ++i)
			{				
				ActiveGameObjectManager.Instance.SetActive(objects[i], activate);			
			}		
		}

		private void OnShowcaseLikesReceived(RequestResult result)
		{
			// Unity's overloaded == makes this true for a destroyed object, so a late callback on
			// a torn-down tile does nothing.
			if(this == null || !isActive)
			{
				return;
			}

			loader.ReadyToFade();

			// Marks the fetch as failed up front; only a parsed response replaces it with the like
			// count.
			likesValue = -1;

			if (result.Error != RequestError.Ok)
			{
				Debug.LogErrorFormat("[EarnLikesNews:OnShowcaseLikesReceived]: Request Error: {0}", result.Error);
				newsContext.UpdateElements();
			}
			else
			{
				ShowcaseLikesResultData data;
				var returnError = RequestParser.ShowcaseLikes(result.Json, out data);

				if (returnError != BackendError.Ok)
				{
					Debug.LogFormat("[EarnLikesNews:OnShowcaseLikesReceived]: Error when getting likes: {0} Json Result: {1}", returnError, result.Json);
					newsContext.UpdateElements();
				}
				else
				{
					likesValue = data.Likes;
					showcaseLikes.text = $"{likesValue} <quad class=\"like\">";
				}
			}
		}

		public override void Reset()
		{
			base.Reset();
			lastShowcase = showcase =  null;
			showcaseLikes.text = $"{0} <quad class=\"like\">";
		}

		private void GoToRunway()
		{
			// Opens the fashion runway feed whatever runway type is involved.
			newsState.GoToState("HUDFeedState", new HUDFeedState.Params(HUDFeedState.FeedType.YourShows, HUDFeedState.RunwayType.Fashion));
		}

		private void GoToRunwayShowcase()
		{
			if (showcase != null)
			{
				// Only ShowcaseEventType.Runway maps to the fashion feed; every other type opens
				// the beauty feed.
				var fashion = showcase.Type == ShowcaseEventType.Runway ? true : false;
				newsState.GoToState("HUDFeedState", new HUDFeedState.Params(HUDFeedState.FeedType.YourShows, fashion? HUDFeedState.RunwayType.Fashion : HUDFeedState.RunwayType.Beauty));
				
				// Save for not going back to it in the next News page
				lastShowcase = showcase;
				showcase = null;
			}

			if (newsContext != null)
			{
				Validate();
				newsContext.UpdateElements();
			}
		}

		private void CollectShowcase()
		{
			// Requests likes for the next finished runway show, if there is one, so that the
			// callback can fill in its count.
			ShowcaseEvent nextShowcase = GetNextRunwayEvent();
			if (nextShowcase != null)
			{
				RequestBuilder.ShowcaseLikes(new ShowcaseLikesSendData(nextShowcase.ShowcaseId), OnShowcaseLikesReceived);
			}

			if (showcase != null)
			{
				ShowcaseManager.Instance.CollectRewardOnEvent(showcase.EventId, false);
				// Save for not going back to it in the next News page
				lastShowcase = showcase;
				showcase = null;
			}

			if (newsContext != null)
			{
				Validate();
				newsContext.UpdateElements();
			}
		}

		public override bool Validate()
		{
			// The tile is offered only from fame level 3 upwards.
			bool valid = UserManager.LocalPlayer.Stats.FameLevel >= 3;
			if (valid)
			{
				// -1 means GetRunwayEvent has not run yet in this pass; ValidateEnterRunway scans
				// when it sees it.
				int count = -1;
				switch (currentState)
				{
					case State.Collect:
					case State.Timer:
						valid = ValidateCollect(false, ref count);
						break;
					case State.EnterRunway:
						valid = ValidateEnterRunway(false, count);
						break;
					default:
						valid = false;
						break;
				}
			}

			Valid = valid;
			if ( !valid )
			{
				currentState = State.None;
			}

			return valid;
		}

		/// <summary>
		/// Keeps the current showcase if it is finished and its likes did not fail; otherwise it
		/// selects again. A finished pick stays in Collect with likesValue reset to 0 so its likes
		/// are fetched. An unfinished pick goes to ValidateTimer, and no pick goes to
		/// ValidateEnterRunway. enterInvalid limits the back-and-forth with ValidateEnterRunway to
		/// one round.
		/// </summary>
		private bool ValidateCollect(bool enterInvalid, ref int count)
		{
			bool valid = showcase != null && showcase.Done && likesValue != -1;
			if ( !valid )
			{
				showcase = GetRunwayEvent(out count);
				if ( showcase != null )
				{
					if ( showcase.Done )
					{
						valid = true;
						likesValue = 0;
					}
					else
					{
						return ValidateTimer(ref count);
					}
				}
				else
				{
					return enterInvalid ? false : ValidateEnterRunway(true, count);
				}
			}

			currentState = State.Collect;
			return valid;
		}

		/// <summary>
		/// Keeps an active showcase in Timer state. Otherwise it rescans when a scan count exists,
		/// and falls back to ValidateEnterRunway when the rescan finds nothing or no count exists.
		/// </summary>
		private bool ValidateTimer(ref int count)
		{
			bool valid = showcase != null && showcase.Active;
			if ( !valid )
			{
				if ( count != -1 )
				{
					showcase = GetRunwayEvent(out count);
					if ( showcase != null )
					{
						valid = true;
					}
					else
					{
						return ValidateEnterRunway(true, count);
					}
				}
				else
				{
					return ValidateEnterRunway(true, count);
				}
			}

			currentState = State.Timer;
			return valid;
		}

		/// <summary>
		/// Offers entering a runway only while fewer than 6 runway events were counted, scanning
		/// first if count is -1. Example: count 6 is invalid, and unless previousInvalid is set,
		/// ValidateCollect runs once more with enterInvalid true.
		/// </summary>
		private bool ValidateEnterRunway(bool previousInvalid, int count)
		{
			if (count == -1)
			{
				showcase = GetRunwayEvent(out count);
			}

			var valid = count < 6;
			if (valid)
			{
				currentState = State.EnterRunway;
			}
			else
			{
				return previousInvalid ? false : ValidateCollect(true, ref count);
			}

			return valid;
		}
	}
}
