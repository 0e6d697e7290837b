// Loads every shipped data file (Resources/data) through the game's own reader, so that a malformed row fails.
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests in one xUnit collection never run in parallel, so this class does not share the engine
/// with the other engine tests at the same time.
/// </summary>
[Collection("Engine")]
public class DataFilesTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test here starts from a freshly reset
	/// engine.
	/// </summary>
	public DataFilesTests()
	{
		EngineHost.Reset();
	}

	static T Make<T>() where T : Component
	{
		return EngineHost.CreatePlaceholder(typeof(T).Name).AddComponent<T>();
	}

	// Split as the menus do: CRLF rows, the piece after the last CRLF is not a row.
	static string[] Rows(string path)
	{
		// StringSplitOptions.None keeps the empty piece after a trailing CRLF: "a\r\nb\r\n" splits
		// into "a", "b" and "".
		string[] rows = ((TextAsset)Resources.Load(path)).text.Split(new[] { "\r\n" }, StringSplitOptions.None);
		// A file that does not end in CRLF fails here, because its last real row would otherwise
		// be dropped by the slice below.
		Assert.Equal(string.Empty, rows[rows.Length - 1]);
		// Drops only that final empty piece, so the example gives the two rows "a" and "b".
		return rows[..^1];
	}

	// The managers are singletons found by type: make each one once.
	static T One<T>() where T : Component
	{
		// Reuses a manager that an earlier call in the same test already made, so later lookups
		// find exactly one of each type.
		T found = (T)UnityEngine.Object.FindObjectOfType(typeof(T));
		return found != null ? found : Make<T>();
	}

	static MessageManager Texts()
	{
		MessageManager mm = One<MessageManager>();
		mm.Initialize(LanguageType.Japan);
		return mm;
	}

	[Fact]
	public void TextListsHoldOneEntryPerMsgInOrder()
	{
		MessageManager mm = Texts();
		foreach (LanguageType lang in new[] { LanguageType.Japan, LanguageType.English, LanguageType.TraditionalChinese })
		{
			mm.Initialize(lang);
			// Every Msg below Max must have an entry whose first space-separated word is its own
			// enum name, which ties each list's order to the enum.
			for (int i = 0; i < (int)Msg.Max; i++)
				Assert.Equal(((Msg)i).ToString(), mm.GetText((Msg)i).Split(' ')[0]);
			// Max itself is past the list and gives an empty string rather than failing.
			Assert.Equal(string.Empty, mm.GetText(Msg.Max));
			// An argument is appended after a space, as the returned "FCT_FORTRESS_RANK 7" shows.
			Assert.Equal("FCT_FORTRESS_RANK 7", mm.GetText(Msg.FCT_FORTRESS_RANK, "7"));
		}
	}

	[Fact]
	public void MasterDataOfTheStartLoads()
	{
		Texts();
		CharacterManager cm = One<CharacterManager>();
		cm.Initialize();
		// Covers CHR_NONE as well and stops before Max; each type needs a positive level-0 HP and
		// attack time.
		for (CharacterType t = CharacterType.CHR_NONE; t < CharacterType.Max; t++)
		{
			CharaInfo info = cm.GetCharaInfo(t);
			Assert.NotNull(info);
			Assert.NotNull(cm.GetCharaLevelInfo(t));
			Assert.NotNull(cm.GetCharaAnimInfo(t));
			Assert.True(info.GetLevelItem(0).GetHP() > 0 && info.GetAttackTime(0) > 0, t.ToString());
		}
		SkillManager sm = One<SkillManager>();
		sm.Initialize();
		// Only the types between the two HeroRange bounds are heroes, and each one's skill must
		// list at least 30 levels.
		for (CharacterType t = (CharacterType)HeroRange.Hero; t < (CharacterType)HeroRange.HeroEnd; t++)
		{
			HeroLevelDataInfo hero = cm.GetHeroLevelInfo(t);
			Assert.True(hero.GetHeroNum() > hero.GetMaxRank(), t.ToString());
			Assert.True(sm.GetSkillInfo(hero.GetSkillType()).GetSkillLevelItemNum() >= 30);
		}

		MagicManager mg = One<MagicManager>();
		mg.Initialize();
		for (MagicType m = MagicType.Explosion; m < MagicType.Max; m++)
			Assert.True(mg.GetMagicTypeInfo(m).GetRankMax() >= 5, m.ToString());

		MonumentManager mon = One<MonumentManager>();
		mon.Initialize();
		Assert.Equal(30, mon.GetMonumentInfo(MonumentType.BattleTime).GetPower());
		Assert.Equal(MonumentType.HeroDown, mon.GetMonumentInfo(MonumentType.HeroDown).GetMonumentType());
		// A battle's monument drop for an enemy on Vita: the table holds none for that model, so there is none to give.
		Assert.Equal(MonumentType.None, mon.GetMonumentType(MonumentModelType.Vita));

		SpecialDecoManager sp = One<SpecialDecoManager>();
		sp.Initialize();
		for (SpecialDecoType s = SpecialDecoType.HeroTimeUp; s <= SpecialDecoType.HeroRankUp; s++)
			Assert.NotNull(sp.GetSpDecoInfo(s));

		AchievementManager am = One<AchievementManager>();
		am.Initialize();
		// One achievement entry per Achieve value, no more and no fewer.
		Assert.Equal((int)Achieve.Max, am.GetAchievementNum());

		TutorialManager tm = One<TutorialManager>();
		tm.Initialize();
		// The last content of every tutorial from Edit to PreMulti must be an END action.
		for (Tutorial t = Tutorial.Edit; t <= Tutorial.PreMulti; t++)
			Assert.Equal(TutorialAction.END, tm.GetContent(t, tm.GetContentNum(t) - 1).GetAction());
	}

	[Fact]
	public void MenuAndBattleFilesLoad()
	{
		Texts();
		NgWordManager ng = One<NgWordManager>();
		ng.Initialize();
		Assert.False(ng.CheckText("NGWORD"));

		foreach (string row in Rows("data/AchieveDispType"))
		{
			RecordSammaryItem item = new RecordSammaryItem();
			item.Initialize(row.Split(','));
			// Every achievement named in a display row must be a known value below Max.
			for (int j = 0; j < item.GetItemCount(); j++) Assert.NotEqual(Achieve.Max, item.GetItem(j));
		}

		string[] tweets = Rows("data/TweetList");
		// One tweet row per TweetType, and each row's first field must resolve to a Msg other than
		// Max.
		Assert.Equal((int)TweetType.Max, tweets.Length);
		foreach (string row in tweets) Assert.NotEqual(Msg.Max, MessageManager.Instance.GetTextID(row.Split(',')[0]));
		HashSet<int> maids = new HashSet<int>();
		foreach (string row in Rows("data/DdmrList"))
		{
			UnitDdmrItem item = new UnitDdmrItem();
			item.Initialize(row.Split(','));
			Assert.Equal(CharacterType.PC_MAID, item.GetCharacterType());
			Assert.True(item.GetMessageListCount() > 1);
			maids.Add(item.GetMaidIndex());
		}
		// The maid rows cover exactly five distinct maid indices.
		Assert.Equal(5, maids.Count);

		One<CharacterManager>();
		One<MagicManager>();
		One<FacilityDataManager>();
		GlobalVariable gv = One<GlobalVariable>();
		gv.SetDefaultSaveData();
		HashSet<int> pages = new HashSet<int>();
		string[] npc = Rows("data/NpcDataList");
		for (int i = 0; i < npc.Length; i++)
		{
			NpcInfoButton button = Make<NpcInfoButton>();
			// Each NPC row is given its index in the file; the rows together must span at least
			// two pages.
			Assert.True(button.Initialize(i, npc[i].Split(',')));
			pages.Add(button.GetPageIndex());
		}
		Assert.True(pages.Count >= 2);

		Assert.NotEqual(string.Empty, ((TextAsset)Resources.Load("data/Credit")).text);

		PlayerSaveData npcBase = JsonMapper.ToObject<PlayerSaveData>(((TextAsset)Resources.Load("data/NPC/SaveData")).text);
		// The NPC base's unit levels are stored in character type order, one per type.
		for (int i = 0; i < (int)CharacterType.Max; i++) Assert.Equal((CharacterType)i, npcBase.pUnitLevel[i].GetCharaType());
		bool fortress = false;
		foreach (FacilitySaveItem f in npcBase.pFactoryData)
		{
			f.GetPos();
			fortress |= new FacilityBaseSaveData(f.GetData()).GetFacilityType() == FacilityType.Fortress;
		}
		Assert.True(fortress);
		gv.SetEnemyInfo(npcBase);
		// The shipped NPC base names its owner "NPC".
		Assert.Equal("NPC", npcBase.sName);
	}
}
