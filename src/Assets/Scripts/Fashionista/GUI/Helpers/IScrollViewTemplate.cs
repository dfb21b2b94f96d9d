using Foundation.GUI;
using UnityEngine;

namespace Fashionista.GUI.Helpers
{
    public interface IScrollViewTemplate : IResetable
    {
        int SortId { get; }

        Transform Transform { get; }
    }
}
