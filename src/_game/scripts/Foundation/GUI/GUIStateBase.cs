using UnityEngine;

namespace Foundation.GUI
{
    using Foundation.States;

    /// <summary>
    /// Leaving a GUI state runs the base exit first and then clears every widget held by its
    /// WidgetManager.
    /// </summary>
    public class GUIStateBase : StateBase
    {
        //on the exit of a GUI state close all the menus associated with it.
        public override void OnExit()
        {
            base.OnExit();
            WidgetManager.ClearWidgets();
        }
    }
}
