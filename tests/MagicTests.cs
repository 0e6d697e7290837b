using System;
using LitJson;
using Xunit;

// Magic in a battle from the base: a player with a made magic takes it to the first NPC map, selects its icon in the
// battle menu and casts it on the map; it strikes the map's facilities and the server keeps it used up.
[Collection("Engine")]
public class MagicTests : StartTestBase
{
	const string Icons = Anchor + "/UnitMenu/Container/ScrollOffset/ScrollPanel/Grid/";

	// A fever is made at a magic labo of rank 5, far from a new player's base (MenuTouchTests makes magic at rank 1). So
	// this stands for a fever the player would have made there: added to the save data by the game's own
	// GlobalVariable and queued for FacilityAutoUpload, as MagicLaboClass does when a making ends. (The explosion of
	// rank 1 strikes only while its blasts' effects play, and effects, being art, end at once here.)
	static readonly Action Fever = delegate
	{
		GlobalVariable.Instance.AddMagicNum(MagicType.Fever, 1);
		FacilityAutoUpload.Instance.AddSyncMagicSaveData();
	};

	// The number of fevers that the server keeps for the player.
	int KeptFevers()
	{
		foreach (JsonData pMagic in KeptBase(GlobalVariable.Instance.GetServerPID())["pMagic"])
			if ((int)pMagic["m_eMagicType"] == (int)MagicType.Fever) return (int)pMagic["m_iNum"];
		return -1;
	}

	[Fact]
	public void FeverCastOnTheNpcMapStrikesItsTowerAndIsUsedUpOnTheServer()
	{
		int iTowerHp = 0, iKeptBefore = 0;
		// The knight dropped at the enemy's left edge starts the battle; the fever (the second icon) is cast on the
		// arrow tower at block x 8, and the battle goes on past the 10-second upload of FacilityAutoUpload.
		string sOut = Run(NewPrefs(), FirstStart("Hero"), Army(1, 0), Fever, "frames 300\n",
			(Action)delegate { iKeptBefore = KeptFevers(); },
			SingleMap + "tap " + SingleMapMenu + "/Infomation/OkBtn OnOkButtonClick " + SingleMapMenu + "/Infomation\nframes 300\n"
			+ "touch 568 320\nframes 3\nrelease\nframes 3\n"
			+ Tap(Icons + "001", Anchor + "/UnitMenu") + "frames 3\n"
			+ "touch 1100 320\nframes 3\nrelease\nframes 90\nlabels " + Icons + "001\n",
			(Action)delegate { iTowerHp = MapManager.Instance.GetFacilityData(FacilityType.ArrowTower).GetHitPoint(); },
			"frames 300\n");
		// The fever's first strike (30 at its first level) on the tower, before the knight gets there.
		Assert.Equal(430 - 30, iTowerHp);
		// Its icon shows none left, and the server, which kept the one fever before the battle, keeps none.
		Assert.Contains(Icons + "001/Label: 0", sOut);
		Assert.Equal(1, iKeptBefore);
		Assert.Equal(0, KeptFevers());
	}
}
