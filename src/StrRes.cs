/// <summary>
/// Holds the game's fixed Chinese UI text as static arrays and constants: shortage and payment
/// error messages, level goal texts, character names, activity task lines, button labels, loading
/// text and the battle and enhance tutorial lines. Entries with {0} are format strings that callers
/// fill, such as a kill count or a loading percent. Arrays are read by position, so reordering
/// entries changes what callers show.
/// </summary>
public class StrRes {
	public static readonly string[] ErrMsgNoRes = new string[]{
		"金币不足","钻石不足","充值失败"
	};

	public static readonly string[] LevelDesc = new string[]{
		"顺利完成关卡。",
		"在体力消耗完前击杀{0}名敌人",
		string.Empty,
		string.Empty,
		string.Empty
	};

	public static readonly string[] CharaNameList = new string[]{
		"岚","雅之","风魔"
	};

	public static readonly string[] ActiveText = new string[]{
		"1.完成3次关卡 (+20)",
		"2.使用3次道具 (+10)",
		"3.升级1次角色 (+30)",
		"4.强化1次装备 (+20)",
		"5.扫荡1次关卡 (+20)"
	};

	public const string EnhanceText = "强化";
	public const string BuyText = "买入";
	public const string FullEnhanceText = "满级";
	public const string ErrMsgNoGold = "金币不足";
	public const string ErrMsgNoDiamond = "钻石不足";
	public const string ErrCharaNoLevel = "我身体里充满了力量!";
	public const string ErrMsgNoActPt = "我需要休息一会";

	public const string InfoGainItem = "购买了 {0} ";

	public static readonly string[] GMsgBattle = new string[]
	{
		"为了忍者村，你要奋起反抗邪恶的策划，保护我们的忍者世界。",
		"首先，我们来为你的忍者训练做一次总结。",
		"在空白处点击，可立即移动到此处",
		// 3
		"很好，记住及时移动，可以躲避很多危险。接下来我们学习如何攻击敌人",
		"攻击是最好的防守，在敌人出现的路径上划一条线。",
		"做得很好，这样就能攻击敌人了。",
		// 6
		"每次攻击都会消耗体力，要注意黄色体力条的变化。",
		"还要注意，敌人发动攻击时你去攻击他，你也会受伤。",
		// 8
		"一次攻击能同时攻击到两个以上的敌人，再来攻击一次，熟练操作"
	};

	public static readonly string GMsgEnhanceDesc = "这里可以强化角色，花一些钱来强化岚吧！";
	public static readonly string GMsgEnhance = "做的很好，只要不停强化角色就能获得更高的能力。装备也是可以强化的，记住咯！";

	public const string PressContinueText = "触摸继续";
	public const string MsgLoading = "玩命加载中...{0}%";
}
