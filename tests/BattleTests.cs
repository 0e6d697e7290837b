using System;
using Xunit;

// The two battles from the base, run from the program's start against the server stand-in: a battle against another
// player's base (multiplayer) and one on the first NPC map (single play), each won, back at the base, and what the
// server keeps of it.
[Collection("Engine")]
public class BattleTests : StartTestBase
{
	const string Spoils = Anchor + "/Result/Page2/SpoilsUI/";
	const string Result = Anchor + "/Result";
	const string Info = Information + "/";
	const int DropNum = 10;
	readonly string m_sPrefs, m_sOtherPrefs;

	public BattleTests()
	{
		m_sPrefs = NewPrefs();
		m_sOtherPrefs = NewPrefs();
	}

	// In the battle scene: the knights dropped one touch each at the enemy's left edge, the battle run until the
	// knights have taken the base (about 1450 frames), the result read and left with its back button.
	static string Battle()
	{
		return "frames 300\n" + Drop(DropNum) + "frames 1600\nlabels " + Result + "\n"
			+ "tap " + Result + "/Page2/BackBtn InuOnButtonClick " + Result + "\nframes 600\nscene\nlabels " + Information + "\n";
	}

	[Fact]
	public void BattleAgainstAnotherPlayersBaseIsWonAndTheServerKeepsLogAndLoot()
	{
		Run(m_sOtherPrefs, FirstStart("Guard"));
		string sOut = Run(m_sPrefs, FirstStart("Hero"), Army(DropNum, 500), "frames 300\n"
			+ "tap " + TopMenu + "BattleBtn InuOnButtonClick\nframes 10\n"
			+ "tap " + TopMenu + "MultiPlayBtn InuOnButtonClick\nframes 10\n"
			+ "tap " + Anchor + "/RentalMenu/Window/SkipBtn InuOnButtonClick " + Anchor + "/RentalMenu\n" + Battle()
			+ "tap " + TopMenu + "ReplayBtn InuOnButtonClick\nframes 90\n"
			+ "tap " + Anchor + "/BattleLogSelectMenu/Button/Offense/Button InuOnButtonClick " + Anchor + "/BattleLogSelectMenu\nframes 30\n"
			+ "labels " + Anchor + "/BattleLogSelectMenu/List\n");
		// The other player's base taken whole: hero points for a perfect win, and a share of its mana and resource.
		Assert.Contains(Spoils + "00_HeroLevel/getValue: 30", sOut);
		Assert.Contains(Spoils + "04_Mana/getValue: 125", sOut);
		Assert.Contains(Spoils + "05_Resource/getValue: 34", sOut);
		// Back at the base, as the server keeps it: the spoils added, the 50 gold of the search paid.
		Assert.Contains("scene: MapEditor", sOut);
		Assert.Contains(Info + "GoldUI/Num: 450", sOut);
		Assert.Contains(Info + "ManaNumUI/Num: 625", sOut);
		Assert.Contains(Info + "ResourceNumUI/Num: 103", sOut);
		Assert.Contains(Info + "HeroLevelUI/Num: 130", sOut);
		// The server's battle log, in the attacker's list of attacks.
		const string Log = Anchor + "/BattleLogSelectMenu/List/Grid/item000/";
		Assert.Contains(Log + "NamePlate/Name: Guard", sOut);
		Assert.Contains(Log + "Result/ConquestValue: 100%", sOut);
		Assert.Contains(Log + "PlayerInfoWindow/Mana/Label: 125", sOut);
		// The defender's next start: the base with what was taken away.
		string sDefender = Run(m_sOtherPrefs, "frames 800\nlabels " + Information + "\n");
		Assert.Contains(Info + "ManaNumUI/Num: 375", sDefender);
		Assert.Contains(Info + "ResourceNumUI/Num: 35", sDefender);
	}

	[Fact]
	public void NpcMapIsWonAndTheServerKeepsItsResult()
	{
		// Two knights more than are dropped, so that the battle menu opens again afterwards.
		string sOut = Run(m_sPrefs, FirstStart("Hero"), Army(DropNum + 2, 0), "frames 300\n" + SingleMap
			+ SingleMapOk + Battle()
			+ "frames 30\n" + SingleMap);
		Assert.Contains("scene: MapEditor", sOut);
		int iBack = sOut.IndexOf("scene: MapEditor");
		string sBefore = sOut.Substring(0, iBack), sAfter = sOut.Substring(iBack);
		// The first map's spoils, all of them taken.
		Assert.Contains(SingleMapMenu + "/Infomation/GoldUI/Num: 300", sBefore);
		Assert.Contains(Spoils + "03_Gold/getValue: 300", sBefore);
		Assert.Contains(Spoils + "04_Mana/getValue: 300", sBefore);
		Assert.Contains(Spoils + "05_Resource/getValue: 10", sBefore);
		// Back at the base with them (a new player's 0 gold, 500 mana, 69 resource before).
		Assert.Contains(Info + "GoldUI/Num: 300", sAfter);
		Assert.Contains(Info + "ManaNumUI/Num: 800", sAfter);
		Assert.Contains(Info + "ResourceNumUI/Num: 79", sAfter);
		// The server keeps the map's result: nothing left to take there.
		Assert.Contains(SingleMapMenu + "/Infomation/GoldUI/Num: 0", sAfter);
		Assert.Contains(SingleMapMenu + "/Infomation/ManaNumUI/Num: 0", sAfter);
	}

	// The first NPC map's arrow tower shoots the one knight dropped: its arrows (their own effect class) hit.
	[Fact]
	public void NpcMapsTowerShootsTheDroppedKnight()
	{
		Run(m_sPrefs, FirstStart("Hero"), Army(1, 0), "frames 300\n" + SingleMap
			+ SingleMapOk + "frames 300\n"
			+ Drop() + "frames 240\n");
		CharaBaseClass pKnight = CharacterManager.Instance.GetChara(CharacterType.PC_KNIGHT, 0);
		Assert.True(pKnight.GetHitPoint() < pKnight.GetMaxHitPoint(), pKnight.GetHitPoint() + " of " + pKnight.GetMaxHitPoint());
	}
}
