using UnityEngine;

/// <summary>
/// State of the monster's state machine: the monster fights the hero.
/// </summary>
public class AttackState : FSMState
{
    /// <summary>
    /// Knocked back this far from the hero, the monster runs at him again.
    /// </summary>
    public const float LeaveDistance = 3.5f;

    private readonly Transform pos;

    public AttackState(MonsterController npc, Transform t)
    {
        ID = StateID.BeAttacked;
        pos = t;
    }

    /// <summary>
    /// Dead: it dies. Knocked out of reach: the hero's blows no longer land on it, and it comes again.
    /// </summary>
    public override void Reason(MonsterController npc)
    {
        if (ModuleManager.Instance.GetModule<MonsterModule>().GetMosnter(npc.ID) == null)
        {
            npc.SetTransition(Transition.FightFailure);
        }
        else if (pos.position.x - HeroController.Instance.transform.position.x > LeaveDistance)
        {
            npc.isBeAtk = false;
            npc.SetTransition(Transition.SearchHero);
        }
    }

    /// <summary>
    /// The hero's blows drive it back.
    /// </summary>
    public override void Act(MonsterController npc)
    {
        npc.OnBackRun();
    }
}
