using Xunit;

// The special event that the server keeps running, from the base: its stages in the single play menu, the stamina a
// stage costs, and the crystal purchase that the game offers when too little is left.
[Collection("Engine")]
public class SpecialMapTests : StartTestBase
{
	const string SpMap = SingleMapMenu + "/SpMapInfo";
	// The event's first stage (the lowest of its list), its information, and its battle taken.
	const string FirstStage = "tap " + SpMap + "/List/Grid/item007 InuOnButtonClick " + SpMap + "\nframes 10\n"
		+ SingleMapOk + "frames 30\n";

	[Fact]
	public void SpecialStageCostsStaminaAndTooLittleIsBoughtWithCrystals()
	{
		string sPrefs = NewPrefs();
		// The stage played with two knights dropped, then back at the base.
		string sOut = Run(sPrefs, FirstStart("Hero"), Army(2, 0), "frames 300\n" + SingleMenu + "labels " + SpMap + "\n" + FirstStage
			+ "frames 270\n" + Drop(2) + "frames 3597\n"
			+ Tap(Anchor + "/Result/Page2/BackBtn", Anchor + "/Result") + "frames 600\nlabels " + Information + "/StaminaTime\n");
		Assert.Contains(SpMap + "/List/Grid/item007/Name: npc001", sOut);
		Assert.Contains(SpMap + "/EventInfo/Label: DLG_EVENT_PERIOD_MSG", sOut);
		// One of the three points spent: four hours until full again.
		Assert.Contains(Information + "/StaminaTime/Label: DLG_STAMINA_RECOVERY_TIMEIFO_TIME_STRING_01 3 IFO_TIME_STRING_02 59", sOut);
		string sPid = GlobalVariable.Instance.GetServerPID();
		LitJson.JsonData pBase = KeptBase(sPid);
		Assert.Equal(2, (int)pBase["sStamina"]["staminaNum"]);

		// With none left (the stages played until then), the stage offers the stamina for crystals, bought.
		pBase["sStamina"]["staminaNum"] = 0;
		int iCrystal = (int)pBase["iFreeCrystal"];
		sOut = Run(sPrefs, NextStart, Army(1, 0), "frames 300\n" + SingleMenu + FirstStage + "labels " + Dialog + "\n"
			+ Tap(Dialog + "/CrystalBtn", Dialog) + "frames 300\n");
		Assert.Contains(Dialog + "/Message: DLG_STAMINA_LOST_DIALOG_MSG 10", sOut);
		Assert.Equal(1, (int)KeptBase(sPid)["sStamina"]["staminaNum"]);
		Assert.Equal(iCrystal - 10, (int)KeptBase(sPid)["iFreeCrystal"]);
	}
}
