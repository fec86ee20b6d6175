using UnityEngine;

/// <summary>
/// State of the monster's state machine: the monster waits (a boss before its fight).
/// </summary>
public class IdleState : FSMState
{
    public IdleState(MonsterController npc, Transform t)
    {
        ID = StateID.Idle;
    }

    /// <summary>
    /// Once the boss fight has begun (the count down of ui_challage_start is over), the boss goes for the hero.
    /// </summary>
    public override void Reason(MonsterController npc)
    {
        if (GlobalManager.currentFightState != FightState.StartBoss)
        {
            npc.SetTransition(Transition.SearchHero);
        }
    }

    public override void Act(MonsterController npc)
    {
    }
}
