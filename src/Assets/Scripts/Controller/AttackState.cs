using UnityEngine;

/// <summary>
/// State of the monster's state machine: the monster fights the hero.
/// </summary>
public class AttackState : FSMState
{
    public AttackState(MonsterController npc, Transform t)
    {
    }

    public override void Reason(MonsterController npc)
    {
    }

    public override void Act(MonsterController npc)
    {
    }
}
