/*
 * Inspector pairing of an account AuthType with its popup Button.
 */
using UnityEngine;
using UnityEngine.UI;
using Backend.Requests;

namespace Fashionista.GUI.Popups
{
    public class SocialAccountPopupItem : MonoBehaviour
    {
        public AuthType Account;
        public Button Button;
    }
}
