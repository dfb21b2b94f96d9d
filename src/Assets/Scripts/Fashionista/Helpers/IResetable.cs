/*
 * Requires Reset; the default Name and GameObject cast the implementer to Component, so
 * implementers must be Components.
 */
using UnityEngine;

namespace Fashionista.Helpers
{
    public interface IResetable
    {
        void Reset ();

        string Name { get { return GameObject.name; } }

        GameObject GameObject { get { return ((Component)this).gameObject; } }
    }
}
