/*
 * Scroll-list entry for a model that can be hired. SetupButton hands the model and tap callback to
 * its avatar and remembers the model, and Reset clears both for reuse.
 */
using Fashionista.GUI.Helpers;
using Fashionista.Users;
using UnityEngine;
using UnityEngine.Events;

namespace Fashionista.GUI.Buttons
{
    public class HireModelButton : MonoBehaviour, IScrollViewTemplate, Fashionista.Helpers.IResetable
    {
        public ModelAvatar ModelPicture;

        public User CurrentModel { get; private set; }

        public int SortId { get; set; }
        public void SetupButton(User model, UnityEngine.Events.UnityAction callback)
        {
            ModelPicture.SetupForShowcase(model, callback);
            CurrentModel = model;
        }

        public void Reset()
        {
            ModelPicture.Clear();
            CurrentModel = null;
        }

        #region IResetable
        /// <summary>
        /// The game object's name, unlike GenericButton, which returns an empty one.
        /// </summary>
        public string Name 
        { 
            get
            { return gameObject.name; }
        }

        public GameObject GameObject
        {
            get { return gameObject; }
        }

        /// <summary>
        /// Satisfies IScrollViewTemplate.
        /// </summary>
        public Transform Transform
        {
            get { return transform; }
        }
        #endregion
    }
}
