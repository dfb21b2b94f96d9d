/*
 * Provides the GameCenter wording for the shared connect flow's switch-user and connected
 * messages.
 */
using Backend.Requests;

namespace Fashionista.SocialPlatform
{
    public class GameCenterConnectHandler : AccountConnectHandlerBase
    {
        public override string LocalizedSwitchUserString { get { return I2.Loc.ScriptLocalization.GUI___Popups.gui_p_userexistsGC; } }
        public override string LocalizedUserConnectedString { get { return I2.Loc.ScriptLocalization.GUI___Popups.gui_p_loggedInGC; } }
    }
}
