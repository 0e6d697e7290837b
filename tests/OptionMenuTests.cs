using System.IO;
using System.Text.Json;
using Xunit;

// The option menu from the base (the sub menu opened by a touch on its side button): its pages carry their own classes.
[Collection("Engine")]
public class OptionMenuTests : StartTestBase
{
	const string SubMenu = Anchor + "/Editor/SubMenu";
	const string Option = Anchor + "/OptionMenu";

	// The sound page turns the BGM off, saved in the player's PlayerPrefs file; the fund law page opens its address,
	// the community page its web page (no app installed), and the notice opened the server's own.
	[Fact]
	public void SoundPageSavesBgmOff()
	{
		string sPrefs = NewPrefs();
		string sOut = Run(sPrefs, FirstStart("Hero") + Touch(SubMenu + "/SideBtn") + "frames 10\n"
			+ Tap(SubMenu + "/IconMenu/3_Option", SubMenu) + "frames 10\n"
			+ Tap(Option + "/Menu/List/Grid/05_Sound", Option) + "frames 5\n"
			+ Tap(Option + "/Contents/05_Sound/BtnBGM", Option + "/Contents/05_Sound") + "frames 5\nlabels " + Option + "/Contents\n"
			+ Tap(Option + "/Menu/List/Grid/12_Fund", Option) + "frames 5\n"
			+ Tap(Option + "/Menu/List/Grid/03_OfficialCommunity", Option) + "frames 5\n"
			+ "tap " + Option + "/Contents/03_OfficialCommunity OpenOfficialCommunity " + Option + "/Contents/03_OfficialCommunity\nframes 5\n");
		Assert.Contains("url: " + m_pServer.Url + "/?uid=", sOut);
		Assert.Contains(Option + "/Contents/Title/Label: OPT_SOUND", sOut);
		Assert.Contains(Option + "/Contents/05_Sound/BtnBGM/Label: BGM: OFF", sOut);
		Assert.Contains("url: http://support.example/bgn/documents/sk.html", sOut);
		Assert.Contains("url: https://web.lobi.co/category/199876", sOut);
		string sSystem = JsonDocument.Parse(File.ReadAllText(sPrefs)).RootElement.GetProperty("SystemData").GetString();
		Assert.Contains("\"bgmVolume\":0,", sSystem);
	}
}
