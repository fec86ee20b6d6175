using System.Collections.Generic;

/// <summary>
/// A state of the monster's state machine, with the transitions that leave it.
/// </summary>
public abstract class FSMState
{
    private readonly Dictionary<Transition, StateID> map = new Dictionary<Transition, StateID>();

    /// <summary>
    /// The id by which the transitions of the other states lead here.
    /// </summary>
    public StateID ID { get; protected set; }

    /// <summary>
    /// On the transition, the machine goes to the state id.
    /// </summary>
    public void AddTransition(Transition trans, StateID id)
    {
        map[trans] = id;
    }

    /// <summary>
    /// The state that the transition leads to from here; false when it does not leave this state.
    /// </summary>
    public bool GetOutputState(Transition trans, out StateID id)
    {
        return map.TryGetValue(trans, out id);
    }

    /// <summary>
    /// Decides whether the monster leaves the state.
    /// </summary>
    public abstract void Reason(MonsterController npc);

    /// <summary>
    /// What the monster does in the state.
    /// </summary>
    public abstract void Act(MonsterController npc);
}
