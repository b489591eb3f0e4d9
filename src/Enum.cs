using UnityEngine;

/// <summary>
/// Serializable enums can be chosen in the inspector; adding or reordering members changes stored
/// values.
/// </summary>
[System.Serializable]
public enum CheckItem
{
    /// <summary>
    /// What a condition measures; CheckMark picks how it is compared.
    /// </summary>
    CharaLv,
    Money,
    NodeState,
    EventState,
    ItemCount,
    HaveWeapon,
    NodeMenuShowCt
}

[System.Serializable]
public enum CheckMark
{
    Small,
    SmallEqual,
    Big,
    BigEqual,
    Equal,
    NotEqual
}

[System.Serializable]
public enum EventEnum
{
    /// <summary>
    /// Stored by number, so new events go at the end.
    /// </summary>
    Talk,
    GetItem,
    GetWeapon,
    OpenNode,
    GetSkill,
    OpenWay,
    CloseWay,
    ShopWeapon,
    CloseNode,
    ShowParticle,
    HideParticle,
    LanAwake,
    LostMoney,
    LostItem,
    ShopItem,
    TeleportTo,
	AddSkillSlot,
}

[System.Serializable]
public enum EventCheckTime
{
    GetinNode,
    PassLevel,
    CompleteLevel
}

public enum GuideStep
{
    None,
    GuideScenario,
    GuideMapMove,
    GuideGoLevel,
    GuideBattleMove,
    GuideDemoSlide,
    GuideDemoDoubleKill,
    GuideReturnMain,
    GuideEnhanceChara,
    /// <summary>
    /// Count of steps, not a real step.
    /// </summary>
    StepCount,
}

public enum Gender
{
	UNKNOW,
	MALE,
	FEMALE
};

public enum GameCmd
{
	CharaAppear,
	ObjectAppear,
	ItemAppear,
}

[System.Serializable]
public struct Cmd
{
	public GameCmd cmd;
	public Vector3 pos;
	public Quaternion rot;
	public int param;
	public float force;
}

/// <summary>
/// StageMgr.GameResult values from Win up are cleared stages: 11, 12 and 13 by stars.
/// </summary>
public enum GameOverType
{
    Win = 11
}

/// <summary>
/// Curve types of GD.GetInterRate, numbered after its own types 0 to 3.
/// </summary>
public enum EaseCurve
{
    InOutCubic = 4
}

/// <summary>
/// Indices into SoundMnger.seList, beside the enemy death sounds 25 and 27.
/// </summary>
public enum SoundName
{
    sndPuff = 26,
    sndRunDown = 28
}

/// <summary>
/// Indices into SoundMnger.seList, as ints for PlaySoundEffect.
/// </summary>
public static class SE
{
    public const int PBall_hithard = 24;
}
