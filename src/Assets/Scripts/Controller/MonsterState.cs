/// <summary>
/// State of a monster (MonsterController.monsterState); the field starts at 0, not dead.
/// </summary>
public enum MonsterState
{
    Dead = 1,
}
