/*
 * Defines a news context that holds its elements, is entered with the news state and widget, is
 * exited, and is asked to update its elements.
 */
using System.Collections.Generic;
using Fashionista.States;
using Fashionista.GUI.Widgets;

namespace Fashionista.GUI.News
{
    public interface INewsContext
    {
        string Name {get;}

        string[] GetElementNames ();
        IEnumerable<INewsElement> GetElements();
        void SetElements(IEnumerable<INewsElement> elements);

        void OnEnter (HUDNewsState newsState, GUINewsWidget newsWidget);
        void OnExit ();
        void UpdateElements ();
    }
}
