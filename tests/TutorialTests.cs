using Xunit;

// A tutorial that the game starts at the base: when a magic labo is finished, the Recovery tutorial, one of those
// past PreMulti, shows its message and ends on a touch at its OK step; the base goes on and the server keeps it done.
[Collection("Engine")]
public class TutorialTests : StartTestBase
{
	[Fact]
	public void FinishedMagicLaboRunsTheRecoveryTutorialToItsEnd()
	{
		// The special event's opening message seen first (the single play menu then closed): Recovery still ends kept done.
		string sOut = Run(NewPrefs(), FirstStart("Hero"), Army(1, 0), "frames 300\n" + SingleMenu
			+ Tap(SingleMapMenu + "/Window/CloseBtn", SingleMapMenu) + "frames 60\n" + MagicLabo + "frames 60\nlabels " + Anchor + "/TutorialSet\n"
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
