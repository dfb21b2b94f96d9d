namespace Foundation.States
{
    public enum StateType
    {
        Normal,
        Transition
    }

    /// <summary>
    /// The steps of a transition: a fresh one has None (empty), a transition state then goes through Exit, ChangeState and Enter.
    /// </summary>
    public enum TransitionStatus
    {
        None,
        Exit,
        ChangeState,
        Enter
    }
}
