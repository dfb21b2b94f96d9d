/*
 * Provides the Facebook wording for the shared connect flow's switch-user and connected messages.
 */
using UnityEngine;
using Backend.Requests;

namespace Fashionista.SocialPlatform
{
    public class FacebookAccountConnectHandler : AccountConnectHandlerBase
    {
        public override string LocalizedSwitchUserString { get { return I2.Loc.ScriptLocalization.GUI___Popups.gui_p_userexistsFB; } }
        public override string LocalizedUserConnectedString { get { return I2.Loc.ScriptLocalization.GUI___Popups.gui_p_loggedInFacebook; } }
    }
}
