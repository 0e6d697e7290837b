using Xunit;

// Upgrading a facility at the base: the fortress's upgrade refused for want of gold (the game's offer to buy the gold
// with crystals, declined); then, with gold from the treasure shop, upgraded (its gold paid, its build time) and
// shortened with crystals, and the server keeps its new level.
[Collection("Engine")]
public class UpgradeTests : StartTestBase
{
	const string Info = Information + "/";
	const string Menu = Anchor + "/FactoryInfomationMenu";
	const string Box = Anchor + "/DialogBox";
	// The fortress touched where it stands.
	static readonly string Fortress = Touch("515 310");
	// Its upgrade button, and the upgrade menu's (gold) button.
	static readonly string Upgrade = Fortress + "tap " + Oparation + "UpgradeBtn InuOnButtonClick\nframes 5\nlabels " + Menu + "/Upgrade\n"
		+ "tap " + Menu + "/Upgrade/UpgradeBtn00 InuOnButtonClick " + Menu + "\nframes 10\n";

	[Fact]
	public void FortressUpgradeIsRefusedWithoutGoldThenPaidBuiltAndShortened()
	{
		string sOut = Run(NewPrefs(), FirstStart("Hero") + Upgrade + "labels " + Box + "\n"
			+ Tap(Box + "/CloseBtn", Box) + "frames 10\nlabels " + Information + "\nscene\n"
			+ Treasure("item011") + Upgrade + "labels " + Information + "\n"
			+ Fortress + "tap " + Oparation + "CrystalBtn InuOnButtonClick\nframes 3\nlabels " + Box + "\n"
			+ Tap(Box + "/SelectBtn/OkBtn", Box) + "frames 30\n" + Fortress + "labels " + Anchor + "/Editor\nframes 300\n");
		string[] pParts = sOut.Split("scene: MapEditor");
		// Refused: 800 gold short, offered for 14 crystals; declined, nothing paid.
		Assert.Contains(Box + "/Message: DLG_RESOURCE_BUY_MSG IFO_GOLD_NAME 800 14", pParts[0]);
		Assert.Contains(Info + "GoldUI/Num: 0", pParts[0]);
		Assert.Contains(Info + "CrystalNumUI/Num: 350", pParts[0]);
		// With the treasure shop's 1500 gold (19 crystals): 5 minutes, 800 gold paid; its 5 minutes left bought for 5
		// crystals, and the fortress stands at its next level.
		Assert.Contains(Menu + "/Upgrade/Time/Num: IFO_TIME_STRING_02 5 IFO_TIME_STRING_03 0", pParts[1]);
		Assert.Contains(Info + "GoldUI/Num: 700", pParts[1]);
		Assert.Contains(Box + "/Message: DLG_FACILITY_SHOTEN_MSG 5", pParts[1]);
		Assert.Contains(Info + "CrystalNumUI/Num: 326", pParts[1]);
		Assert.Contains(Oparation + "FacilityName: FCT_MAINBASE（IFO_LEVEL_NAME2）", pParts[1]);
		int iLevel = -1;
		KeptFacilities(GlobalVariable.Instance.GetServerPID(), FacilityType.Fortress, delegate(LitJson.JsonData pData) { iLevel = (int)pData["Lv"]; });
		Assert.Equal(1, iLevel);
	}
}
