using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

// The server stand-in (stubs/GameServer) answering the game's own NetworkManager and Result classes.
[Collection("Engine")]
public class GameServerTests
{
	// regist, login and status_resume, with the error codes the title checks; a status_cycle upload (long
	// enough to go compressed) shows in the next status_resume.
	[Fact]
	public void RegistLoginResumeRoundTrip()
	{
		// Binding to port 0 makes the OS pick a free port; the probe is stopped at once so the
		// server can bind that same port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int iPort = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		GameServer.Server pServer = new GameServer.Server(iPort);
		pServer.Start();
		// Kept so the finally block can put it back; if it was unset this is null, and setting
		// null removes the variable again.
		string sOldServer = Environment.GetEnvironmentVariable("QRPG_SERVER");
		Environment.SetEnvironmentVariable("QRPG_SERVER", pServer.Url);
		try
		{
			// Clears whatever earlier tests left in the engine before the global objects are
			// created.
			EngineHost.Reset();
			GameObject pGlobal = EngineHost.CreatePlaceholder("GlobalVariable");
			pGlobal.tag = "GlovalVariable";
			pGlobal.AddComponent<GlobalVariable>();
			GameObject pNetObj = new GameObject("NetworkManager");
			pNetObj.tag = "NetworkManager";
			NetworkManager pNet = pNetObj.AddComponent<NetworkManager>();

			string sGuid = Guid.NewGuid().ToString();
			// The name travels as Base64 of its UTF-8 bytes; the resume at the end returns it as
			// plain text.
			string sRegist = "{\"platformtype\":\"0\",\"arealocate\":\"1\",\"sName\":\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes("勇者花子")) + "\",\"onlineid\":\"\"}";
			ResultBase pRegist = Call(pNet, "ResultRegist", "regist", sGuid, null, sRegist);
			Assert.Equal("0000", pRegist.code);
			string sUid = Field(pRegist, "uid");
			// The same device GUID again: the title makes a new GUID and retries.
			Assert.Equal("0100", Call(pNet, "ResultRegist", "regist", sGuid, null, sRegist).code);

			string sLogin = "{\"pushdeviceid\":\"\",\"snsid\":\"\",\"language\":\"2\",\"appversion\":1000008,\"ticket_data\":\"\"}";
			// A uid that was never registered gets 0011 instead of a session.
			Assert.Equal("0011", Call(pNet, "ResultLogin", "login", "unknown", null, sLogin).code);
			ResultBase pLogin = Call(pNet, "ResultLogin", "login", sUid, null, sLogin);
			Assert.Equal("0000", pLogin.code);
			string sSid = Field(pLogin, "sid");
			// The time field is a DateTime in ToBinary form; read back, it must lie within a
			// minute of the local clock.
			Assert.True(Math.Abs((DateTime.Now - DateTime.FromBinary(long.Parse(Field(pLogin, "time")))).TotalMinutes) < 1);
			Assert.Equal("0", Field(pLogin, "battle"));

			// A new player's base is the game's first save, under the registered name.
			PlayerSaveDataDownloadProc.ResultPlayerDataDownload pResume = Resume(pNet, sUid, sSid);
			Assert.Equal("0000", pResume.code);
			Assert.Equal("勇者花子", pResume.fielddata.sName);
			Assert.Equal(42, pResume.fielddata.pUnitLevel.Length);
			Assert.Equal(10, pResume.fielddata.pHero.Count);
			Assert.Equal(500, pResume.fielddata.sMana.GetValue());
			// Counted now because the uploaded facility must show up appended at this index.
			int iFacilities = pResume.fielddata.pFactoryData.Count;
			Assert.Contains(pResume.fielddata.pFactoryData, e => new FacilityBaseSaveData(e.GetData()).Type == (int)FacilityType.Fortress);
			// A wrong sid is refused with 0013 even for a valid uid.
			Assert.Equal("0013", Resume(pNet, sUid, "wrong").code);

			// Uploads as FacilityAutoUpload makes them: player data, the NPC table and a new facility.
			List<ServerUploadData> pLogs = new List<ServerUploadData>();
			ServerUploadPlayerData pPlayer = new ServerUploadPlayerData();
			pPlayer.sGold = new NumberInfo(321, 500);
			pPlayer.sMana = new NumberInfo(12, 500);
			pPlayer.sResource = new NumberInfo(69, 1000);
			pPlayer.sWorker = new NumberInfo(1, 1);
			pPlayer.sSocialID = "";
			// Each log entry carries its payload as a JSON string, and the whole list is
			// serialized again under CycleLog below, so the data is encoded twice.
			pLogs.Add(new ServerUploadData { id = 0, dataType = 5, data = JsonMapper.ToJson(pPlayer) });
			ServerUploadAddNpcListUpdate pNpc = new ServerUploadAddNpcListUpdate { sNpcTable = new int[150] };
			pNpc.sNpcTable[3] = 1;
			pLogs.Add(new ServerUploadData { id = 1, dataType = 12, data = JsonMapper.ToJson(pNpc) });
			ServerUploadFacilityData pFacility = new ServerUploadFacilityData { oldName = "0/30", newName = "0/30", data = "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":15,\"Date\":\"0\"}" };
			pLogs.Add(new ServerUploadData { id = 2, dataType = 0, data = JsonMapper.ToJson(pFacility) });
			LitJson.JsonData pSend = new LitJson.JsonData();
			pSend["CycleLog"] = JsonMapper.ToJson(pLogs);
			ConnectionInfo pCycle = pNet.Connect("status_cycle", sUid, sSid, pSend.ToJson());
			Wait(pCycle);
			ResultBase pCycleResult = new ResultBase();
			pCycleResult.LoadFromJsonString(pCycle.GetDownloadText());
			Assert.Equal("0000", pCycleResult.code);

			pResume = Resume(pNet, sUid, sSid);
			Assert.Equal(321, pResume.fielddata.sGold.GetValue());
			Assert.Equal(12, pResume.fielddata.sMana.GetValue());
			Assert.Equal(1, pResume.fielddata.sNpcTable[3]);
			Assert.Equal(iFacilities + 1, pResume.fielddata.pFactoryData.Count);
			Assert.Equal("0/30", pResume.fielddata.pFactoryData[iFacilities].GetName());
		}
		finally
		{
			EngineHost.Reset();
			Environment.SetEnvironmentVariable("QRPG_SERVER", sOldServer);
			pServer.Stop();
		}
	}

