using UnityEngine;

/// <summary>
/// State of the monster's state machine: the monster waits (a boss before its fight).
/// </summary>
public class IdleState : FSMState
{
    public IdleState(MonsterController npc, Transform t)
    {
    }

    public override void Reason(MonsterController npc)
    {
    }

    public override void Act(MonsterController npc)
    {
    }
}
