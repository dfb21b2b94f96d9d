/*
 * Keeps a set of state instances cloned from templates, keyed by state name, and switches the
 * single current state from Update. Each frame the current state may return a StateTransition, and
 * a transition queued with ForceCreateAndChangeState takes its place, aborting any transition the
 * current state was running. The target template's StateType picks the path. A plain change runs
 * at once, a change into a transition state skips the exit phase, and a change between two
 * transition states runs exit, change and enter phases over several frames. The phase lives only
 * in the StateTransition's Status, so the same object must come back on later frames for a
 * multi-frame change to advance.
 */
using System.Collections.Generic;
using Fashionista.Game;
using UnityEngine;

namespace Foundation.States
{
    /// <summary>
    /// Creates states from templates, switches between them and drives their transitions.
    /// </summary>
    public class StateManager : MonoBehaviour
    {
        /// <summary>
        /// Handed to every state's Init, both when a state is created and when an existing state is
        /// reused for a transition.
        /// </summary>
        public StateBase OwnerState;
        /// <summary>
        /// Looked up by StateName, both to create a state and to read its StateType before any
        /// instance exists.
        /// </summary>
        public StateBase[] StateTemplates;

        /// <summary>
        /// Empty string when no state is current, for instance before the first change or after the
        /// current state was destroyed.
        /// </summary>
        public string CurrentStateName
        {
            get { return currentState != null ? currentState.StateName : string.Empty; }
        }

        public StateBase CurrentState
        {
            get { return currentState; }
        }

        /// <summary>
        /// Created instances keyed by state name, at most one per name, each parented under this
        /// object.
        /// </summary>
        Dictionary<string, StateBase> states = new Dictionary<string, StateBase>();
        private StateBase currentState;
        /// <summary>
        /// Set by ForceCreateAndChangeState and cleared once its change has been attempted. While
        /// set, it replaces the current state's own transition every frame.
        /// </summary>
        StateTransition forcedStateTransition;

        #region Unity Callbacks

        /// <summary>
        /// The only place transitions advance, so a requested change takes effect on the next
        /// frame, not when it is requested.
        /// </summary>
        void Update()
        {
            // Process current state or transition
            StateTransition stateTransition;
            // With no current state there is no transition of its own, so only a forced transition
            // can start the first state.
            stateTransition = currentState != null  ? currentState.UpdateState() : null;

            // A forced transition wins over whatever the current state returned.
            // CheckAbortTransition first tells a transition state that its running transition is
            // dropped.
            if (forcedStateTransition != null)
            {
                CheckAbortTransition(stateTransition);
                stateTransition = forcedStateTransition;
            }

            if (stateTransition != null)
            {
                // Retrieve type of current state
                StateType currentStateType = currentState != null 
                    ? currentState.StateType
                    : StateType.Normal;

                // Retrieve type of target state
                StateType targetStateType;
                // The type comes from the template, not a live instance. An unknown name gives
                // Normal and falls to the plain branch, where creation logs an error and the
                // change fails.
                TryGetStateType(stateTransition.StateName, out targetStateType);

                // Once a transition target has become the current state, both types read
                // Transition, so Enter polling for both full and semi transitions runs through
                // ProcessTransition.
                if (currentStateType == StateType.Transition && targetStateType == StateType.Transition)
                {
                    // Transition end
                    ProcessTransition(stateTransition);

                }
                else if (targetStateType == StateType.Transition)
                {
                    // Transition start
                    ProcessSemiTransition(stateTransition);
                }
                else
                {
                    // No transition
                    InternalCreateAndChangeState(stateTransition);
                    // Clearing here means a forced plain change is tried once; a failed one is not
                    // retried on the next frame.
                    forcedStateTransition = null;
                }
            }
        }

        #endregion

        #region Transitions

