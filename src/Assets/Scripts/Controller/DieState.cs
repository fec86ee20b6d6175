using UnityEngine;

/// <summary>
/// State of the monster's state machine: the monster dies.
/// </summary>
public class DieState : FSMState
{
    public DieState(MonsterController npc, Transform t)
    {
    }

    public override void Reason(MonsterController npc)
    {
    }

    public override void Act(MonsterController npc)
    {
    }
}
