using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The maid's state machine.
/// </summary>
public class FSMSystemMaid
{
    private readonly List<MaidFSMState> states = new List<MaidFSMState>();

    public MaidFSMState CurrentState { get; private set; }

    /// <summary>
    /// Adds a state; the first one added is the state the machine starts in.
    /// </summary>
    public void AddState(MaidFSMState s)
    {
        if (CurrentState == null)
        {
            CurrentState = s;
        }
        states.Add(s);
    }

    /// <summary>
    /// Goes to the state that the transition leads to from the current state.
    /// </summary>
    public void PerformTransition(MaidTransition trans)
    {
        MaidStateID id;
        if (!CurrentState.GetOutputState(trans, out id))
        {
            Debug.LogError("maid FSM: state " + CurrentState.ID + " has no transition " + trans);
            return;
        }
        CurrentState = states.Find(s => s.ID == id);
    }
}
