/*
 * Names the local notifications, grouped by comment into fight scene, hero and currency, maid, and
 * skill and miracle events; MessageController pairs senders with listeners by the name string.
 */
namespace MessageTypes
{
    /// <summary>
    /// Names of local notifications (sent with MessageController under ToString()).
    /// </summary>
    public enum LocalMessageType
    {
        /// <summary>
        /// Members carry no explicit numbers, so inserting one shifts the numbers after it.
        /// Renaming a member changes its notification name for every sender and listener.
        /// </summary>
        CC_LOAD_Fight,
        LanguageChanged,

        // fight scene
        Game_FightScene_InitMonster,
        Game_FightScene_InitBoss,
        SupplementMonster,
        Game_FightScene_MonsterBAttacked,
        Game_FightScene_MonBAttackByTx,
        Game_FightScene_MonBAttackByCritTx,
        Game_FightScene_UpdateCPoint,
        Game_FightScene_CRoundOver,
        Game_FightScene_ChallengeBtn,
        Game_FightScene_ChallengeBossLose,
        OnRoundIdChanged,
        OnReincarn,

        // hero and currencies
        HeroAtk,
        AtkuiAdd,
        Tapatk,
        GoldUIAdd,
        Diamond,
        PowerCrystal,
        Game_Refresh_Crystal,
        EnergyPoint,
        MonthCard,
        ResetSkillCount,
        SecKillCount,
        FightBossLengthenTimeCount,
        Omnipotent_Debris,

        // maids
        Maid_DebrisThunder_Change,
        Maid_DebrisEarth_Change,
        Maid_DebrisFlame_Change,
        Maid_DebrisLife_Change,
        Maid_DebrisIce_Change,
        Maid_Icon_Change,

        // skills and miracles
        AuxSkill_Start,
        AuxSkill_Over,
        AuxSkillUI_Refresh,
        Miracle_Refresh,
    }
}
