using System;
using UnityEngine;
using Xunit;

// Gold and mana pumps at the base: a new player buys a gold pump and a mana pump in the shop and shortens their
// building with crystals. An hour later (their last collection set back in the server's kept base, since the game's
// clock is real time), the next start collects the gold pump's gold; with the mana tanks filled from the treasure
// shop, the mana pump's mana is refused.
[Collection("Engine")]
public class PumpTests : StartTestBase
{
	const string Info = Information + "/";
	const string Box = Anchor + "/DialogBox";

	// A pump bought, dragged from the screen's middle over the points, placed, selected where it stands and shortened.
	static string Pump(string sItem, string sDrag, string sAt)
	{
		return Shop("01_ShigenButton", sItem) + "touch 568 310\nframes 2\n" + sDrag + "release\nframes 2\n"
			+ "tap " + Oparation + "OnBtn InuOnButtonClick\nframes 10\n" + Touch(sAt)
			+ "tap " + Oparation + "CrystalBtn InuOnButtonClick\nframes 3\n" + Tap(Box + "/SelectBtn/OkBtn", Box) + "frames 30\n";
	}

	[Fact]
	public void GoldIsCollectedAfterTimeAndManaRefusedWithFullTanks()
	{
		string sPrefs = NewPrefs();
		Run(sPrefs, FirstStart("Hero") + Pump("item002", "touch 781 310\nframes 2\n", "781 310")
			+ Pump("item000", "touch 900 310\nframes 2\ntouch 1261 310\nframes 2\n", "1205 310") + "frames 300\n");
		string sPid = GlobalVariable.Instance.GetServerPID();
		string sHourAgo = DateTime.Now.AddSeconds(-3630).ToBinary().ToString();
		foreach (FacilityType eType in new[] { FacilityType.GoldPomp, FacilityType.ManaPomp })
			KeptFacilities(sPid, eType, delegate(LitJson.JsonData pData) { pData["m_lastUpdateDate"] = sHourAgo; });

		string sSprite = null;
		string sOut = Run(sPrefs, NextStart + Touch("781 310") + "tap " + Oparation + "GoldCollectionBtn InuOnButtonClick\nframes 10\n"
			+ Touch("650 500") + "labels " + Information + "\n" + Treasure("item005")
			+ Touch("1205 310") + "tap " + Oparation + "ManaCollectionBtn InuOnButtonClick\nframes 10\nlabels " + Information + "\n",
			(Action)delegate { sSprite = GameObject.Find(Oparation + "ManaCollectionBtn").GetComponent<UISprite>().spriteName; }, Touch("650 500"));
		// An hour of the gold pump's 4 gold a minute (a new player has none).
		Assert.Contains(Info + "GoldUI/Num: 240", sOut);
		// The tanks full: the mana pump's button shows that its mana cannot be collected, and the pump keeps its hour's mana.
		Assert.Contains(Info + "ManaNumUI/Num: 1 500", sOut);
		Assert.Equal("btn_0060", sSprite);
		Assert.Equal(240, ((ManaPompClass)MapManager.Instance.GetFacilityData(FacilityType.ManaPomp)).GetManaValue().GetValue());
	}
}
