using UnityEngine;

/// <summary>
/// State of the monster's state machine: the monster dies.
/// </summary>
public class DieState : FSMState
{
    public DieState(MonsterController npc, Transform t)
    {
        ID = StateID.Dead;
    }

    public override void Reason(MonsterController npc)
    {
    }

    /// <summary>
    /// Once: the monster is dead (taps pass it by, blows no longer land) and goes (MonsterController.OnDead: the next
    /// monster comes, or the round is over).
    /// </summary>
    public override void Act(MonsterController npc)
    {
        if (npc.monsterState != MonsterState.Dead)
        {
            npc.monsterState = MonsterState.Dead;
            npc.isBeAtk = false;
            npc.OnDead();
        }
    }
}
