/*
 * Defines a resettable scroll view entry that exposes a sort id and its transform.
 */
using Foundation.GUI;
using Fashionista.Helpers;
using UnityEngine;

namespace Fashionista.GUI.Helpers
{
    public interface IScrollViewTemplate : IResetable
    {
        int SortId { get; }

        Transform Transform { get; }
    }
}
