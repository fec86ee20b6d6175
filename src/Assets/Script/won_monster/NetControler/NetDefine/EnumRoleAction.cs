/// <summary>
/// Actions of the role request (NetDefine.GetRoleAction gives their names on the wire).
/// </summary>
public enum EnumRoleAction
{
    /// <summary>
    /// Numbered from 0 in order, so inserting a member renumbers every action that follows it.
    /// </summary>
    INIT,
    UPDATE,
    USE_SKILL,
    CHAT,
    RANK,
    PLAYER_INFO,
    OFFLINE_REWARD,
    SIGN_UP,
    REINCARN,
    RESET_SKILL_CD,
    GET_HOOK_DATA,
    START_HOOK,
    COMPLETE_HOOK,
    GET_GAME_RANK,
    START_GAME_RANK,
    GET_GAME_RANK_AWARD,
    CHAT_BROADCAST,
    MONTH_CARD,
    CHANGE_TRANSCRIPT_POWER,
    GET_ALTAR_PLUNDER_DATA,
    GET_ALTAR_PLUNDER_RESULT,
    Get_Mail,
    Set_Mail_Award_State,
    Set_Mail_Dispose_State,
    Set_Mail_All_State
}