        /// <summary>
        /// Drives a change between two transition states as a phase machine on Status: None to
        /// Exit, then Exit to ChangeState once the current state reports its exit done, then
        /// ChangeState to Enter, ending when the new state reports its enter done. With the default
        /// virtuals, which all return true, frame one starts and finishes the exit. Frame two swaps
        /// the states and starts the enter, and frame three completes it.
        /// </summary>
        void ProcessTransition(StateTransition stateTransition)
        {
            TransitionState transitionState = currentState as TransitionState;

            // Start state
            if (stateTransition.Status == TransitionStatus.None)
            {
                // The None and Exit checks are separate ifs, so the exit can start and be found
                // done in the same frame.
                stateTransition.UpdateStatus(TransitionStatus.Exit);
                transitionState.OnExitTransitionStart();
            }

            if (stateTransition.Status == TransitionStatus.Exit)
            {
                // Exit, poll the current state
                if (transitionState.IsExitTransitionDone())
                {
                    transitionState.OnExitTransitionDone();
                    stateTransition.UpdateStatus(TransitionStatus.ChangeState);
                }
            }
            else if (stateTransition.Status == TransitionStatus.ChangeState)
            {
                // Change State
                StateBase targetState;
                // On success the old state drops its transition and the new, now current state
                // starts entering with semiTransition false. The cast relies on the target's
                // template having reported StateType Transition.
                if (InternalTryCreateAndChangeState(stateTransition, out targetState))
                {
                    transitionState.TransitionCompleted(true);
                    TransitionState targetTransitionState = targetState as TransitionState;

                    // Start enter state
                    stateTransition.UpdateStatus(TransitionStatus.Enter);
                    targetTransitionState.OnEnterTransitionStart(false);
                }
                else
                {
                    // A failed change leaves the old state current, so it drops its transition and
                    // is told the change was aborted.
                    transitionState.TransitionCompleted(false);
                    transitionState.OnAbortTransition();
                }
                // Cleared whether or not the swap worked, so a forced transition does not repeat
                // the swap. From here on the Enter phase has to be fed by the current state.
                forcedStateTransition = null;

            }
            else if (stateTransition.Status == TransitionStatus.Enter)
            {
                // Enter, poll the current state
                if (transitionState.IsEnterTransitionDone())
                {
                    // In this phase transitionState is the new current state, since the swap has
                    // already happened.
                    transitionState.TransitionCompleted(true);
                    transitionState.OnEnterTransitionDone();
                }
            }
        }

        /// <summary>
        /// Enters a transition state from a normal state. There is no exit phase, so None moves
        /// straight to ChangeState and the swap happens in the same frame, after which the target
        /// starts entering with semiTransition true. A failed swap only clears the forced
        /// transition, with no abort call, because the old state is not a transition state.
        /// </summary>
        void ProcessSemiTransition(StateTransition stateTransition)
        {
            // Start state
            if (stateTransition.Status == TransitionStatus.None)
            {
                stateTransition.UpdateStatus(TransitionStatus.ChangeState);
            }
            if (stateTransition.Status == TransitionStatus.ChangeState)
            {
                // Change State
                StateBase targetState;
                if (InternalTryCreateAndChangeState(stateTransition, out targetState))
                {
                    TransitionState targetTransitionState = targetState as TransitionState;

                    // Start enter state
                    stateTransition.UpdateStatus(TransitionStatus.Enter);
                    targetTransitionState.OnEnterTransitionStart(true);
                }
                forcedStateTransition = null;
            }
            else if (stateTransition.Status == TransitionStatus.Enter)
            {
                // Enter, poll the current state
                TransitionState transitionState = currentState as TransitionState;
                if (transitionState.IsEnterTransitionDone())
                {
                    transitionState.TransitionCompleted(true);
                    transitionState.OnEnterTransitionDone();
                }
            }
        }

        /// <summary>
        /// Only a transition state whose transition has left None is aborted. A null result, a
        /// transition still at None, no current state or a non-transition current state all return
        /// without any call.
        /// </summary>
        private void CheckAbortTransition(StateTransition stateTransition)
        {
            if (stateTransition == null || stateTransition.Status == TransitionStatus.None ||
                currentState == null || currentState.StateType != StateType.Transition)
            {
                return;
            }
            TransitionState transitionState = currentState as TransitionState;
            transitionState.TransitionCompleted(false);
            transitionState.OnAbortTransition();
        }

        #endregion

        #region States

        /// <summary>
        /// Clones the named template under this object and keeps the clone inactive until a change
        /// makes it current, initialising it with OwnerState and the given transition. An existing
        /// name returns the existing instance untouched with a warning. A name with no template
        /// logs an error and returns null.
        /// </summary>
        public StateBase CreateState(string stateName, StateTransition stateTransition = null)
        {
            StateBase state;
            if (!states.TryGetValue(stateName, out state)) // Non existing state
            {
                StateBase stateTemplate = StateTemplateByName(stateName);
                if (stateTemplate) // Valid state template
                {
                    state = Instantiate<StateBase>(stateTemplate);
                    // Passing false keeps the template's local position, rotation and scale under
                    // the new parent instead of its world placement.
                    state.transform.SetParent(transform, false);
                    ActiveGameObjectManager.Instance.SetActive(state.gameObject, false);
                    state.Init(OwnerState, stateTransition);
                    states.Add(stateName, state);
                }
                else // No valid state template
                {
                    Debug.LogErrorFormat("[StateManager] State-Template '{0}' not found.", stateName);
                }
            }
            else // State already exists
            {
                Debug.LogWarningFormat("[StateManager] State '{0}' already exists.", stateName);
            }
            return state;
        }

