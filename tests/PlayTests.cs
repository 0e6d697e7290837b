using System;
using Xunit;

// The start (Play.Program.Run) against the server stand-in: a new player from the first start to the base, the next
// start logging in as the same player, and the name entry's checks.
[Collection("Engine")]
public class PlayTests : StartTestBase
{
	readonly string m_sPrefs;

	public PlayTests() { m_sPrefs = NewPrefs(); }

	[Fact]
	public void FirstStartReachesTheBaseAndTheNextLogsInAsTheSamePlayer()
	{
		string sOut = Run(m_sPrefs, NameEntry("Hero") + Tap(Dialog + "/OkBtn", Dialog) + "frames 600\nscene\nlabels " + Information + "\n");
		Assert.Contains("scene: MapEditor", sOut);
		// The base shows the player and the resources: the gold cap is the sum over the base's gold tanks.
		Assert.Contains(Information + "/NamePlateUI/Label: Hero", sOut);
		Assert.Contains(Information + "/CrystalNumUI/Num: 350", sOut);
		Assert.Contains(Information + "/GoldUI/Max: 1500", sOut);
		string sUid = GlobalVariable.Instance.GetPlayerUID();
		Assert.NotEmpty(sUid);
		// No policy pages or name entry the next time: a login with the kept uid (a second regist would give a new one).
		Assert.Equal("scene: MapEditor" + Environment.NewLine, Run(m_sPrefs, "frames 600\nscene\n"));
		Assert.Equal(sUid, GlobalVariable.Instance.GetPlayerUID());
	}

	[Fact]
	public void TooLongNameAndNgWordAreRefused()
	{
		string sOut = Run(m_sPrefs, NameEntry("ThisNameIsTooLong") + "labels " + Dialog + "\n"
			+ Tap(Dialog + "/OkBtn", Dialog) + "frames 30\n"
			+ "tap " + Anchor + "/NameWindow ClickNameWindow\ntype NGWORD\ntap " + Anchor + "/NameWindow/Btn SetNameBtn\nframes 30\n"
			+ "labels\nscene\n");
		int iTooLong = sOut.IndexOf("TIL_NAME_NUM_CHECK");
		Assert.True(iTooLong >= 0, sOut);
		Assert.True(sOut.IndexOf("DLG_NGWORD_NAME_MSG") > iTooLong, sOut);
		Assert.EndsWith("scene: Title" + Environment.NewLine, sOut);
	}
}
