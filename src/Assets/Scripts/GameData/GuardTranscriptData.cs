using System.Collections.Generic;

public class GuardTranscriptData
{
	//挑战英雄守护副本每日消耗体力
	public int ConsumePower{
		set;
		get;
	}

	//基础 无 魔将碎片C，每魔将碎片C/魔将碎片C权重递增 最终数值为 此基础值
	public int BasicFragmentC{
		set;
		get;
	}

	//挑战英雄守护消耗体力最大值
	public int MaxPowerValue{
		set;
		get;
	}

	//挑战英雄守护副本每日最大次数 集合一次重置自动挑战
	public int MaxChallengeCount{
		set;
		get;
	}

	//挑战英雄守护副本(镜像)最大等级
	public int MaxTranscriptLv{
		set;
		get;
	}

	//重置体力 钻石花费
	public int PowerBasicDiamond{
		set;
		get;
	}

	//重置次数 钻石花费
	public int ChallengeBasicDiamond{
		set;
		get;
	}
		


	//难度降低/升高 属性比例
	public float HardAmplification{
		// The only float here. Every other setting is a whole number.
		set;
		get;
	}
		

	//基础小怪英雄碎片A
	public int SmallHardFragmentA{
		set;
		get;
	}
		

	//英雄守护关卡 奖励免除回合数
	public int GuardDesribeDropRound{
		set;
		get;
	}

	/// <summary>
	/// Created empty with the object, so callers can add entries without a null check. Adding a
	/// duplicate key with Add throws ArgumentException.
	/// </summary>
	public  Dictionary<int,TranscriptDiffData> TranscriptDiffcultDic = new Dictionary<int, TranscriptDiffData>();
	public GuardTranscriptData()
	{
		
	}
}

public class TranscriptDiffData{
	//难度等级
	public int Lv{
		set;
		get;
	}

	//难度描述
	public string HardDes{
		set;
		get;
	}

	public TranscriptDiffData()
	{
	}
}


public class GuardBgIcon{
	//最小等级
	public int MinLv{
		set;
		get;
	}

	//最大等级
	public int MaxLv{
		set;
		get;
	}

	public string BgSpritePath{
		set;
		get;
	}

	public GuardBgIcon()
	{
	}
}