	static void Wait(ConnectionInfo pInfo)
	{
		// Gives up after 100 frames; the assert then fails the test instead of hanging on a
		// connection that never ends.
		for (int i = 0; i < 100 && !pInfo.IsEnd(); i++) EngineHost.Frame();
		Assert.True(pInfo.IsEnd());
	}

	// The title's Result classes are private to TitleManager.
	static ResultBase Call(NetworkManager pNet, string sResult, string sApi, string sUid, string sSid, string sData)
	{
		ConnectionInfo pInfo = pNet.Connect(sApi, sUid, sSid, sData);
		Wait(pInfo);
		// Passing true to CreateInstance lets it use the private nested type's non-public
		// constructor.
		ResultBase pResult = (ResultBase)Activator.CreateInstance(typeof(TitleManager).GetNestedType(sResult, BindingFlags.NonPublic), true);
		pResult.LoadFromJsonString(pInfo.GetDownloadText());
		return pResult;
	}

	/// <summary>
	/// Reads a public instance field by reflection; the cast throws if that field does not hold a
	/// string.
	/// </summary>
	static string Field(ResultBase pResult, string sName) { return (string)pResult.GetType().GetField(sName).GetValue(pResult); }

	static PlayerSaveDataDownloadProc.ResultPlayerDataDownload Resume(NetworkManager pNet, string sUid, string sSid)
	{
		// A resume sends no data field, only the uid and sid.
		ConnectionInfo pInfo = pNet.Connect("status_resume", sUid, sSid, null);
		Wait(pInfo);
		PlayerSaveDataDownloadProc.ResultPlayerDataDownload pResult = new PlayerSaveDataDownloadProc.ResultPlayerDataDownload();
		pResult.LoadFromJsonString(pInfo.GetDownloadText());
		return pResult;
	}
}
