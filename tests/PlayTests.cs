using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// The start (Play.Program.Run) against the server stand-in, one PlayerPrefs file per test: a new player from the
// first start to the base, the next start logging in as the same player, and the name entry's checks.
[Collection("Engine")]
public class PlayTests : IDisposable
{
	const string Dialog = "UI/Camera/Anchor/DialogBox(Clone)";
	const string Information = "UI/Camera/Anchor/Editor/InfoContainer/Information";
	readonly GameServer.Server m_pServer;
	readonly string m_sPrefs = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "qrpg-play-" + Guid.NewGuid().ToString("N") + ".json");
	readonly string m_sOldServer = Environment.GetEnvironmentVariable("QRPG_SERVER");
	readonly string m_sOldPrefs = Environment.GetEnvironmentVariable("QRPG_PREFS");

	public PlayTests()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int iPort = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		m_pServer = new GameServer.Server(iPort);
		m_pServer.Start();
		Environment.SetEnvironmentVariable("QRPG_SERVER", m_pServer.Url);
		Environment.SetEnvironmentVariable("QRPG_PREFS", m_sPrefs);
	}

	public void Dispose()
	{
		EngineHost.Reset();
		m_pServer.Stop();
		Environment.SetEnvironmentVariable("QRPG_SERVER", m_sOldServer);
		Environment.SetEnvironmentVariable("QRPG_PREFS", m_sOldPrefs);
		File.Delete(m_sPrefs);
	}

	// A start of its own (the engine reset first), running the input lines.
	static string Run(string sInput)
	{
		EngineHost.Reset();
		StringWriter pOut = new StringWriter();
		Play.Program.Run(new StringReader(sInput), pOut);
		return pOut.ToString();
	}

	// From the first start through the policy pages and the language dialog to a name entered and sent.
	static string NameEntry(string sName)
	{
		return "frames 300\n"
			+ "tap UI/Camera/Anchor/UserPolicy/PolicyPage/YesBtn InuOnButtonClick\nframes 5\n"
			+ "tap UI/Camera/Anchor/UserPolicy/CheckPage/SelectBtn/YesBtn InuOnButtonClick\nframes 200\n"
			+ "tap " + Dialog + "/LangBtn/Japanese InuOnButtonClick " + Dialog + "\nframes 60\n"
			+ "tap UI/Camera/Anchor/NameWindow ClickNameWindow\ntype " + sName + "\n"
			+ "tap UI/Camera/Anchor/NameWindow/Btn SetNameBtn\nframes 30\n";
	}

	[Fact]
	public void FirstStartReachesTheBaseAndTheNextLogsInAsTheSamePlayer()
	{
		string sOut = Run(NameEntry("Hero") + "tap " + Dialog + "/OkBtn InuOnButtonClick " + Dialog + "\nframes 600\nscene\nlabels " + Information + "\n");
		Assert.Contains("scene: MapEditor", sOut);
		// The base shows the player and the resources: the gold cap is the sum over the base's gold tanks.
		Assert.Contains(Information + "/NamePlateUI/Label: Hero", sOut);
		Assert.Contains(Information + "/CrystalNumUI/Num: 350", sOut);
		Assert.Contains(Information + "/GoldUI/Max: 1500", sOut);
		string sUid = GlobalVariable.Instance.GetPlayerUID();
		Assert.NotEmpty(sUid);
		// No policy pages or name entry the next time: a login with the kept uid (a second regist would give a new one).
		Assert.Equal("scene: MapEditor" + Environment.NewLine, Run("frames 600\nscene\n"));
		Assert.Equal(sUid, GlobalVariable.Instance.GetPlayerUID());
	}

	[Fact]
	public void TooLongNameAndNgWordAreRefused()
	{
		string sOut = Run(NameEntry("ThisNameIsTooLong") + "labels " + Dialog + "\n"
			+ "tap " + Dialog + "/OkBtn InuOnButtonClick " + Dialog + "\nframes 30\n"
			+ "tap UI/Camera/Anchor/NameWindow ClickNameWindow\ntype NGWORD\ntap UI/Camera/Anchor/NameWindow/Btn SetNameBtn\nframes 30\n"
			+ "labels\nscene\n");
		int iTooLong = sOut.IndexOf("TIL_NAME_NUM_CHECK");
		Assert.True(iTooLong >= 0, sOut);
		Assert.True(sOut.IndexOf("DLG_NGWORD_NAME_MSG") > iTooLong, sOut);
		Assert.EndsWith("scene: Title" + Environment.NewLine, sOut);
	}
}
