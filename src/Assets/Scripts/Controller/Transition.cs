/// <summary>
/// Transitions of the monster FSM.
/// </summary>
public enum Transition
{
    BossWaiting,
    MeetHero,
    FightFailure,
    SearchHero,
}
