using Xunit;

// The storage through the start against the server stand-in: a new player builds a block on the second row (it gets
// stairs), picks it and puts it into storage; the next start finds it in the storage menu and off the map, takes it out
// and places it again, and the start after that finds it on the map and the storage empty.
[Collection("Engine")]
public class StorageTests : StartTestBase
{
	const string Storage = Anchor + "/StorageMenu";
	// Dragged from the screen's middle to block x 21 on the second row, above free cells, and placed.
	const string Place = "touch 568 310\nframes 2\ntouch 781 607\nframes 2\nrelease\nframes 2\n"
		+ "tap " + Oparation + "OnBtn InuOnButtonClick\nframes 30\n";

	[Fact]
	public void StoredBlockLeavesTheMapOnTheServerAndIsPlacedAgain()
	{
		string sPrefs = NewPrefs();
		// Shop > decoration > block, placed; then the block tapped where it stands, and its storage button.
		string sStore = Block(781) + Touch("781 567")
			+ "tap " + Oparation + "StorageBtn InuOnButtonClick\nframes 300\n";
		Run(sPrefs, FirstStart("Hero"), sStore);
		Assert.Null(MapManager.Instance.GetBlockData(21, 1));

		// The next start loads the base from the server: the block is in the storage menu, not on the map.
		string sOut = Run(sPrefs, NextStart, (System.Action)delegate { Assert.Null(MapManager.Instance.GetBlockData(21, 1)); },
			"tap " + TopMenu + "StorageBtn InuOnButtonClick\nframes 30\nlabels " + Storage + "\n"
			+ Tap(Storage + "/List/Offset/List/Grid/item000", Storage) + "frames 30\n" + Place + "frames 300\n");
		Assert.Contains(Storage + "/List/Offset/List/Grid/item000/Label: ×1", sOut);

		// The start after that: the block stands on the map again (with its stairs), and the storage is empty.
		Run(sPrefs, NextStart);
		Assert.Equal(FacilityType.BlockStaircaseL, MapManager.Instance.GetBlockData(21, 1).GetFacilityType());
		Assert.Equal(0, GlobalVariable.Instance.GetStorageItemNum());
	}
}
