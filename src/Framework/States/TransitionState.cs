/*
 * Base for states that take part in phased transitions. It reports StateType Transition and
 * returns its held transition from UpdateTransition until TransitionCompleted clears it. The
 * virtual hooks only log and report done at once, so without overrides each phase finishes in the
 * frame it is polled.
 */
using UnityEngine;

namespace Foundation.States
{
    /// <summary>
    /// A StateBase base class with basic virtual transition methods.
    /// </summary>
    public class TransitionState : StateBase
    {
        public override StateType StateType
        {
            get { return Foundation.States.StateType.Transition; }
        }

        protected override StateTransition UpdateTransition()
        {
            return stateTransition;
        }

        #region TransitionState methods

        /// <summary>
        /// Clears the held transition whatever success is, so later calls to UpdateTransition
        /// return null.
        /// </summary>
        public void TransitionCompleted(bool success)
        {
            stateTransition = null;
        }

        /// <summary>
        /// True only while a transition is held and has been started, that is, moved past None.
        /// </summary>
        protected bool IsTransitioning()
        {
            return stateTransition != null && stateTransition.Status != TransitionStatus.None;
        }

        #endregion

        #region virtual methods

        public virtual void OnExitTransitionStart()
        {
            Debug.Log("OnExitTransitionStarted " + StateName);
        }

        /// <summary>
        /// An override can return false to keep the exit phase open, and the manager asks again
        /// each frame.
        /// </summary>
        public virtual bool IsExitTransitionDone()
        {
            Debug.Log("IsExitTransitionDone " + StateName);
            return true; // Done
        }

        public virtual void OnExitTransitionDone()
        {
            Debug.Log("OnExitTransitionDone " + StateName);
        }

        /// <summary>
        /// semiTransition is true when the state is entered from a normal state, where no exit
        /// phase ran.
        /// </summary>
        public virtual void OnEnterTransitionStart(bool semiTransition)
        {
            Debug.Log("OnEnterTransitionStart " + StateName);
        }

        public virtual bool IsEnterTransitionDone()
        {
            Debug.Log("IsEnterTransitionDone " + StateName);
            return true; // Done
        }

        public virtual void OnEnterTransitionDone()
        {
            Debug.Log("OnEnterTransitionDone " + StateName);
        }

        public virtual void OnAbortTransition()
        {
            Debug.LogWarning("OnAbortTransition " + StateName);
        }

        #endregion
    }
}
