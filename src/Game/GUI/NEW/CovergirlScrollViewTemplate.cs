/*
 * Fills one scroll-view row from a TopListEntryInfo. It has two modes: a covergirl row with a like
 * count and an optional crown, or a top-model row with a direction arrow and localized
 * styled-count text. Both modes end in SetUserData, which stores the user, sets up the avatar, and
 * writes the rank, name and the two text fields. Reset clears the avatar, the direction arrow and
 * the sort id so the row can be filled again.
 */
using Fashionista.Cache;
using Fashionista.GUI.Helpers;
using Fashionista.Users;
using Foundation.GUI;
using Fashionista.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI
{
	public class CovergirlScrollViewTemplate : MonoBehaviour, IScrollViewTemplate, IResetable
	{
		[System.Serializable]
		public class TemplateObjects
		{
			public ModelAvatar ModelAvatar;
			public Text UserName;
			public Text RankName;
			public Text Likes;
			public Text RankNumber;
			public ToplistDirection Direction;
		}

		[SerializeField] private TemplateObjects templateObjects;

		public TopListEntryInfo EntryInfo { get; private set; }
		public User User { get; private set; }

		public void SetupCovergirl(TopListEntryInfo data, Fashionista.Cache.CovergirlType crownType = Fashionista.Cache.CovergirlType.None)
		{
			EntryInfo = data;
			// The likes text puts a like-icon quad tag in front of the entry value. The rank name
			// comes from the user's own stats.
			SetUserData(data.User, data.Rank, data.User.Stats.RankName, "<quad class=\"like\">" + data.Value);

			// The crown and rim go only on the rank-1 entry, and only when a real crown type was
			// passed.
			if (crownType != Fashionista.Cache.CovergirlType.None && data.Rank == 1)
			{
				templateObjects.ModelAvatar.SetCrown(crownType);
				templateObjects.ModelAvatar.SetRim(crownType);
			}
		}

		public void SetupTopModel(TopListEntryInfo data)
		{
			EntryInfo = data;
			// Course is cast straight to the arrow's state enum, so their numeric values must line
			// up.
			templateObjects.Direction.SetState((ToplistDirection.ToplistDirectionState)data.Course);

			// The styled-count text goes into the rank-name field, and the likes field is emptied.
			SetUserData(data.User, data.Rank, string.Format(I2.Loc.ScriptLocalization.GUIGenericText.gui_t_beenStyled, data.Value), string.Empty);
		}

		private void SetUserData(User user, int rank, string rankName, string likes)
		{
			User = user;

			templateObjects.ModelAvatar.SetupForProfile(user, null, true);

			UserStats stats = user.Stats;
			// The prefab may have a separate rank label. With one, rank 3 shows as "3." next to
			// the bare name. Without one, it is prefixed as "3. Name".
			if (templateObjects.RankNumber)
			{
				templateObjects.RankNumber.text = rank.ToString() + ".";
				templateObjects.UserName.text = stats.Name;
			}
			else
			{
				templateObjects.UserName.text = string.Format("{0}. {1}", rank, stats.Name);
			}
			templateObjects.RankName.text = rankName;
			templateObjects.Likes.text = likes;
		}

		public void SetCallbacks(System.Action<User> profile)
		{
			// The lambda reads User when the click happens, so it reports whichever user the row
			// was last set up with.
			templateObjects.ModelAvatar.SetCallback(() =>
			{
				profile(User);
			});
		}
		public void ClearCallback() { }

		public void ClearAssets()
		{
			templateObjects.ModelAvatar.Clear();
		}

		public UnityEngine.GameObject GameObject
		{
			get { return gameObject; }
		}

		public string Name
		{
			get { return gameObject.name; }
		}

		public int SortId { get; set; }
		public UnityEngine.Transform Transform
		{
			get { return transform; }
		}

		public void Reset()
		{
			ClearCallback();
			ClearAssets();
			if(templateObjects.Direction != null)
				templateObjects.Direction.Reset();

			// SortId goes back to -1 after the callbacks, assets and direction are cleared.
			SortId = -1;
		}
	}
}
