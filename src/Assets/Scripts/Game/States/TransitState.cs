/*
 * Holds the game between two states while a nested state manager either registers the device or
 * syncs the player. It then switches to the stored next state once SubStateDone is called.
 */
using Fashionista.Users;
using UnityEngine;

namespace Fashionista.States
{
    using Foundation.States;

    public class TransitState : StateBase
    {
        public StateManager SubStateManager;

        public class Params : StateParams
        {
            public string OldStateName;
            public string NextStateName;

            public Params(string oldStateName, string nextStateName)
            {
                OldStateName = oldStateName;
                NextStateName = nextStateName;
            }
        }

        /// <summary>
        /// Copied from Params on entry and read by SubStateDone.
        /// </summary>
        private string nextStateName;

        public override void OnEnter(StateParams stateParams)
        {
            Params parms = stateParams as Params;

            if (parms == null)
            {
                Debug.LogError("[TransitState]: Could not get state parameters!");
                return;
            }

            nextStateName = parms.NextStateName;

            // A local player ID of 0 routes to device registration; any other ID runs a transit
            // sync.
            if (UserManager.LocalPlayer.ID == 0)
            {
                SubStateManager.ForceCreateAndChangeState("RegisterDeviceState", null);
            }
            else
            {
                SubStateManager.ForceCreateAndChangeState("SyncState", new SyncState.Params(SyncState.SyncType.TransitStateSync));
            }
        }

        public override void OnExit()
        {
            // Destroys whichever sub state is current so it does not outlive the transit.
            SubStateManager.DestroyState( SubStateManager.CurrentStateName );
        }

        /// <summary>
        /// Called when the sub state finishes; moves to the state named by Params.NextStateName.
        /// </summary>
        public void SubStateDone()
        {
            CreateAndChangeState(nextStateName);
        }
    }
}
