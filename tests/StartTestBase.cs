using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;

// What the tests of the start share: a server stand-in of their own on a free port, PlayerPrefs files of their own (a
// file a player), and starts of the game (Play.Program.Run), each with the engine reset first, running typed input and
// the test's own steps between its lines.
public abstract class StartTestBase : IDisposable
{
	protected const string Anchor = "UI/Camera/Anchor";
	protected const string Dialog = Anchor + "/DialogBox(Clone)";
	protected const string Notice = Anchor + "/InfoWebViewMenu";
	protected const string TopMenu = Anchor + "/Editor/TopMenuContainer/TopMenu/";
	protected const string Information = Anchor + "/Editor/InfoContainer/Information";
	protected const string Oparation = Anchor + "/Editor/OparationContainer/Oparation/";
	protected readonly GameServer.Server m_pServer;
	readonly List<string> m_pPrefs = new List<string>();
	readonly string m_sOldServer = Environment.GetEnvironmentVariable("QRPG_SERVER");
	readonly string m_sOldPrefs = Environment.GetEnvironmentVariable("QRPG_PREFS");

	protected StartTestBase()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int iPort = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		m_pServer = new GameServer.Server(iPort);
		m_pServer.Start();
		Environment.SetEnvironmentVariable("QRPG_SERVER", m_pServer.Url);
	}

	public void Dispose()
	{
		EngineHost.Reset();
		m_pServer.Stop();
		Environment.SetEnvironmentVariable("QRPG_SERVER", m_sOldServer);
		Environment.SetEnvironmentVariable("QRPG_PREFS", m_sOldPrefs);
		foreach (string sPrefs in m_pPrefs) File.Delete(sPrefs);
	}

	// The server stand-in's state (read by reflection: the stand-in shows its state to no one).
	object Game()
	{
		return typeof(GameServer.Server).GetField("m_game", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_pServer);
	}

	// The player that the server stand-in keeps under that pid.
	protected object KeptPlayer(string sPid)
	{
		object pGame = Game();
		foreach (object pPlayer in (IEnumerable)pGame.GetType().GetField("m_players", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pGame))
			if ((string)pPlayer.GetType().GetField("Pid").GetValue(pPlayer) == sPid) return pPlayer;
		return null;
	}

	// The base (the save data) that the server stand-in keeps for the player with that pid.
	protected LitJson.JsonData KeptBase(string sPid)
	{
		object pPlayer = KeptPlayer(sPid);
		return (LitJson.JsonData)pPlayer.GetType().GetField("Base").GetValue(pPlayer);
	}

	// The number of that type in the list of entries that the JSON holds, as the server keeps it (-1: no entry).
	protected static int Num(LitJson.JsonData pList, string sTypeField, int iType)
	{
		foreach (LitJson.JsonData pEntry in pList)
			if ((int)pEntry[sTypeField] == iType) return (int)pEntry["m_iNum"];
		return -1;
	}

	// Each facility of that type in the kept base of the player with that pid: its data, written back after pEach.
	protected void KeptFacilities(string sPid, FacilityType eType, Action<LitJson.JsonData> pEach)
	{
		foreach (LitJson.JsonData pItem in KeptBase(sPid)["pFactoryData"])
		{
			LitJson.JsonData pData = LitJson.JsonMapper.ToObject((string)pItem["m_strData"]);
			if ((int)pData["Type"] != (int)eType) continue;
			pEach(pData);
			pItem["m_strData"] = pData.ToJson();
		}
	}

	// A request of the player with that pid, with its uid and sid, as another start of the player's would send it to
	// the server stand-in (another device's, or an attacker's start, which cannot run beside the test's); the answer.
	protected LitJson.JsonData Send(string sPid, string sApi, string sData)
	{
		object pPlayer = KeptPlayer(sPid), pGame = Game();
		object[] pArgs = { sApi, pPlayer.GetType().GetField("Uid").GetValue(pPlayer), pPlayer.GetType().GetField("Sid").GetValue(pPlayer), LitJson.JsonMapper.ToObject(sData) };
		return (LitJson.JsonData)pGame.GetType().GetMethod("Call").Invoke(pGame, pArgs);
	}

	// A PlayerPrefs file of the test's own: a player.
	protected string NewPrefs()
	{
		string sPrefs = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "qrpg-test-" + Guid.NewGuid().ToString("N") + ".json");
		m_pPrefs.Add(sPrefs);
		return sPrefs;
	}

	// A start with the player's PlayerPrefs file, running the parts in turn: input lines, and the test's own steps.
	protected static string Run(string sPrefs, params object[] pParts)
	{
		Environment.SetEnvironmentVariable("QRPG_PREFS", sPrefs);
		EngineHost.Reset();
		StringWriter pOut = new StringWriter();
		Play.Program.Run(new Parts(pParts), pOut);
		return pOut.ToString();
	}

	sealed class Parts : TextReader
	{
		readonly Queue<object> m_pParts;
		TextReader m_pNow = new StringReader("");

		public Parts(object[] pParts) { m_pParts = new Queue<object>(pParts); }

		public override string ReadLine()
		{
			string sLine;
			while ((sLine = m_pNow.ReadLine()) == null)
			{
				if (m_pParts.Count == 0) return null;
				object pPart = m_pParts.Dequeue();
				if (pPart is Action) ((Action)pPart)();
				else m_pNow = new StringReader((string)pPart);
			}
			return sLine;
		}
	}

	// A button's message: the object at sTarget receives InuOnButtonClick with the button.
	protected static string Tap(string sPath, string sTarget)
	{
		return "tap " + sPath + " InuOnButtonClick " + sTarget + "\n";
	}

	// A touch at the screen point (X Y) or on the object at the path, held two frames, iTimes over.
	protected static string Touch(string sWhere, int iTimes = 1)
	{
		string sLines = "";
		for (int i = 0; i < iTimes; i++) sLines += "touch " + sWhere + "\nframes 2\nrelease\nframes 5\n";
		return sLines;
	}

	// In a battle: a knight dropped at the enemy's left edge by a touch held three frames, iTimes over.
	protected static string Drop(int iTimes = 1)
	{
		string sLines = "";
		for (int i = 0; i < iTimes; i++) sLines += "touch 568 320\nframes 3\nrelease\nframes 3\n";
		return sLines;
	}

	// From the first start through the policy pages and the language dialog to a name entered and sent.
	protected static string NameEntry(string sName)
	{
		return "frames 300\n"
			+ "tap " + Anchor + "/UserPolicy/PolicyPage/YesBtn InuOnButtonClick\nframes 5\n"
			+ "tap " + Anchor + "/UserPolicy/CheckPage/SelectBtn/YesBtn InuOnButtonClick\nframes 200\n"
			+ Tap(Dialog + "/LangBtn/Japanese", Dialog) + "frames 60\n"
			+ "tap " + Anchor + "/NameWindow ClickNameWindow\ntype " + sName + "\n"
			+ "tap " + Anchor + "/NameWindow/Btn SetNameBtn\nframes 30\n";
	}

	// A new player's first start to the base, the notice closed.
	protected static string FirstStart(string sName)
	{
		return NameEntry(sName) + Tap(Dialog + "/OkBtn", Dialog) + "frames 600\n" + Tap(Notice + "/Bar/CloseBtn", Notice) + "frames 30\n";
	}

	// A later start to the base: its notice opens later than on the first start.
	protected const string NextStart = "frames 900\ntap " + Notice + "/Bar/CloseBtn InuOnButtonClick " + Notice + "\nframes 30\n";

	// Shop > BUTTON (its page) > ITEM, each tap followed by iFrames frames.
	protected static string Shop(string sButton, string sItem, int iFrames = 10)
	{
		string sFrames = "frames " + iFrames + "\n";
		return "tap " + TopMenu + "ShopBtn InuOnButtonClick\n" + sFrames + Tap(Anchor + "/ShopMenu/Button/" + sButton, Anchor + "/ShopMenu")
			+ sFrames + Tap(Anchor + "/FacilityMenu/Button/Grid/" + sItem, Anchor + "/FacilityMenu") + sFrames;
	}

	// The tests touch the base's facilities at screen y 310, the lower edge of their placeholder's collider: the maid who
	// walks the ground row stands in front of its middle (y 320), and a touch on her picks her up instead.
	// A facility bought in the shop (SHOPBUTTON > ITEM), dragged to the free cells at block x 25..27 and placed, its
	// building shortened with crystals, and selected again (its buttons shown).
	protected static string Built(string sShopButton, string sItem)
	{
		return Shop(sShopButton, sItem)
			+ "touch 568 310\nframes 2\ntouch 900 310\nframes 2\ntouch 1261 310\nframes 2\nrelease\nframes 2\n"
			+ "tap " + Oparation + "OnBtn InuOnButtonClick\nframes 10\n"
			+ "touch 1261 310\nframes 2\nrelease\nframes 2\n"
			+ "tap " + Oparation + "CrystalBtn InuOnButtonClick\nframes 3\n"
			+ "tap " + Anchor + "/DialogBox/SelectBtn/OkBtn InuOnButtonClick " + Anchor + "/DialogBox\nframes 3\n"
			+ "touch 1261 310\nframes 2\nrelease\nframes 2\n";
	}

	// Shop > decoration > block, dragged from the screen's middle to the second row at screen x (block x 21 at 781,
	// x 16 at 181, x 20 at 674) and OK pressed: placed where the spot allows it.
	protected static string Block(int iX)
	{
		return Shop("02_SousyokuButton", "item000", 30)
			+ "touch 568 310\nframes 2\ntouch " + iX + " 607\nframes 2\nrelease\nframes 2\n"
			+ "tap " + Oparation + "OnBtn InuOnButtonClick\nframes 30\n";
	}

	// The hero base (defense, 150 mana) built and the first hero (the master knight) employed there.
	protected static readonly string HeroBase = Built("04_SeisanButton", "item001")
		+ "tap " + Oparation + "HeroBtn InuOnButtonClick\nframes 3\n"
		+ "tap " + Anchor + "/HeroMenu/Button/Grid/item000 InuOnButtonClick " + Anchor + "/HeroMenu\nframes 3\n"
		+ "tap " + Anchor + "/HeroInfoMenu/Button/Recast/Button InuOnButtonClick " + Anchor + "/HeroInfoMenu\nframes 3\n";

	// A buy in the treasure shop (crystals for gold or mana), confirmed.
	protected static string Treasure(string sItem)
	{
		return Shop("00_ZaihouButton", sItem)
			+ Tap(Dialog + "/SelectBtn/OkBtn", Dialog) + "frames 30\n";
	}

	// Gold from the treasure shop, the fortress (touched where it stands) upgraded to the rank that a magic labo needs
	// and shortened with crystals, then the magic labo built; its end starts the Recovery tutorial.
	protected static readonly string MagicLabo = Treasure("item011")
		+ "touch 515 310\nframes 2\nrelease\nframes 2\ntap " + Oparation + "UpgradeBtn InuOnButtonClick\nframes 5\n"
		+ Tap(Anchor + "/FactoryInfomationMenu/Upgrade/UpgradeBtn00", Anchor + "/FactoryInfomationMenu") + "frames 10\n"
		+ "touch 515 310\nframes 2\nrelease\nframes 2\ntap " + Oparation + "CrystalBtn InuOnButtonClick\nframes 3\n"
		+ Tap(Anchor + "/DialogBox/SelectBtn/OkBtn", Anchor + "/DialogBox") + "frames 30\n" + Built("03_GunjiButton", "item002");

	protected const string SingleMapMenu = Anchor + "/SingleMapMenu";
	// The single play menu, after the special event's opening message (shown the first time), closed by a touch.
	protected const string SingleMenu = "tap " + TopMenu + "BattleBtn InuOnButtonClick\nframes 10\n"
		+ "tap " + TopMenu + "SinglePlayBtn InuOnButtonClick\nframes 60\ntouch 100 600\nframes 2\nrelease\nframes 60\n";
	// The single play menu's first NPC map, and its information (what there is to take).
	protected const string SingleMap = SingleMenu
		+ "tap " + SingleMapMenu + "/BG_Offset/Scroll/Grid/BG000/000 InuOnButtonClick " + SingleMapMenu + "\nframes 10\n"
		+ "labels " + SingleMapMenu + "/Infomation\n";
	// The map's information confirmed (its OK button): the battle there.
	protected const string SingleMapOk = "tap " + SingleMapMenu + "/Infomation/OkBtn OnOkButtonClick " + SingleMapMenu + "/Infomation\n";

	// A new player has no units and no gold (the game's first save); training at an Inn (MenuTouchTests) and filling
	// gold pits would make each battle test long. So this stands for the knights the player would have trained and the
	// gold the gold pits would have given: added to the save data by the game's own GlobalVariable and queued for the
	// game's FacilityAutoUpload, which sends them to the server in its 10-second cycle (the frames 300 after this step).
	protected static Action Army(int iKnights, int iGold)
	{
		return delegate
		{
			for (int i = 0; i < iKnights; i++) GlobalVariable.Instance.AddEmploymentUnit(CharacterType.PC_KNIGHT);
			GlobalVariable.Instance.AddAssetCost(AssetCostKind.Gold, iGold);
			FacilityAutoUpload.Instance.AddSyncUnitSaveData();
			FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
		};
	}
}
