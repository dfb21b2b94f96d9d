/*
 * A scroll-view row showing a user's name, a profile button and a star rating; Setup fills it and
 * Reset blanks it for reuse.
 */
namespace Fashionista.GUI
{
    using Helpers;
    using UnityEngine;
    using UnityEngine.UI;
    using Users;
    using System;
    using Foundation.GUI;
    using Fashionista.Helpers;

    public class AgencyRatedItem : MonoBehaviour, IScrollViewTemplate, IResetable
    {
        public Text UserName;
        public Button ProfileIcon;
        public GameObject[] Stars;

        public int SortId { get; set; }
        public GameObject GameObject => gameObject;
        public string Name => gameObject.name;
        public Transform Transform => transform;

        public void Setup(User user, Action<User> goToProfile, int stars)
        {
            UserName.text = user.Stats.Name;
            ProfileIcon.onClick.AddListener(() => goToProfile(user));

            // The star at index i is shown when stars > i. So stars = 3 lights Stars[0] to
            // Stars[2], and any value at or above Stars.Length lights all of them.
            for (int i = 0; i < Stars.Length; i++)
            {
                Game.ActiveGameObjectManager.Instance.SetActive(Stars[i], stars > i);
            }
        }

        public void Reset()
        {
            UserName.text = string.Empty;
            // Removes the listener Setup added, so a reused row does not open the previous user's
            // profile.
            ProfileIcon.onClick.RemoveAllListeners();
            for (int i = 0; i < Stars.Length; i++)
            {
                Game.ActiveGameObjectManager.Instance.SetActive(Stars[i], false);
            }
        }
    }
}
