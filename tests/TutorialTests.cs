using Xunit;

// A tutorial that the game starts at the base: when a magic labo is finished, the Recovery tutorial, one of those
// past PreMulti, shows its message and ends on a touch at its OK step; the base goes on and the server keeps it done.
[Collection("Engine")]
public class TutorialTests : StartTestBase
{
	static readonly string Ok = Tap(Anchor + "/DialogBox/SelectBtn/OkBtn", Anchor + "/DialogBox");
	// The selected facility shortened with crystals.
	static readonly string Shorten = "tap " + Oparation + "CrystalBtn InuOnButtonClick\nframes 3\n" + Ok + "frames 30\n";

	[Fact]
	public void FinishedMagicLaboRunsTheRecoveryTutorialToItsEnd()
	{
		// Gold from the treasure shop, the fortress (touched where it stands) upgraded and shortened, then the magic
		// labo bought, placed on the free cells at block x 25..27 and shortened.
		string sLabo = "tap " + TopMenu + "ShopBtn InuOnButtonClick\nframes 10\n"
			+ Tap(Anchor + "/ShopMenu/Button/00_ZaihouButton", Anchor + "/ShopMenu") + "frames 10\n"
			+ Tap(Anchor + "/FacilityMenu/Button/Grid/item011", Anchor + "/FacilityMenu") + "frames 10\n"
			+ Tap(Dialog + "/SelectBtn/OkBtn", Dialog) + "frames 30\n"
			+ "touch 515 320\nframes 2\nrelease\nframes 2\ntap " + Oparation + "UpgradeBtn InuOnButtonClick\nframes 5\n"
			+ Tap(Anchor + "/FactoryInfomationMenu/Upgrade/UpgradeBtn00", Anchor + "/FactoryInfomationMenu") + "frames 10\n"
			+ "touch 515 320\nframes 2\nrelease\nframes 2\n" + Shorten
			+ "tap " + TopMenu + "ShopBtn InuOnButtonClick\nframes 10\n"
			+ Tap(Anchor + "/ShopMenu/Button/03_GunjiButton", Anchor + "/ShopMenu") + "frames 10\n"
			+ Tap(Anchor + "/FacilityMenu/Button/Grid/item002", Anchor + "/FacilityMenu") + "frames 10\n"
			+ "touch 568 320\nframes 2\ntouch 900 320\nframes 2\ntouch 1261 320\nframes 2\nrelease\nframes 2\n"
			+ "tap " + Oparation + "OnBtn InuOnButtonClick\nframes 10\ntouch 1261 320\nframes 2\nrelease\nframes 2\n" + Shorten;
		string sOut = Run(NewPrefs(), FirstStart("Hero"), sLabo + "frames 60\nlabels " + Anchor + "/TutorialSet\n"
			+ "touch 100 600\nframes 2\nrelease\nframes 300\nlabels " + Anchor + "/TutorialSet\n"
			+ "tap " + TopMenu + "ShopBtn InuOnButtonClick\nframes 30\nlabels " + Anchor + "/ShopMenu/Window\n");
		string[] pSteps = sOut.Split(Anchor + "/TutorialSet/");
		Assert.True(pSteps.Length == 2, sOut);
		Assert.StartsWith("Maid/Panel/MaidFukidashi/Label: TUTORIAL_NEW_RECOVERY_001", pSteps[1]);
		Assert.Contains(Anchor + "/ShopMenu/Window/Label: IFO_SHOP_NAME", sOut);
		Assert.False(TutorialManager.Instance.IsProcess());
		Assert.Equal(1, (int)KeptBase(GlobalVariable.Instance.GetServerPID())["sTutorial"][(int)TutorialIndex.Recovery]);
	}
}
