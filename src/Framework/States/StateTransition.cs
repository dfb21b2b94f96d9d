/*
 * Carries a requested state change, meaning the target name and optional params, plus a Status
 * that StateManager advances phase by phase.
 */
namespace Foundation.States
{
    public class StateTransition
    {
        public StateTransition(string stateName, StateParams stateParams = null)
        {
            StateName = stateName;
            StateParams = stateParams;
            Status = TransitionStatus.None;
        }

        public string StateName { get; private set; }
        public StateParams StateParams { get; private set; }
        public TransitionStatus Status { get; private set; }

        /// <summary>
        /// Status is the only mutable part and starts at None.
        /// </summary>
        public void UpdateStatus(TransitionStatus status)
        {
            Status = status;
        }
    }
}
