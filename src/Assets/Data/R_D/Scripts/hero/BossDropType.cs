/// <summary>
/// Kinds of boss drop (HeroModule.OnBossDrop); the debris values are also the drop icon ids of Utilities.InitializeObj.
/// </summary>
public enum BossDropType
{
    Diamond = 1,
    PowerCrystal = 2,
    DebrisThunder = 3,
    DebrisEarth = 4,
    DebrisFlame = 5,
    DebrisLife = 6,
    DebrisIce = 7
}
