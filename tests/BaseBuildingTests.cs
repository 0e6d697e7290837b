using Xunit;

// Base building through the start against the server stand-in: a new player buys a facility in the shop, drags it
// onto a free cell of the map, places it, and the next start finds it on the server; blocks placed on one row are
// joined by a bridge.
[Collection("Engine")]
public class BaseBuildingTests : StartTestBase
{
	const string Mana = Information + "/ManaNumUI/Num: ";

	[Fact]
	public void BoughtGoldPumpIsPlacedOnAFreeCellAndKeptByTheServer()
	{
		string sPrefs = NewPrefs();
		// Shop > factory > gold pump (100 mana), dragged from the screen's middle to the free cell at block x 21, placed.
		string sBuild = "labels " + Information + "/ManaNumUI\n"
			+ Shop("01_ShigenButton", "item002", 30)
			+ "touch 568 310\nframes 2\ntouch 781 310\nframes 2\nrelease\nframes 2\n"
			+ "tap " + Oparation + "OnBtn InuOnButtonClick\nframes 300\n"
			+ "labels " + Information + "/ManaNumUI\n";
		string sOut = Run(sPrefs, FirstStart("Hero"), sBuild);
		// The price off the mana shown, and the pump (a new base has none) on the map.
		int iBefore = sOut.IndexOf(Mana + "500");
		Assert.True(iBefore >= 0, sOut);
		Assert.True(sOut.IndexOf(Mana + "400", iBefore) > iBefore, sOut);
		Assert.Equal(1, MapManager.Instance.GetFacilityDataNum(FacilityType.GoldPomp));
		// The next start loads the base from the server: the pump is there, still being built, and the mana stays paid.
		sOut = Run(sPrefs, "frames 600\nlabels " + Information + "\n");
		Assert.Contains(Mana + "400", sOut);
		Assert.Contains(Information + "/CarpenterNumUI/Num: 0", sOut);
		Assert.Equal(1, MapManager.Instance.GetFacilityDataNum(FacilityType.GoldPomp));
	}

	[Fact]
	public void BlocksOnOneRowWithAnOddGapGetABridgeBetweenThem()
	{
		Run(NewPrefs(), FirstStart("Hero"), Block(781) + Block(181));
		// The blocks at x 16 and x 21 (the first with stairs) keep their cells; the bridge fills the three between them,
		// one piece a cell.
		MapManager pMap = MapManager.Instance;
		Assert.Equal(FacilityType.Block, pMap.GetBlockPosToBlockType(17, 1));
		for (int x = 18; x <= 20; x++) Assert.Equal(FacilityType.RainbowBridgeBlock, pMap.GetBlockPosToBlockType(x, 1));
		Assert.Equal(FacilityType.BlockStaircaseL, pMap.GetBlockPosToBlockType(21, 1));
	}

	// Two refused spots. The block at x 16 picked up, dragged onto the stairs at x 21 and the move cancelled by a tap on
	// the sky: it leaves the stairs' and the bridge's cells as they were. A new block dropped above the fortress (OK
	// refused), the map scrolled by a touch off the block, OK again: refused again, and No cancels the purchase.
	[Fact]
	public void BlockOnARefusedSpotLeavesTheMapWhole()
	{
		Run(NewPrefs(), FirstStart("Hero"), Block(781) + Block(181)
			+ Touch("248 558")
			+ "touch 248 558\nframes 2\ntouch 500 567\nframes 2\ntouch 781 607\nframes 2\nrelease\nframes 5\n"
			+ "touch 568 620\nframes 2\nrelease\nframes 10\n");
		MapManager pMap = MapManager.Instance;
		Assert.Equal(FacilityType.Block, pMap.GetBlockPosToBlockType(16, 1));
		for (int x = 18; x <= 20; x++) Assert.Equal(FacilityType.RainbowBridgeBlock, pMap.GetBlockPosToBlockType(x, 1));
		Assert.Equal(FacilityType.BlockStaircaseL, pMap.GetBlockPosToBlockType(21, 1));

		string sOut = Run(NewPrefs(), FirstStart("Hero"), Block(674)
			+ "touch 568 310\nframes 2\ntouch 181 310\nframes 2\nrelease\nframes 5\n"
			+ "tap " + Oparation + "OnBtn InuOnButtonClick\nframes 30\nlabels " + Anchor + "/Editor/MessageBox\n"
			+ "touch 568 620\nframes 2\nrelease\nframes 10\n"
			+ "tap " + Oparation + "NoBtn InuOnButtonClick\nframes 10\nlabels " + Information + "/ManaNumUI\n");
		Assert.Null(UnityEngine.EngineHost.LastException);
		Assert.Contains(Anchor + "/Editor/MessageBox/Label: DLG_CREATE_ERROR", sOut);
		Assert.Contains(Mana + "500", sOut);
	}
}
