using UnityEngine;

namespace Fashionista.GUI.Debugging
{
    /// <summary>
    /// Empty component that adds no behaviour to the object it is on.
    /// </summary>
    public class GUIDebugConsole : MonoBehaviour
    {
    } // class GUIDebugConsole

} // namespace Fashionista.GUI.Debugging
