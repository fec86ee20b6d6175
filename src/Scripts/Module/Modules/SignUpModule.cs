/*
 * Loads the daily sign-in reward table from a JSON resource and grants the next day's reward when
 * GetSignUpReward is called. The day counter lives in the NetMessageStation sign-up table.
 * GetSignUpReward advances it, marks sign-in unavailable, applies the first non-zero reward kind
 * for that day, notifies the server, and opens the reward panel with the amount as text. Gold
 * rewards scale with equipment attack and with the current stage's total blood and gold.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using BigIntegerLibrary;

/// <summary>
/// One row of the sign-in table; fields missing from the JSON stay 0 or null.
/// </summary>
public struct SignUpReward
{
    public int Id { get; set; }
    public int Diamond{ get; set; }
    public int Gold { get; set; }
    public int StrengthCrystallization { get; set; }
    public int PieceselEments { get; set; }
    public string RewardSpriteName { get; set; }
}

public class SignUpModule : BaseObject {

    private Dictionary<int, SignUpReward> signupReward = new Dictionary<int, SignUpReward>();

    public SignUpModule()
    {
        AutoRegisterToModuleManager = true;
    }

    public Dictionary<int, SignUpReward> SignUpReward
    {
        get
        {
            return signupReward;
        }
    }

    /// <summary>
    /// Not cached: each access reads NetMessageStation.SignupDataTable anew.
    /// </summary>
    public SignUpDataTable SignupDataTable
    {
        get
        {
            return NetMessageStation.Instance.SignupDataTable;
        }
    }

    protected override void OnLoad()
    {
        LoadLocalData();
    }
    private void LoadLocalData()
    {
        TextAsset info = Resources.Load("data/signup_reward_list") as TextAsset;
        string StrData = info.text;
        JsonData jsondata = JsonMapper.ToObject(StrData);

        // The file must be a top-level JSON array; otherwise an error is logged and the table
        // stays empty.
        if (jsondata == null || !jsondata.IsArray)
        {
            Debug.LogError("SignUpModule.cs : initRewardData Error");
            return;
        }
        JsonData tmpData = null;
        for (int i=0;i<jsondata.Count;i++)
        {
            tmpData = jsondata[i];
            SignUpReward rewardData;

            rewardData = new SignUpReward();

            if (tmpData.Keys.Contains("id"))
            {
                // LitJson's explicit int conversion expects an integer JSON value, so fields
                // written as strings or decimals throw here.
                rewardData.Id = (int)tmpData["id"];
            }
            if (tmpData.Keys.Contains("gold"))
            {
                rewardData.Gold = (int)tmpData["gold"];
            }
            if (tmpData.Keys.Contains("diamond"))
            {
                rewardData.Diamond = (int)tmpData["diamond"];
            }
            if (tmpData.Keys.Contains("pieceselements"))
            {
                rewardData.PieceselEments = (int)tmpData["pieceselements"];
            }
            if (tmpData.Keys.Contains("crystal"))
            {
                rewardData.StrengthCrystallization = (int)tmpData["crystal"];
            }
            if (tmpData.Keys.Contains("rewardname"))
            {
                rewardData.RewardSpriteName = tmpData["rewardname"].ToString();
            }

            // Keyed by day number; a repeated id makes Add throw.
            signupReward.Add(rewardData.Id,rewardData);
        }

    }

    public void GetSignUpReward()
    {
        // The next day is total + 1; e.g. after 3 signed days the day-4 row is used. The table is
        // advanced and sign-in disabled before the reward lookup, so a missing row for that day
        // throws after the counter has already moved.
        int tdy = SignupDataTable.SignUpTotalDay+ 1;
        SignupDataTable.SetSignUpDay(tdy);
        SignupDataTable.SetIsCanSignUp(0);
        string reward = string.Empty;
        // Only the first positive kind, in the order gold, diamond, pieces, crystal, is granted. A
        // row with all four at zero returns without contacting the server or showing the panel.
        if (signupReward[tdy].Gold > 0)
        {
            reward=addGold(tdy, reward);
        }
        else if (signupReward[tdy].Diamond > 0)
        {
            reward=addDiamond(tdy, reward);
        }
        else if (signupReward[tdy].PieceselEments > 0)
        {
            reward=addPieceselEments(tdy,reward);
        }
        else if (signupReward[tdy].StrengthCrystallization > 0)
        {
            reward=addStrengthCrystallization(tdy, reward);
        }
        else
        {
            return;
        }
        SendSuccessRequestToServe();
        // The reward panel opens only if it is not already present, and is parented under the main
        // UI.
        if (UIManager.Instance.GetUIObject(EnumUIType.ui_signupaward_panel) == null)
        {
            Debug.Log("reward  :" + reward);
            UIManager.Instance.OpenUI(EnumUIType.ui_signupaward_panel, typeof(UISignUpReward), reward);
            UIManager.Instance.GetUIObject(EnumUIType.ui_signupaward_panel).gameObject.transform.parent = UIManager.Instance.GetUIObject(EnumUIType.ui_main).transform;
        }
    }

    private void SendSuccessRequestToServe()
    {
        JsonData data = makeSignUpRequestData();
        string messageType = NetDefine.GetRequestType(EnumNetRequstType.ROLE);
        string messageAction = NetDefine.GetRoleAction(EnumRoleAction.SIGN_UP);
        NetMessageBuilder builder = new NetMessageBuilder(messageType, messageAction, data);
        string jsonStr = builder.ToJson();
        Notification notification = new Notification("signup", this, jsonStr,"tcp");
        notification.Send(true);
        Debug.Log("发送签到成功的请求");
    }

    private JsonData makeSignUpRequestData()
    {

        StringBuilder dataStr = new StringBuilder();
        JsonWriter writer = new JsonWriter(dataStr);
        writer.WriteObjectStart();

        // The payload is the empty object {}, so the message carries only its type and action.
        writer.WriteObjectEnd();
        return JsonMapper.ToObject(dataStr.ToString());
    }

    private string addGold(int day, string reward)
    {
        BigInteger atk = ModuleManager.Instance.GetModule<RoleEquipmentModule>().EquipTotalAtk;
        Debug.Log("签到英雄攻击力： " + atk);
        BigInteger tb = ModuleManager.Instance.GetModule<RoundModule>().Current_TotalBlood;
        Debug.Log("签到关卡总血量： " + tb);
        BigInteger tg = ModuleManager.Instance.GetModule<RoundModule>().CurrentRound_TotalGold;
        Debug.Log("签到关卡总金币： " + tg);
        // Gold*3600/3 is computed as int first: Gold 2 gives 2400. With atk 50 and tb 1000, 50 ×
        // 2400 ÷ 1000 = 120, which is floored at 1 below and then multiplied by tg 30 to give 3600
        // gold.
        BigInteger add = atk * (signupReward[day].Gold*3600 / 3) / tb;

        // Keeps the reward at no less than one stage's total gold when attack is low relative to
        // total blood.
        if (add < 1)
        {
            add = 1;
        }

        BigInteger addgold = add * tg;

        ModuleManager.Instance.GetModule<HeroModule>().AddHeroGold(addgold);
        Debug.Log("签到获得金币： " + addgold);
        reward = SpecialNumber.ToScientificNotation(addgold);
        //添加金币增加计数
        Dictionary<string, object> Table = new Dictionary<string, object>();
        Table.Add("签到天数", day.ToString());
        Table.Add("每日签到获得金币", reward);
        TalkingDataSDK.OnEvent("增加金币", Table);
        return reward;
    }

    private string addDiamond(int day, string reward)
    {
        ModuleManager.Instance.GetModule<HeroModule>().AddDiamond(signupReward[day].Diamond);
        Debug.Log("签到奖励的钻石为：  " + signupReward[day].Diamond);
        reward = signupReward[day].Diamond.ToString();

        TalkingDataSDK.OnReward(signupReward[day].Diamond,"签到奖励");
        return reward;
    }

    private string addPieceselEments(int day, string reward)
    {
       // Random.Range with int arguments excludes the upper bound, so result is 3 to 7; it is
       // passed as OnBossDrop's first argument alongside the configured count.
       int result= UnityEngine.Random.Range(3, 8);
       ModuleManager.Instance.GetModule<HeroModule>().OnBossDrop(result, signupReward[day].PieceselEments);
        Debug.Log("签到奖励的女仆碎片为：  " + signupReward[day].PieceselEments);
        reward = signupReward[day].PieceselEments.ToString();
        return reward;
    }

    private string addStrengthCrystallization(int day, string reward)
    {
        // Added straight to the property; unlike gold and diamond, no HeroModule method is called.
        ModuleManager.Instance.GetModule<HeroModule>().PowerCrystal +=signupReward[day].StrengthCrystallization;
        Debug.Log("签到奖励的力量结晶为：  " + signupReward[day].StrengthCrystallization);
        reward = signupReward[day].StrengthCrystallization.ToString();
        Dictionary<string, object> tab = new Dictionary<string, object>();
        tab.Add("SignDay", day.ToString());
        tab.Add("Type", "签到奖励");
        tab.Add("PowerCrystal", reward);
        TalkingDataSDK.OnEvent("AddPowerCrystal", tab);
        return reward;
    }
}
