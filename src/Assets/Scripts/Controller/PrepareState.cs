using UnityEngine;

/// <summary>
/// State of the monster's state machine: the monster comes in, before it meets the hero.
/// </summary>
public class PrepareState : FSMState
{
    public PrepareState(MonsterController npc, Transform t)
    {
    }

    public override void Reason(MonsterController npc)
    {
    }

    public override void Act(MonsterController npc)
    {
    }
}
