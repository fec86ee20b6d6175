/// <summary>
/// Kinds of equipment effect, the "effectId" of the equipment data.
/// </summary>
public enum EquipmentEffect
{
    EquipAtk,
    HeroAtk,
    HeroAtkSpeed,
    TapAtk,
    TapCritProbability,
    TapCritAtkProbability,
    GoldDrop
}
