/*
 * Declares an empty MonoBehaviour component with no fields or behaviour.
 */
using UnityEngine;

namespace Fashionista.GameCenter
{
    public class GameCenterManager : MonoBehaviour
    {
    }
}
