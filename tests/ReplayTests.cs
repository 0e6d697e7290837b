using System;
using Xunit;

// The defender's side of a battle against its base, from the program's start: the defense result on the next start,
// and the recovery battle from the battle log (the logged attack played again against the defender's base).
[Collection("Engine")]
public class ReplayTests : StartTestBase
{
	const string Result = Anchor + "/Result";
	const string LogMenu = Anchor + "/BattleLogSelectMenu";
	const string Item = LogMenu + "/List/Grid/item000";
	const string Recovery = Anchor + "/RecoveryMenu";
	const string Info = Information + "/";
	readonly string m_sPrefs, m_sOtherPrefs;

	public ReplayTests()
	{
		m_sPrefs = NewPrefs();
		m_sOtherPrefs = NewPrefs();
	}

	// The attacker's knights (as BattleTests arranges them), dropped one touch each, the base taken and left.
	static string Attack()
	{
		string sInput = "frames 300\ntap " + TopMenu + "BattleBtn InuOnButtonClick\nframes 10\n"
			+ "tap " + TopMenu + "MultiPlayBtn InuOnButtonClick\nframes 10\n"
			+ Tap(Anchor + "/RentalMenu/Window/SkipBtn", Anchor + "/RentalMenu") + "frames 300\n" + Drop(10);
		return sInput + "frames 1600\n" + Tap(Result + "/Page2/BackBtn", Result) + "frames 600\n";
	}

	// The defender sees the attack on the next start, and fights it again from the log with a rental hero (the one
	// at the attacker's hero base), not dropped. The attacker takes the loot again, so nothing is won back: the base
	// keeps what the attack left, and no hero points are lost twice.
	[Fact]
	public void RecoveryBattleFromTheDefenseLogWinsBackOnlyWhatTheAttackerDidNotTakeAgain()
	{
		Run(m_sOtherPrefs, FirstStart("Guard"));
		Run(m_sPrefs, FirstStart("Hero"), HeroBase, Army(10, 500), Attack());
		const string Defense = Anchor + "/Defense(Clone)", Ranking = Anchor + "/RankingAnnounce(Clone)";
		const string OpenLog = "tap " + TopMenu + "ReplayBtn InuOnButtonClick\nframes 90\n";
		string sOut = Run(m_sOtherPrefs, NextStart + "labels " + Defense + "\n"
			+ Tap(Defense + "/Result/Btn", Defense) + "frames 30\n" + Tap(Ranking + "/Result/Btn", Ranking) + "frames 30\n"
			+ OpenLog + Tap(Item + "/PlayerInfomation", Item) + "frames 60\n"
			+ Tap(Anchor + "/ProfileMenu/Window/CloseBtn", Anchor + "/ProfileMenu") + "frames 30\n"
			+ OpenLog + Tap(LogMenu + "/Window/CloseBtn", LogMenu)
			+ "frames 60\nlabels " + Anchor + "/ProfileMenu\n"
			+ OpenLog + Tap(Item + "/Recovery", Item) + "frames 60\n"
			+ Tap(Recovery + "/Window/Hero", Recovery) + "frames 5\n" + Tap(Recovery + "/Hero/List/Grid/item000", Recovery)
			+ "frames 5\n" + Tap(Recovery + "/SetList/OkBtn", Recovery) + "frames 1700\nscene\nlabels " + Result + "\n"
			+ Tap(Result + "/Page3/BackBtn", Result) + "frames 600\nscene\nlabels " + Information + "\n");
		// The defense result: the attacker, and the hero points before and after.
		Assert.Contains(Defense + "/Result/Window/List/Grid/item000/Name/Label: Hero", sOut);
		Assert.Contains(Defense + "/Result/Rank/AddNum: ( -30 )", sOut);
		// The battle log, closed after a row's profile was seen there, leaves no empty profile open.
		Assert.DoesNotContain(Anchor + "/ProfileMenu/", sOut);
		// The recovery battle's result: the attacker took all of it again, nothing won back.
		Assert.True(sOut.Contains("scene: Battle"), sOut);
		Assert.Contains(Result + "/Page3/Offense/01_Mana/getValue: 125", sOut);
		Assert.Contains(Result + "/Page3/Offense/01_Mana/ResultNum: ±0", sOut);
		// The summary page shows how much of the base was taken.
		Assert.Contains(Result + "/Page3/ConquestUI/Num: 100", sOut);
		// Back at the base, as the server keeps it: what the attack left (500 mana, 69 resource, 100 points before).
		string sBase = sOut.Substring(sOut.IndexOf("scene: MapEditor"));
		Assert.Contains(Info + "ManaNumUI/Num: 375", sBase);
		Assert.Contains(Info + "ResourceNumUI/Num: 35", sBase);
		Assert.Contains(Info + "HeroLevelUI/Num: 70", sBase);
	}
}
