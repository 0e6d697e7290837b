using System;
using Xunit;

// Heroes from the base: a player builds a hero base, employs a hero there, and another player finds that hero among
// the heroes to rent before a battle against another player's base.
[Collection("Engine")]
public class HeroesTests : StartTestBase
{
	const string Plate = Anchor + "/RentalMenu/List/Grid/item000/";

	// The rank the hero would have won in battles (its experience on the result page), uploaded in the 10-second cycle
	// of FacilityAutoUpload, standing for the battles it would take to win it.
	static readonly Action RankUp = delegate
	{
		CharacterManager.Instance.AddUnitLevel(CharacterType.HERO_MASTERKNIGHT);
		FacilityAutoUpload.Instance.AddSyncUnitSaveData();
	};

	// The experience the hero would have won in earlier battles, 5 short of its next rank, uploaded in the cycle.
	static readonly Action Experienced = delegate
	{
		GlobalVariable.Instance.GetPossessHeroData(CharacterType.HERO_MASTERKNIGHT).SetEXP(45);
		FacilityAutoUpload.Instance.AddSyncUnitSaveData();
	};

	// The hero dropped on the first NPC map ranks up with the battle's experience; the next start has its rank and
	// experience, as the server keeps them.
	[Fact]
	public void HeroRankAndExperienceWonInABattleAreThereAtTheNextStart()
	{
		string sPrefs = NewPrefs();
		string sOut = Run(sPrefs, FirstStart("Hero"), HeroBase + "frames 300\n", Experienced, "frames 300\n" + SingleMap
			+ SingleMapOk
			+ "frames 300\n" + Drop() + "frames 3597\nlabels " + Anchor + "/Result/Page2/HeroExpUI\n"
			+ Tap(Anchor + "/Result/Page2/BackBtn", Anchor + "/Result") + "frames 600\n");
		const string Exp = Anchor + "/Result/Page2/HeroExpUI/Offset/000/";
		Assert.Contains(Exp + "Level: 2", sOut);
		Assert.Contains(Exp + "Exp/Num: 3", sOut);
		sOut = Run(sPrefs, NextStart + "touch 1261 310\nframes 2\nrelease\nframes 2\ntap " + Oparation + "HeroBtn InuOnButtonClick\nframes 3\n"
			+ "labels " + Anchor + "/HeroMenu/Button/Grid/item000\n");
		Assert.Contains(Anchor + "/HeroMenu/Button/Grid/item000/RankUI/Num: 2", sOut);
		LitJson.JsonData pBase = KeptBase(GlobalVariable.Instance.GetServerPID());
		Assert.Equal(3, (int)pBase["pPossessHero"][0]["m_iEXP"]);
		Assert.Equal(1, (int)pBase["pUnitLevel"][(int)CharacterType.HERO_MASTERKNIGHT]["m_iLevel"]);
	}

	[Fact]
	public void HeroEmployedAtAHeroBaseIsOfferedForRentAtItsRank()
	{
		string sLender = NewPrefs(), sBorrower = NewPrefs();
		Run(sLender, FirstStart("Guard"), HeroBase + "frames 300\n", RankUp, "frames 300\n");
		string sOut = Run(sBorrower, FirstStart("Hero"), Army(1, 500), "frames 300\n"
			+ "tap " + TopMenu + "BattleBtn InuOnButtonClick\nframes 10\n"
			+ "tap " + TopMenu + "MultiPlayBtn InuOnButtonClick\nframes 30\nlabels " + Anchor + "/RentalMenu\n");
		// The lender's hero at rank 2, and its rental money at that rank.
		Assert.Contains(Plate + "Name/Title: Guard", sOut);
		Assert.Contains(Plate + "Hero/Rank/Num: 2", sOut);
		Assert.Contains(Plate + "Btn/Num: 60", sOut);
	}
}
