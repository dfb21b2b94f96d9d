/*
 * Base for list buttons: a reset hook and a setup from a user item and an optional showcase event.
 */
using Fashionista.Collections;
using UnityEngine;

namespace Fashionista.GUI.Buttons
{
    public abstract class AbstractButton : MonoBehaviour
    {
        public abstract void OnReset();

        public abstract void Setup(UserItem item, Game.Showcase.ShowcaseEvent showcase);
    }
}
