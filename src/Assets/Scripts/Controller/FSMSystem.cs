using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The monster's state machine.
/// </summary>
public class FSMSystem
{
    private readonly List<FSMState> states = new List<FSMState>();

    public FSMState CurrentState { get; private set; }

    /// <summary>
    /// Adds a state; the first one added is the state the machine starts in.
    /// </summary>
    public void AddState(FSMState s)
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
    public void PerformTransition(Transition trans)
    {
        StateID id;
        if (!CurrentState.GetOutputState(trans, out id))
        {
            Debug.LogError("FSM: state " + CurrentState.ID + " has no transition " + trans);
            return;
        }
        CurrentState = states.Find(s => s.ID == id);
    }
}
