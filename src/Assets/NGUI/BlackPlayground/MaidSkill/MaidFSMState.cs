using System.Collections.Generic;

/// <summary>
/// A state of the maid's state machine, with the transitions that leave it.
/// </summary>
public abstract class MaidFSMState
{
    private readonly Dictionary<MaidTransition, MaidStateID> map = new Dictionary<MaidTransition, MaidStateID>();

    /// <summary>
    /// The id by which the transitions of the other states lead here.
    /// </summary>
    public MaidStateID ID { get; protected set; }

    /// <summary>
    /// On the transition, the machine goes to the state id.
    /// </summary>
    public void AddTransition(MaidTransition trans, MaidStateID id)
    {
        map[trans] = id;
    }

    /// <summary>
    /// The state that the transition leads to from here; false when it does not leave this state.
    /// </summary>
    public bool GetOutputState(MaidTransition trans, out MaidStateID id)
    {
        return map.TryGetValue(trans, out id);
    }

    /// <summary>
    /// Decides whether the maid leaves the state.
    /// </summary>
    public abstract void Reason(Maid maid);

    /// <summary>
    /// What the maid does in the state.
    /// </summary>
    public abstract void Act(Maid maid);
}
