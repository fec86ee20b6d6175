/*
 * Maps the network request-type and role-action enums to the lowercase strings sent over the wire.
 * It does this through two static lookup tables and two getters. An enum value missing from a
 * table yields string.Empty rather than throwing, so an empty result is the only sign of an
 * unmapped key.
 */
using System.Collections.Generic;

public class NetDefine
{
	/// <summary>
	/// Only ROLE is mapped here, so any other request type returns an empty string.
	/// </summary>
	static Dictionary<EnumNetRequstType, string> dicNetRequsetType = new Dictionary<EnumNetRequstType, string> {
			{ EnumNetRequstType.ROLE, "role" }
		};

	/// <summary>
	/// The wire name is not always the enum name lowercased: MONTH_CARD maps to buy_month_card and
	/// SIGN_UP maps to signup.
	/// </summary>
	static Dictionary<EnumRoleAction, string> dicRoleActions = new Dictionary<EnumRoleAction, string> {
		{ EnumRoleAction.INIT, "init" },
		{ EnumRoleAction.UPDATE, "update" },
		{ EnumRoleAction.USE_SKILL, "use_skill" },
		{ EnumRoleAction.CHAT, "chat" },
		{ EnumRoleAction.RANK, "rank" },
		{ EnumRoleAction.PLAYER_INFO, "player_info" },
		{ EnumRoleAction.OFFLINE_REWARD, "offline_reward" },
		{ EnumRoleAction.SIGN_UP, "signup" },
		{ EnumRoleAction.REINCARN, "reincarn" },
		{ EnumRoleAction.RESET_SKILL_CD, "reset_skill_cd" },
		{ EnumRoleAction.GET_HOOK_DATA, "get_hook_data" },
		{ EnumRoleAction.START_HOOK, "start_hook" },
		{ EnumRoleAction.COMPLETE_HOOK, "complete_hook" },
		{ EnumRoleAction.GET_GAME_RANK, "get_game_rank" },
		{ EnumRoleAction.START_GAME_RANK, "start_game_rank" },
		{ EnumRoleAction.GET_GAME_RANK_AWARD, "get_game_rank_award" },
		{ EnumRoleAction.CHAT_BROADCAST, "chat_broadcast" },
		{ EnumRoleAction.MONTH_CARD, "buy_month_card" },
		{ EnumRoleAction.CHANGE_TRANSCRIPT_POWER, "change_transcript_power" },
		{EnumRoleAction.GET_ALTAR_PLUNDER_DATA, "get_altar_plunder_data"},
		{EnumRoleAction.GET_ALTAR_PLUNDER_RESULT, "get_altar_plunder_result"},
		{EnumRoleAction.Get_Mail, "get_mail" },
		{EnumRoleAction.Set_Mail_Award_State, "set_mail_award_state" },
		{EnumRoleAction.Set_Mail_Dispose_State, "set_mail_dispose_state" },
		{EnumRoleAction.Set_Mail_All_State, "set_mail_all_state" },
	};
	
	/// <summary>
	/// Checks ContainsKey before indexing so an unmapped key returns an empty string instead of
	/// raising KeyNotFoundException.
	/// </summary>
	public static string GetRequestType(EnumNetRequstType key)
	{
		if(dicNetRequsetType.ContainsKey(key)) {
			return dicNetRequsetType[key];
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Follows the same empty-on-miss rule as GetRequestType; for example, EnumRoleAction.CHAT
	/// gives "chat".
	/// </summary>
	public static string GetRoleAction(EnumRoleAction key) {
		if (dicRoleActions.ContainsKey(key)) {
			return dicRoleActions[key];
		}
		
		return string.Empty;
	}
}
