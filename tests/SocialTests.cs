using System.Collections.Generic;
using Xunit;

// Friends and rankings from the base: two players (Alice, then Bob, each with a PlayerPrefs file of their own) on one
// server stand-in, each start a run of its own with that player's file.
[Collection("Engine")]
public class SocialTests : StartTestBase
{
	const string Grid = Anchor + "/FriendRankingMenu/Ranking/offset/ScrollPanel/Grid/";
	const string Friend = Anchor + "/FriendRankingMenu/Friend";
	const string Item = Friend + "/offset/ScrollPanel/Grid/item000";
	const string FriendBtn = "tap " + TopMenu + "FriendBtn InuOnButtonClick\nframes 150\n";
	readonly string m_sPrefsA, m_sPrefsB;

	public SocialTests()
	{
		m_sPrefsA = NewPrefs();
		m_sPrefsB = NewPrefs();
	}

	// A button of the friend menu.
	static string Tap(string sPath)
	{
		return Tap(sPath, Friend);
	}

	// The pids that the server keeps for the player with that pid in Friends, or in Applied (requests sent).
	string Kept(string sPid, string sField)
	{
		object pPlayer = KeptPlayer(sPid);
		return string.Join(",", (IEnumerable<string>)pPlayer.GetType().GetField(sField).GetValue(pPlayer));
	}

	// Bob finds Alice by her id and sends a request; Alice, on her next start, sees it and approves it; then each has
	// the other in the friend list, on the screen and on the server.
	[Fact]
	public void RequestByIdIsApprovedAndBothSeeTheFriend()
	{
		Run(m_sPrefsA, FirstStart("Alice"));
		string sAlice = GlobalVariable.Instance.GetServerPID();
		string sOut = Run(m_sPrefsB, FirstStart("Bob") + FriendBtn
			+ Tap(Friend + "/offset/Btn_Search") + "frames 60\n"
			+ Tap(Friend + "/offset/Search/DebugUID") + "frames 5\ntype " + sAlice + "\nframes 5\n"
			+ Tap(Friend + "/offset/Search/Btn") + "frames 60\nlabels " + Friend + "\n"
			+ Tap(Item + "/FriendApplicationBtn", Item) + "frames 10\n"
			+ Tap(Dialog + "/SelectBtn/OkBtn", Dialog) + "frames 60\nlabels " + Dialog + "\n"
			+ Tap(Dialog + "/OkBtn", Dialog) + "frames 60\n");
		Assert.Contains(Item + "/PlayerData/PlayerPlate/Name: Alice", sOut);
		Assert.Contains(Dialog + "/DirectMessage: DLG_FRIEND_REQUEST_SEND_MSG Alice", sOut);
		string sBob = GlobalVariable.Instance.GetServerPID();
		Assert.Equal(sAlice, Kept(sBob, "Applied"));

		// Alice: the request (counted on its tab), approved; then the friend list ("scene" parts the two views).
		sOut = Run(m_sPrefsA, NextStart + FriendBtn
			+ Tap(Friend + "/offset/Btn_Regist") + "frames 60\nlabels " + Friend + "\n"
			+ Tap(Item + "/FriendRequestBtn", Item) + "frames 10\n"
			+ Tap(Dialog + "/SelectBtn/OkBtn", Dialog) + "frames 60\n"
			+ Tap(Friend + "/offset/Btn_List") + "frames 60\nscene\nlabels " + Friend + "\n");
		string[] pViews = sOut.Split("scene: MapEditor");
		Assert.Contains(Friend + "/offset/Btn_Regist/Icon/Label: 1", pViews[0]);
		Assert.Contains(Item + "/FriendRequestBtn/Label: FRD_FRIENDS_APPROVAL", pViews[0]);
		Assert.Contains(Item + "/PlayerData/PlayerPlate/Name: Bob", pViews[0]);
		Assert.Contains(Friend + "/offset/Btn_List/Num/Min: 1", pViews[1]);
		Assert.Contains(Item + "/PlayerData/PlayerPlate/Name: Bob", pViews[1]);
		Assert.Equal(sBob, Kept(sAlice, "Friends"));
		Assert.Equal(sAlice, Kept(sBob, "Friends"));
		Assert.Empty(Kept(sBob, "Applied"));

		sOut = Run(m_sPrefsB, NextStart + FriendBtn + "labels " + Friend + "\n");
		Assert.Contains(Friend + "/offset/Btn_List/Num/Min: 1", sOut);
		Assert.Contains(Item + "/PlayerData/PlayerPlate/Name: Alice", sOut);
	}

	// The period ranking from the server: both players by rank, then the player's own row under its break line.
	[Fact]
	public void RankingShowsBothPlayers()
	{
		Run(m_sPrefsA, FirstStart("Alice"));
		string sOut = Run(m_sPrefsB, FirstStart("Bob") + "tap " + TopMenu + "RankingBtn InuOnButtonClick\nframes 150\nlabels " + Grid.TrimEnd('/') + "\n");
		Assert.Contains(Grid + "000/PlayerPlate/Name: Alice", sOut);
		Assert.Contains(Grid + "000/Rank/Num: 1", sOut);
		Assert.Contains(Grid + "001/PlayerPlate/Name: Bob", sOut);
		Assert.Contains(Grid + "001/Rank/Num: 2", sOut);
		Assert.Contains(Grid + "002/Label: FRD_MY_RANKING_LABEL", sOut);
		Assert.Contains(Grid + "003/PlayerPlate/Name: Bob", sOut);
		Assert.Contains(Grid + "003/Rank/Num: 2", sOut);
	}
}
