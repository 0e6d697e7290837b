using Xunit;

// Buying crystals with money from the base: shop > treasure > buy crystals, the age choice, the store's products, one
// tapped. The store stand-in buys nothing, so the shop shows the store's failure and no crystal is granted.
[Collection("Engine")]
public class CrystalPurchaseTests : StartTestBase
{
	const string Menu = Anchor + "/FacilityMenu";
	const string Minor = Menu + "/MinorDialogBox(Clone)";

	// The free crystals that the server keeps for the player with that pid.
	int KeptCrystal(string sPid)
	{
		return (int)KeptBase(sPid)["iFreeCrystal"];
	}

	[Fact]
	public void UnboughtCrystalsShowTheStoreFailureAndGrantNothing()
	{
		string sOut = Run(NewPrefs(), FirstStart("Hero")
			+ Shop("00_ZaihouButton", "item000", 30)
			+ Tap(Minor + "/SelectPage/Button3", Minor) + "frames 60\n"
			+ "labels " + Menu + "/Button\n"
			+ Tap(Menu + "/Button/Grid/item001", Menu) + "frames 30\nlabels " + Dialog + "\nlabels " + Menu + "/Window/CrystalUI\n");
		Assert.Contains(Menu + "/Button/Grid/item001/Surface/Title: FCT_CRYSTAL_1200_TITLE", sOut);
		Assert.Contains(Dialog + "/Title: DLG_SHOP_MENU_TITLE", sOut);
		Assert.Contains(Dialog + "/DirectMessage: User canceled", sOut);
		Assert.Contains(Menu + "/Window/CrystalUI/Num: 350", sOut);
		Assert.Equal(350, KeptCrystal(GlobalVariable.Instance.GetServerPID()));
	}
}
