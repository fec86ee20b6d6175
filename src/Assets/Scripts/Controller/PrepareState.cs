using UnityEngine;

/// <summary>
/// State of the monster's state machine: the monster comes in, before it meets the hero.
/// </summary>
public class PrepareState : FSMState
{
    /// <summary>
    /// The monster meets the hero this near (inside the hero's reach of 2.5, HeroController.CheckMonsterPos).
    /// </summary>
    public const float MeetDistance = 2f;

    private readonly Transform pos;

    public PrepareState(MonsterController npc, Transform t)
    {
        ID = StateID.Run;
        pos = t;
    }

    /// <summary>
    /// Dead: it dies. A boss whose fight has not begun waits. Near the hero: it fights him and his blows land on it.
    /// </summary>
    public override void Reason(MonsterController npc)
    {
        if (ModuleManager.Instance.GetModule<MonsterModule>().GetMosnter(npc.ID) == null)
        {
            npc.SetTransition(Transition.FightFailure);
        }
        else if (npc.CompareTag("Boss") && GlobalManager.currentFightState == FightState.StartBoss)
        {
            npc.SetTransition(Transition.BossWaiting);
        }
        else if (pos.position.x - HeroController.Instance.transform.position.x < MeetDistance)
        {
            npc.isBeAtk = true;
            npc.SetTransition(Transition.MeetHero);
        }
    }

    public override void Act(MonsterController npc)
    {
        npc.OnRun();
    }
}
