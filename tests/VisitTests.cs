using Xunit;

// Visiting another player's base from the ranking: that player's row opens their page, its fort button their base in
// MapViewer (their name plate and what it shows of their resources), and its back button, confirmed, the player's own
// base again.
[Collection("Engine")]
public class VisitTests : StartTestBase
{
	const string Info = Information + "/";
	const string Box = Anchor + "/DialogBox";

	[Fact]
	public void RankedPlayersFortIsShownAndBackLeadsToTheOwnBase()
	{
		Run(NewPrefs(), FirstStart("Alice"));
		// Alice's crystals as her purchases would have left them, so that the viewer's count is hers.
		KeptBase(GlobalVariable.Instance.GetServerPID())["iFreeCrystal"] = 120;
		const string Row = Anchor + "/FriendRankingMenu/Ranking/offset/ScrollPanel/Grid/000";
		string sOut = Run(NewPrefs(), FirstStart("Hero") + "tap " + TopMenu + "RankingBtn InuOnButtonClick\nframes 150\n"
			+ Tap(Row + "/InfoButton", Anchor + "/FriendRankingMenu/Ranking") + "frames 60\nlabels " + Anchor + "/ProfileMenu/Profile/Name\n"
			+ Tap(Anchor + "/ProfileMenu/Profile/Button", Anchor + "/ProfileMenu") + "frames 300\nscene\nlabels " + Information + "\n"
			+ "tap " + Anchor + "/Editor/BtnContainer/Button/BackBtn InuOnButtonClick\nframes 5\n"
			+ Tap(Box + "/SelectBtn/OkBtn", Box) + "frames 600\nscene\nlabels " + Information + "\n");
		string[] pParts = sOut.Split("scene: ");
		Assert.Contains(Anchor + "/ProfileMenu/Profile/Name/Label: Alice", pParts[0]);
		Assert.StartsWith("MapViewer", pParts[1]);
		Assert.Contains(Info + "NamePlateUI/Label: Alice", pParts[1]);
		Assert.Contains(Info + "CrystalNumUI/Num: 120", pParts[1]);
		Assert.StartsWith("MapEditor", pParts[2]);
		Assert.Contains(Info + "NamePlateUI/Label: Hero", pParts[2]);
		Assert.Contains(Info + "CrystalNumUI/Num: 350", pParts[2]);
	}
}
