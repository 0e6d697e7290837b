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
