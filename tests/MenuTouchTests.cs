using LitJson;
using Xunit;

// Touches on the NGUI icons that the menus find by a physics ray from the UI camera: units trained at an Inn, magic
// made at a magic labo, defenders put into a guard camp, and the sub menu opened by its side button.
[Collection("Engine")]
public class MenuTouchTests : StartTestBase
{
	const string SubMenu = Anchor + "/Editor/SubMenu";

	// The menu's production queue finished with crystals, the menu closed and the 10-second upload waited for.
	static string Finished(string sMenu, string sCrystalBtn)
	{
		return Tap(sMenu + sCrystalBtn, sMenu) + "frames 3\n" + Tap(Dialog + "/SelectBtn/OkBtn", Dialog) + "frames 5\n"
			+ Tap(sMenu + "/Window/CloseBtn", sMenu) + "frames 300\n";
	}

	[Fact]
	public void InnTrainsByTouchUntilTheManaRunsOut()
	{
		const string Menu = Anchor + "/UnitProductionMenu", Icon = Menu + "/UnitListWindow/UnitList/Grid/item";
		// The Inn (200 mana of 500); its third icon (locked at rank 1), its second (the archer) and the knight's, 25 mana
		// each: 12 made for the 300 mana, the 13th refused.
		Run(NewPrefs(), FirstStart("Hero"), Built("03_GunjiButton", "item000") + "tap " + Oparation + "EmployBtn InuOnButtonClick\nframes 10\n"
			+ Touch(Icon + "002") + Touch(Icon + "001") + Touch(Icon + "000", 12)
			+ Finished(Menu, "/ProductionWindow/UnitList/CrystalBtn"));
		// The server keeps them, and no locked kind.
		JsonData pUnits = KeptBase(GlobalVariable.Instance.GetServerPID())["pUnit"];
		Assert.Equal(1, Num(pUnits, "m_eCharaType", (int)CharacterType.PC_ARCHER));
		Assert.Equal(11, Num(pUnits, "m_eCharaType", (int)CharacterType.PC_KNIGHT));
		int iAll = 0;
		foreach (JsonData pUnit in pUnits) iAll += (int)pUnit["m_iNum"];
		Assert.Equal(12, iAll);
	}

	[Fact]
	public void GuardCampTakesDefendersByTouchUntilItIsFull()
	{
		const string Menu = Anchor + "/GuardCampMenu";
		// The guard camp (200 mana of 500), room for 10; the knight's icon (25 mana) touched 11 times: the 11th refused.
		Run(NewPrefs(), FirstStart("Hero"), Built("04_SeisanButton", "item000") + "tap " + Oparation + "EmployBtn InuOnButtonClick\nframes 10\n"
			+ Touch(Menu + "/UnitListWindow/UnitList/Grid/item000", 11) + Finished(Menu, "/ProductionWindow/UnitList/CrystalBtn"));
		Assert.Equal(50, GlobalVariable.Instance.GetManaValue().GetValue());
		// The server keeps the 10 in the camp's data.
		int iKept = -1;
		KeptFacilities(GlobalVariable.Instance.GetServerPID(), FacilityType.GuardCamp, delegate(JsonData pData)
		{
			iKept = Num(pData["m_pUnitData"]["m_pEmployUnit"], "m_eCharaType", (int)CharacterType.PC_KNIGHT);
		});
		Assert.Equal(10, iKept);
	}

	[Fact]
	public void MagicLaboMakesMagicByTouchUntilItsCapacityIsFull()
	{
		const string Menu = Anchor + "/MagicProductionMenu";
		// The magic labo, its tutorial ended by a touch, the mana filled from the treasure shop; the first magic's icon (the
		// explosion, 50 mana) touched 3 times with room for 2: the third refused.
		Run(NewPrefs(), FirstStart("Hero"), MagicLabo + "frames 60\ntouch 100 600\nframes 2\nrelease\nframes 300\n" + Treasure("item005")
			+ "touch 1261 310\nframes 2\nrelease\nframes 2\ntap " + Oparation + "MagicBtn InuOnButtonClick\nframes 10\n"
			+ Touch(Menu + "/MagicListWindow/MagicList/Grid/item000", 3) + Finished(Menu, "/ProductionWindow/MagicList/CrystalBtn"));
		Assert.Equal(GlobalVariable.Instance.GetManaValue().GetMaxValue() - 2 * 50, GlobalVariable.Instance.GetManaValue().GetValue());
		Assert.Equal(2, Num(KeptBase(GlobalVariable.Instance.GetServerPID())["pMagic"], "m_eMagicType", (int)MagicType.Explosion));
	}

	[Fact]
	public void SideButtonTouchedOpensTheSubMenuWhoseIconsOpenTheirMenus()
	{
		// Each time: the side button touched, the sub menu's icon (its button's message), then its menu closed.
		string sInput = "";
		foreach (string sIconMenu in new[] { "0_Present InfomationMenu", "1_Recode RecordMenu", "2_FriendRank FriendRankingMenu", "3_Option OptionMenu" })
		{
			string[] w = sIconMenu.Split(' ');
			sInput += Touch(SubMenu + "/SideBtn") + "frames 10\n" + Tap(SubMenu + "/IconMenu/" + w[0], SubMenu) + "frames 60\n"
				+ "labels " + Anchor + "/" + w[1] + "/Window\n" + Tap(Anchor + "/" + w[1] + "/Window/CloseBtn", Anchor + "/" + w[1]) + "frames 30\n";
		}
		string sOut = Run(NewPrefs(), FirstStart("Hero"), sInput);
		Assert.Contains(Anchor + "/InfomationMenu/Window/Label: DLG_PRESENT_TITLE", sOut);
		Assert.Contains(Anchor + "/RecordMenu/Window/Title: REC_TITLE", sOut);
		Assert.Contains(Anchor + "/FriendRankingMenu/Window/MenuBtn/FriendBtn/Label: FRD_TITLE_FRIEND", sOut);
		Assert.Contains(Anchor + "/OptionMenu/Window/Title: OPT_TITLE", sOut);
	}
}