        /// <summary>
        /// Removing the current state calls OnExit but not OnLeaving and leaves no current state,
        /// so the next state is entered with an empty previous name. The dictionary entry goes at
        /// once, so CreateState can make a fresh instance of the same name right away.
        /// </summary>
        public void DestroyState(string stateName)
        {
            // Delete it when created
            StateBase state;
            if (states.TryGetValue(stateName, out state))
            {
                if (state == currentState)
                {
                    currentState.OnExit();
                    currentState = null;
                }

                // Remove from dictionary
                states.Remove(stateName);
                // Destroy state's gameObject
                Destroy(state.gameObject);
            }
            else
            {
                Debug.LogWarningFormat("[StateManager] Failed to destroy state '{0}'. State doesn't exist.", stateName);
            }
        }

        /// <summary>
        /// Only queues the change, which runs on the next Update. A second call before then
        /// replaces the first.
        /// </summary>
        public void ForceCreateAndChangeState(string stateName, StateParams stateParams = null)
        {
            forcedStateTransition = new StateTransition(stateName, stateParams);
        }

        /// <summary>
        /// Swaps to an already created state. The old state gets OnLeaving with the new name and
        /// OnExit, then is deactivated. The new one is activated, then gets OnEntering with the old
        /// name and OnEnter with the transition's params. Returns false and changes nothing when
        /// the state is missing or already current.
        /// </summary>
        bool InternalChangeState(StateTransition stateTransition)
        {
            string stateName = stateTransition.StateName;
            StateBase nextState;
            if (TryGetState(stateName, out nextState))
            {
                if (nextState == currentState)
                {
                    Debug.LogWarningFormat("[StateManager] State '{0}' is already the current state.", stateName);
                    return false;
                }

                // Leaving the current State and switch to the next state if there is no current state
                //  in a transition both states are known
                string previousStateName = string.Empty;
                if (currentState)
                {
                    Fashionista.Helpers.DevLog.Print("StateManager", "OnExit '{0}'", currentState.StateName);

                    previousStateName = currentState.StateName;
                    currentState.OnLeaving(nextState.StateName);
                    currentState.OnExit();
                    ActiveGameObjectManager.Instance.SetActive(currentState.gameObject, false);
                }
                // Set new current state.
                currentState = nextState;
                ActiveGameObjectManager.Instance.SetActive(nextState.gameObject, true);

                Fashionista.Helpers.DevLog.Print("StateManager", "OnEnter '{0}'", nextState.StateName);
                nextState.OnEntering(previousStateName);
                nextState.OnEnter(stateTransition.StateParams);

                return true;
            }
            else
            {
                Debug.LogErrorFormat("[StateManager] Failed to change state to {0}. State doesn't exist.", stateName);
                return false;
            }
        }

        /// <summary>
        /// An existing state is re-initialised with the transition, and a missing one is created
        /// from its template with it. The result is true only when the state is present and the
        /// change succeeded. For example, asking for the current state's own name re-runs Init,
        /// then InternalChangeState warns and the call returns false.
        /// </summary>
        bool InternalTryCreateAndChangeState(StateTransition stateTransition, out StateBase state)
        {
            string stateName = stateTransition.StateName;
            bool stateExists = TryGetState(stateName, out state);

            if (stateExists)
            {
                state.Init(OwnerState, stateTransition);
            }
            else
            {
                state = CreateState(stateName, stateTransition);
                stateExists = state != null;
            }

            bool stateChanged = InternalChangeState(stateTransition);
            return stateExists && stateChanged;
        }

        bool InternalCreateAndChangeState(StateTransition stateTransition)
        {
            StateBase unusedState;
            return InternalTryCreateAndChangeState(stateTransition, out unusedState);
        }

        bool TryGetStateType(string stateName, out StateType stateType)
        {
            StateBase stateTemplate = StateTemplateByName(stateName);
            if (stateTemplate == null)
            {
                stateType = StateType.Normal;
                return false;
            }
            // Read through the template's StateBase component, so the type is that of the
            // template's own class, such as Transition for a TransitionState.
            stateType = stateTemplate.GetComponent<StateBase>().StateType;
            return true;
        }

        /// <summary>
        /// Linear search in array order where the first template with a matching StateName wins.
        /// StateTemplates must be assigned, since enumerating a null array throws.
        /// </summary>
        StateBase StateTemplateByName(string stateName)
        {
            foreach (var state in StateTemplates)
            {
                if (state.StateName == stateName)
                {
                    return state;
                }
            }
            return null;
        }

        /// <summary>
        /// Checks created instances only, not templates.
        /// </summary>
        public bool StateExists(string stateName)
        {
            return states.ContainsKey(stateName);
        }

        bool TryGetState(string stateName, out StateBase state)
        {
            return states.TryGetValue(stateName, out state);
        }

        #endregion
    }

}
