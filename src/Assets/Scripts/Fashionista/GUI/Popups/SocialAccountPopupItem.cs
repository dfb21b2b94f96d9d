using UnityEngine;
using UnityEngine.UI;
using Fashionista.Http.Requests;
using Fashionista.Http.Requests.Data;
using Fashionista.Backend.Requests;

namespace Fashionista.GUI.Popups
{
    public class SocialAccountPopupItem : MonoBehaviour
    {
        public AuthType Account;
        public Button Button;
    }
}
