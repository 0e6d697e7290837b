/*
 * Collects the game's shared constants: folder-path strings, Unity tag names and many enums whose
 * integer values serve as indices, counts, data columns and stored values. Path builds its longer
 * paths by string concatenation during static initialization, in declaration order, and its two
 * methods append a category folder at call time. Many enums end in a Max member equal to the
 * number of entries before it, but some alias Max to an earlier member or place None after Max.
 * Several enums reuse the same names with different numbers, so a cast from one to another does
 * not keep the meaning.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//---------------------------------------------------------------------------
// @file CommonData
// @brief 共通データ群
//---------------------------------------------------------------------------
// @def パス
//---------------------------------------------------------------------------
public class Path
{
	/// <summary>
	/// Every Path string is a public static field that is not readonly, so any code can reassign it
	/// at run time; fields built from others below get their text once when the class initializes,
	/// while GetAtlasPath and GetAtlasPathResources read the current values on each call.
	/// </summary>
	public static String Script = "Scripts/";
	public static String UnityScript = "UnityScripts/";
	public static String Prefab = "Prefab/";
	public static String PrefabEffect = "Prefab/EffectPrefab/";
	public static String Data = "Data/";
	public static String StageTxt = "Data/StageTxt/";
	public static String GameObject = "Prefab/ChildPrefab/";
	/// <summary>
	/// PathToAtlas, GetAtlasPathResources and DynamicResources read Resources; static initializers
	/// run top to bottom, so it must stay above the fields that use it, or they would concatenate
	/// null, which C# treats as empty, and PathToAtlas would come out as just "Atlas/".
	/// </summary>
	public static String Resources = "Resources/";
	public static String SE = "SE/";
	public static String BGM = "BGM/";
	
	public static String Player = "Player/";
	public static String Model = "Model/";
	public static String Atlas = "Atlas/";
	/// <summary>
	/// Evaluates once to "Resources/Atlas/"; it spells "Atlas/" as its own literal instead of
	/// reading the Atlas field, so a later reassignment of Resources or Atlas does not reach it,
	/// while GetAtlasPathResources does see such changes.
	/// </summary>
	public static String PathToAtlas = Resources + "Atlas/";
	/// <summary>
	/// Holds the same text as Atlas but is a separate field; reassigning one leaves the other
	/// unchanged.
	/// </summary>
	public static String AtlasBase = "Atlas/";
	
	public static String Particle = "Particle/";
	/// <summary>
	/// Evaluates once to "Particle/Demo/".
	/// </summary>
	public static String ParticleDemo = Particle + "Demo/";

	/// <summary>
	/// Evaluates once to "Model/Other/" from the Model field above it.
	/// </summary>
	public static String MonumentModelPath = Path.Model + "Other/";

	/// <summary>
	/// Appends the category and a trailing slash to Atlas, e.g. "UI" gives "Atlas/UI/"; a null
	/// category gives "Atlas//" because string concatenation treats null as empty.
	/// </summary>
	public static String GetAtlasPath(String category)
	{
		return Atlas + category + "/";
	}
	/// <summary>
	/// Same as GetAtlasPath with Resources in front, e.g. "UI" gives "Resources/Atlas/UI/", which
	/// equals PathToAtlas plus the category only while Resources and Atlas keep their initial
	/// values.
	/// </summary>
	public static String GetAtlasPathResources(String category)
	{
		return Resources + Atlas + category + "/";
	}

	public static String maidPath = "MAID";

	public static CString maidMaterial = new CString(
		"COLOR1", 
		"COLOR2",
		"COLOR3",
		"COLOR4");

	/// <summary>
	/// The sum of the Resources string and a CString has to end up as a CString, so how the two
	/// combine is decided by CString's own operators or conversions; the literal carries a {0}
	/// composite-format placeholder.
	/// </summary>
	public static CString DynamicResources = Resources +  new CString( "資源/{0}", "");
}

//---------------------------------------------------------------------------
// @def タグ
//---------------------------------------------------------------------------
public class TagName
{
	/// <summary>
	/// Unity compares tags as exact, case-sensitive strings, so each value must match an entry in
	/// the project's tag list; Untagged, Respawn, Finish, EditorOnly and Player are tags Unity
	/// defines by default, the rest have to be added to the project. Some tags here are plain
	/// strings and some are CString, so callers deal with both types.
	/// </summary>
	public static String Untagged					= "Untagged";
	public static String Respawn					= "Respawn";
	public static String Finish						= "Finish";
	public static CString EditorOnly				= new CString( "EditorOnly" );

	public static CString Base						= new CString( "Base" );

	public static CString Player					= new CString( "Player" );
	public static CString Enemy						= new CString( "Enemy" );
	public static String Hero						= "Hero";

	public static CString Factory					= new CString( "Factory" );
	public static CString FactoryCollider			= new CString( "FactoryCollider" );
	public static CString FactoryEdge				= new CString( "FactoryEdge" );
	public static CString FactoryCamera				= new CString( "FactoryCamera" );
	public static CString FactoryBlock				= new CString( "FactoryBlock" );
	public static string FactoryBlockTop			= "FactoryBlockTop";
	public static String FactoryNavigateCollider	= "FactoryNavigateCollider";
	public static String FactoryNavigateTop			= "FactoryNavigateTop";
	public static String FactoryStandBlock			= "FactoryStandBlock";
	
	public static CString CharacterController		= new CString( "CharacterController" );
}

//---------------------------------------------------------------------------
// @enum シーン
//---------------------------------------------------------------------------
public enum SceneType
{
	None,
	Load,
	Title,
	Edit,
	SelectStage,
	Battle,
	BattleLoad,
	Result,
	HeroProfile,
	Option,
	Resource,
	Ranking,
	Replay,
	User,

	/// <summary>
	/// Max is 14, one past User, so it counts the scenes as long as new scenes are added above it.
	/// </summary>
	Max,
};
//---------------------------------------------------------------------------
// @enum キャラ状態
//---------------------------------------------------------------------------
public enum CharaThinkState
{
	None,
	WorkerInit,
	Fall,
	Walk,
	StaircaseLeftWait,
	StaircaseRightWait,
	StaircaseLeftUp,
	StaircaseRightUp,
	StaircaseLeftDown,
	StaircaseRightDown,
	StaircaseEnd,
	Jump,
	Attack,
	Wait,
	End,
	/// <summary>
	/// Max is an alias of End, both 14, not a count one past the last state; because two names
	/// share 14, Enum.GetName or ToString on that value may return either name.
	/// </summary>
	Max = End,
};
//---------------------------------------------------------------------------
// @enum キャラタイプ
//---------------------------------------------------------------------------
public enum CharacterType
{
	/// <summary>
	/// Values are positional: CHR_NONE is 0, the entries commented as player run 1 to 15, HERO_
	/// entries 16 to 25, NPC_ entries 26 to 35, the CHR_ enemy entries 36 to 40 and EX_KUMA 41, so
	/// inserting a member renumbers everything after it.
	/// </summary>
	CHR_NONE,

	CHR_AHRIMAN,		// アリマン　	(プレイヤー)
	PC_CARBUNCLE,		// カーバンクル	(プレイヤー)
	PC_ARCHER,			// アーチャー 	(プレイヤー)
	PC_FAIRY,			// 妖精		(プレイヤー)
	PC_GOLEM,			// ゴーレム 	(プレイヤー)
	PC_KNIGHT,			// 騎士		(プレイヤー)
	PC_WIZARD,			    // 術師		(プレイヤー)
	PC_DRAGONAR,		// ドラゴニュート (プレイヤー)
	PC_MAID,			// メイド (プレイヤー)
	CHR_MAMMY,			// マミー		(プレイヤー)
	CHR_ORC,			// オーク 		(プレイヤー)
	CHR_SAMURAI,		// サムライ		(プレイヤー)
	CHR_SKELTON,		// スケルトン 	(プレイヤー)
	PC_SLIME,			// スライム 	(プレイヤー)
	PC_SUCCUBUS,		// サキュバス 	(プレイヤー)
	HERO_MASTERKNIGHT,		// マスターナイト
	HERO_BARUKYURIA,		// バルキュリア
	HERO_MASTERMAHO,		// マスター魔法使い
	HERO_MASTERMICHAEL,		// マスター☆ミカエル
	HERO_NIGUGURATOFU_1,	// ニグラス・ナ＝トフ
	HERO_REDDRAGON,			// レッドドラゴン
	HERO_LEVIATHAN,			// リヴァイ＝アタン
	HERO_ECHIDNA,			// エキドナ
	HERO_VALKYRIE,			// ヴァルキリー
	HERO_NIGUGURATOFU_2,

	NPC_AHRIMAN,		// アリマン　	(エネミー)
	NPC_DRAGONA,		// ドラゴニュート (エネミー)
	NPC_GOLEM,			// ゴーレム 	(エネミー)
	NPC_KNIGHT,			// 騎士		(エネミー)
	NPC_MAMMY,			// マミー		(エネミー)
	NPC_ORC,			// オーク 		(エネミー)
	NPC_SAMURAI,		// サムライ		(エネミー)
	NPC_SKELTON,		// スケルトン 	(エネミー)
	NPC_SUCCUBUS,		// サキュバス 	(エネミー)
	NPC_WIZARD,			    // 術師		(エネミー)

	CHR_ECHIDNA,		// エキドナ (エネミー)
	CHR_LEVIATHAN,		// リヴァイ＝アタン (エネミー)
	CHR_NIGGURATH,		// ニグラス・ナ＝トフ (エネミー)
	CHR_REDDRAGON,		// レッドドラゴン (エネミー)
	CHR_VALKYRIE,		// ヴァルキリー (エネミー)
	EX_KUMA,			// クマ
	/// <summary>
	/// Max comes to 42; HeroAll and All are pinned at 43 and 44, so adding a character before Max
	/// pushes Max onto 43, the same value as HeroAll.
	/// </summary>
	Max,
	HeroAll = 43,
	All = 44,
};
//---------------------------------------------------------------------------
// @enum キャラ陣営
//---------------------------------------------------------------------------
public enum CharacterMode
{
	/// <summary>
	/// default(CharacterMode) is Player, the 0 value.
	/// </summary>
	Player,
	Enemy,
}
//---------------------------------------------------------------------------
// @enum ヒーロー範囲
//---------------------------------------------------------------------------
public enum HeroRange
{
	/// <summary>
	/// A half-open range over CharacterType with fixed numbers: Hero equals HERO_MASTERKNIGHT (16)
	/// and HeroEnd equals NPC_AHRIMAN (26), one past HERO_NIGUGURATOFU_2 (25), so the ten HERO_
	/// entries are those with 16 &lt;= value &lt; 26; inserting into CharacterType does not move
	/// these bounds.
	/// </summary>
	Hero = 16,
	HeroEnd = 26,
}
//---------------------------------------------------------------------------
// @enum キャラバトルタイプ
//---------------------------------------------------------------------------
public enum CharaBattleType
{
	/// <summary>
	/// Archer is 1 and Mage 2 here, while Chara3WayDeadLock has Magician 1 and Archer 2, so casting
	/// a value from one enum to the other swaps mages and archers.
	/// </summary>
	Knight,
	Archer,
	Mage,
	Etc,
	Max,
};
//---------------------------------------------------------------------------
// @enum キャラ移動タイプ
//---------------------------------------------------------------------------
public enum CharaGaitType
{
	Normal,
	Floating,
	Fly,
	Max,
};
//---------------------------------------------------------------------------
// @enum キャラ移動速度タイプ
//---------------------------------------------------------------------------
public enum CharaWalkSpeedType
{
	/// <summary>
	/// Ordered from fastest at 0 to slowest at 4 with no Max member; the count is VerySlow + 1 = 5.
	/// </summary>
	VeryFast,
	Fast,
	Normal,
	Slow,
	VerySlow,
};
//---------------------------------------------------------------------------
// @enum キャラ立ち止まったとき性格タイプ
//---------------------------------------------------------------------------
public enum CharaPersonalityType
{
	None,
	SearchAndKill,
	Siege,
	Work,
	Max,
};
//---------------------------------------------------------------------------
// @enum バトル③竦みタイプ
//---------------------------------------------------------------------------
public enum Chara3WayDeadLock
{
	/// <summary>
	/// Knight, Magician and Archer run 0 to 2 with None at 3, so default(Chara3WayDeadLock) is
	/// Knight, not None.
	/// </summary>
	Knight,
	Magician,
	Archer,
	None,
	Max,
};
//---------------------------------------------------------------------------
// @enum 体力バー色
//---------------------------------------------------------------------------
public enum HpBarColor
{
    Green,
    Blue,
    Red,
}
//---------------------------------------------------------------------------
// @enum モンスターAIの種類
//---------------------------------------------------------------------------
public enum CharaAiParam
{
	/// <summary>
	/// Values are sequential, not bit flags: FACTORY_AND_WALL is its own value 7, and Max is 8.
	/// </summary>
	None,

	ENEMY_ETC,
	HERO_ETC,
	FACTORY_ETC,
	TANK_POMP_ETC,
	ATTACK_FACTORY,
	WALL,

	FACTORY_AND_WALL,

	Max,
};
//---------------------------------------------------------------------------
// @enum AI優先度 (CharaStaticParameterData.CHARA_GRADE の添字順)
//---------------------------------------------------------------------------
public enum AI_Priority
{
	/// <summary>
	/// The AiParam and EnemyAiParam columns of CharaBaseParam run S to D in this same order, so a
	/// block's S column plus a priority lands on its column, e.g. AiParamS (10) + B (2) = 12 =
	/// AiParamB.
	/// </summary>
	S,
	A,
	B,
	C,
	D,

	Max,
};
//---------------------------------------------------------------------------
// @enum キャラ基本データの列 (data/CharaDataList の列の順)
//---------------------------------------------------------------------------
// The column order is the data file's (data/CharaDataList).
public enum CharaBaseParam
{
	/// <summary>
	/// Each member is a zero-based column index, CharaType 0 to StairsPriority 20, 21 columns with
	/// no Max member; AiParamS to AiParamD are 10 to 14 and EnemyAiParamS to EnemyAiParamD 15 to
	/// 19, so moving or inserting a member shifts every later column.
	/// </summary>
	CharaType,			// キャラタイプ
	Name,				// 名前
	Desc,				// 説明
	PersonalityType,	// 性格
	SkyMode,			// 空中モード
	WalkSpeed,			// 歩く速さ
	RecastSize,			// リキャスト　サイズ
	RecastTime,			// リキャスト　時間
	AttackType,			// 攻撃対象(単体or複数)
	AttackTarget,		// 攻撃対象(地上or空中or両方)
	AiParamS,			// AIパラメータ
	AiParamA,
	AiParamB,
	AiParamC,
	AiParamD,
	EnemyAiParamS,		// 敵AIパラメータ
	EnemyAiParamA,
	EnemyAiParamB,
	EnemyAiParamC,
	EnemyAiParamD,
	StairsPriority,		// 坂道優先
};
//---------------------------------------------------------------------------
// @enum グループマスク (ModelBase.SetGroupMask)
// Same group (any common bit) never collides nor attacks. Every unit starts in the
// attacking side's group; the base's facilities and its defending units are put in 2.
//---------------------------------------------------------------------------
public enum GroupMask
{
	/// <summary>
	/// Enemy is bit value 1 and GroupMaskType.Facility is 2; 1 &amp; 2 is 0, so attackers and
	/// facilities share no bit and stay in separate groups, whereas a mask of 3 would share a bit
	/// with both.
	/// </summary>
	Enemy		= 1,	// 攻め込むユニット
};
//---------------------------------------------------------------------------
// @enum グループマスク種別
//---------------------------------------------------------------------------
public enum GroupMaskType
{
	/// <summary>
	/// Kept in a separate enum from GroupMask, so putting both in one mask needs casts to int.
	/// </summary>
	Facility	= 2,	// 施設
};
//---------------------------------------------------------------------------
// @struct 施設自動攻撃対象優先度
//---------------------------------------------------------------------------
public struct CharaAttackPriority
{
	// 建物フラグ
	public bool m_bFacility;

	// 種類
	public CharacterType m_eCharaType;

	// 施設
	public FacilityType m_eFacilityType;
};

//---------------------------------------------------------------------------
// @enum アニメーション
//---------------------------------------------------------------------------
public enum AnimationType
{
	NONE,
	ATTACK,
	DAMAGE,								
	WAIT,							
	WALK,							
	STUN,
	STUN_RECOVER,
	MAX,							
}
//---------------------------------------------------------------------------
// @enum タイトル状態
//---------------------------------------------------------------------------
public enum TitleState
{
	First,//フェードイン
	Main,//タイトル画面
	Resource,//購入画面
	Last,//遷移
};

//---------------------------------------------------------------------------
// @struct プレイヤーのバトルカウント(バトルパラメータ生成用)
public struct PlayerCount{
	/// <summary>
	/// Each counter is a UInt16 holding 0 to 65535; in C#'s default unchecked context an increment
	/// past 65535 wraps to 0, and a new PlayerCount starts with all seven counters at 0.
	/// </summary>
	public UInt16 sniperTrent;//スナイパートレント
	public UInt16 arrowTower;//アーチャータワー
	public UInt16 cannonTower;//キャノンタワー
	public UInt16 pompGold;//金ポンプ金タンク
	public UInt16 heroKnight;//ヒーロー騎士
	public UInt16 heroGolem;//ヒーローゴーレム
	public UInt16 heroFairy;//ヒーロー妖精
};

/// <summary>
/// Holds three PlayerCount structs by value: incrementing through the field path, as in
/// cntDead.heroKnight++, changes the stored count, but a PlayerCount copied into a local variable
/// changes only the copy.
/// </summary>
public class PlayerBattleCount{
	public PlayerCount cntResource;
	public PlayerCount cntBreak;
	public PlayerCount cntDead;
}

//---------------------------------------------------------------------------
// @enum バトル：建物
//---------------------------------------------------------------------------
public enum FacilityType
{
    /// <summary>
    /// Block pieces take 1 to 5, value 6 is skipped, and FacilityStart is set to 7 with StaircaseL
    /// as an alias of the same value, so ToString on 7 may print either name.
    /// </summary>
    None,

	Block,
	RainbowBridgeBlock,
	BlockStaircaseL,
	BlockStaircaseR,
	StandBlock,
	
	FacilityStart = 7,
	StaircaseL = FacilityStart,
	StaircaseR,
	Fortress,
	GoldPomp,
	Training,
	Inn,
	ManaPomp,
	ManaTank,
	ArrowTower,
	CannonTower,
	GuardCamp,
	MagicLabo,
	HeroBase,
	SniperTrent,
	Wall_L,
	Wall_R,
	TrapBom,
	GoldTank,
	TrapTrabasami,
	TrapFlyingBlock,
	TrapMetalCage,
	MagicShooter,
	Mortar,
	// 装飾
	DecoCactus,
	DecoWindmill,
	DecoFountain,
	DecoBonfire,
	DecoPlanting,
	DecoFlowerbed,
	// 障害物
	Obstacle01,
	Obstacle02,
	// 撤去
	RemovalObstacle_L,
	RemovalObstacle_R,
    // モニュメント
    Monument_Mobile,
    Monument_Vita,
    // スペシャル装飾
    SpecialDeco_00,
    SpecialDeco_01,
	/// <summary>
	/// FacilityEnd lands on 44 after SpecialDeco_01 (43) and End and Max are set equal to it, so a
	/// range from FacilityStart up to Max covers 7 to 43, and BlokenOne to SpDeco (45 to 48) fall
	/// outside any loop or array bounded by Max.
	/// </summary>
	FacilityEnd,

	// 巻き戻し専用
	BlokenOne,
	BlokenTow,
	BlokenThree, 

	SpDeco, // ポータル色変更

	End = FacilityEnd,
	Max = End,//プレイヤーが操作する施設の最大値
};

//---------------------------------------------------------------------------
// @enum バトル：施設チェック種別
//---------------------------------------------------------------------------
public enum FacilityTypeForCheck
{
	/// <summary>
	/// Numbers differ from FacilityType, e.g. Fortress is 1 here and 9 there, so values convert
	/// only by name; None sits after Max at 23, so default(FacilityTypeForCheck) is All, not None.
	/// </summary>
	All,
	Fortress,
	GoldPomp,
	Training,
	Inn,
	ManaPomp,
	ManaTank,
	ArrowTower,
	CannonTower,
	GuardCamp,
	MagicLabo,
	HeroBase,
	SniperTrent,
	Wall_L,
	Wall_R,
	GoldTank,
	MagicShooter,
	Mortar,
	PompTankAll,
	AttackFacility,
	Wall,
	Full,
	Max,
	None,
}

//---------------------------------------------------------------------------
// @enum 装飾効果
//---------------------------------------------------------------------------
public enum DecoEffectType
{
	None,
	ManaProduct,
	GoldProduct,
	AttackPoint,
	HitPoint,
	Max,
}

//---------------------------------------------------------------------------
// @enum バトル 施設メニュー
//---------------------------------------------------------------------------
public enum FacilityAssetMenuKind
{
	None,

	Treasure,
	Factory,
	Decoration,
	Offense,
	Defense,
	Shield,
	Crystal,

	Max,
};


//---------------------------------------------------------------------------
// @enum バトル施設アイテム種類
//---------------------------------------------------------------------------
public enum FacilityAssetKind
{
	None,

	Home,
	Resource,
	Gold,

	Attack,
	Trap,

	Product,
	Decoration,
	Obstacle,

	Other,
	Facility,


	Max,
}

//---------------------------------------------------------------------------
// @enum バトル施設情報：メニュー項目
//---------------------------------------------------------------------------
public enum FactoryInfoMenuType
{
	Infomation,
	Upgrade,
	Upgrading,
}

//---------------------------------------------------------------------------
// @enum バトル：壁の向き
//---------------------------------------------------------------------------
public enum FacilityDirection
{
	/// <summary>
	/// default(FacilityDirection) is Both, the 0 value.
	/// </summary>
	Both,
	Left,
	Right,
};
//---------------------------------------------------------------------------
// @enum 背景作成リソース
//---------------------------------------------------------------------------
public enum DdmrType
{
	/// <summary>
	/// Each FREE_n is n - 1, e.g. FREE_001 is 0 and FREE_025 is 24, with Max at 25.
	/// </summary>
	FREE_001,
	FREE_002,
	FREE_003,
	FREE_004,
	FREE_005,
	FREE_006,
	FREE_007,
	FREE_008,
	FREE_009,
	FREE_010,
	FREE_011,
	FREE_012,
	FREE_013,
	FREE_014,
	FREE_015,
	FREE_016,
	FREE_017,
	FREE_018,
	FREE_019,
	FREE_020,
	FREE_021,
	FREE_022,
	FREE_023,
	FREE_024,
	FREE_025,
	Max,
};

//---------------------------------------------------------------------------
// @enum インフォメーション：遷移先選択
//---------------------------------------------------------------------------
public enum NetLoadType
{
	GOTO_EDIT,
	GOTO_TITLE,
	TITLE_TO_STAGE_SELECT,
	FINISH,
};

//---------------------------------------------------------------------------
// @enum 対戦防衛開始画面状態
public enum DefenseState
{
	DefenseNow,
	DownloadDefense,
	Result,//リザルト後の防衛目標
	Max,
}

//---------------------------------------------------------------------------
// @enum リバース用：バトル施設情報
//---------------------------------------------------------------------------
public enum ToSFacilityType
{
	None,
	Up,
	Middle,
	Down,
};
//---------------------------------------------------------------------------
// @enum 操作モード
//---------------------------------------------------------------------------
public enum ModeSelect
{
	None,
	Defiense,
	Offense,
}
//---------------------------------------------------------------------------
// @enum リザルト進み具合
//---------------------------------------------------------------------------
public enum ResultAdvance
{
	None,//選択
	BeforeNextOffense,//対戦開始前
	AfterNextOffense,//対戦あり
}

//---------------------------------------------------------------------------
// @enum ツールチップ
//---------------------------------------------------------------------------
public enum TooltipType
{
	None,
	Stagelost,//ステージ救出時
	OffenseMenu,//対戦メニューで 
	FacilityInfomation,
	NeedGarnestone,
	ExHero,
	use_roomplate,
	noexist,
	Max,
}
//---------------------------------------------------------------------------
// @enum フェード状態
//---------------------------------------------------------------------------
public enum FadeState
{
	None,
	FadeOut,
	FadeIn,
	TransitionIn,
	TransitionWait,
	TransitionOut,
}
//---------------------------------------------------------------------------
// @enum 演出効果
//---------------------------------------------------------------------------
public enum EffectType
{
	/// <summary>
	/// Several names here repeat members of other enums, such as MagicShooter, Training, MagicLabo
	/// and HeroBase, but carry their own numbers; EffectType.MagicShooter is 15 while
	/// FacilityType.MagicShooter is 28.
	/// </summary>
	None,

	Break,//壊れるエフェクト
	Bom,//爆発エフェクト
	CannonSmoke,//砲弾発射時の白い煙
	Smoke,
	DamageObject,
	DamageUnit,
	Arrow,
	FireArrow,
	DarkArrow,
	Cannonball,//砲弾
	CupidArrow,
	HeartBom,
	HeartBomExplostion,
	Storm,
	MagicShooter,
	MortarBom,

	GetMana,
	GetGold,
	GetResource,					//	資源。
	GetCrystal,

	Heal,
	Recovery,

	BreakStage,
	GetGarnestone,					//	ガーネストーン
	GetBravequoise,					//	ブレイブクォーツ
	HeroAura,

	BreakRush01,
	BreakRush02,

	FctStun,

	Muzzle,
	// 魔法Lv.1
	MagicSquare,
	//魔法Lv.2
	MagicThunderBall,
	MagicThunder00,
	//魔法Lv.3
	MagicExplosion,
	MagicExplosionCenter,
	//魔法Lv.4
	MagicRolling,
	//魔法Lv.5
	MagicTyphoon,
	//魔法Lv.6
	MagicClockUp,
	MagicFever01,
	MagicFever02,
	MagicFresh,

	//待機アニメーション後の技エフェクト
	SkillSquare,
	SkillSonic,
	SkillHeal,
	SkillProce,
	SkillUniverse,
	SkillStorm,
	SkillMeteo,
	SkillCascade,
	SkillGrand,
	SkillWindBom,
	SkillWind,
	SkillDead,
	Skill_Range,

	AttackHatk01,
	AttackHatk02,
	AttackStormG,
	AttackStormB,
	AttackFlame,
	AttackThunder,

	Portal_01,
	Portal_02,

	MetalCage,
	ThreeNuts,
	ThreeNutsEx,

	Upgrade,
	Training,
	MagicLabo,
	HeroBase,
	HeroWaitTime,

	FacilityBoost,
	BreakDownBG_02,
	BreakDownBG_03,
	BreakDownBG_Front,

	ResultFever,

	SlimeBreak,
	RedSlimeBreak,
	GoldSlimeBreak,

	UpgradeComp,
	Max,
}
//---------------------------------------------------------------------------
// @enum ボタンの名称
//---------------------------------------------------------------------------
public enum BtnType
{
	OkBtn,
	SelectBtn,
	PurchaseBtn,
	ShopBtn,
	CrystalBtn,
	PresentBtn,
	FriendRequest,//フレンド承認画面への移行
	Connecting,
	Langage,
	Facebook,//Facebook連携
	ErrorBtn,
	Max,
}
//---------------------------------------------------------------------------
// @enum ボタンのアイテム種別
//---------------------------------------------------------------------------
public enum BtnItemType
{
	/// <summary>
	/// Mana 0, Gold 1, Crystal 2 and Resource 3 here, against Gold 1, Mana 2, Resource 3 and
	/// Crystal 4 in AssetCostKind, so converting between the two must go by name.
	/// </summary>
	Mana,
	Gold,
	Crystal,
	Resource,
	Max,
}
//---------------------------------------------------------------------------
// @enum バッジのグループ (BadgeButtonClass.Initialize: 65535 は「!」)
//---------------------------------------------------------------------------
public enum GetBadgeGroupID
{
	/// <summary>
	/// NONE is the only member and equals 65535, so default(GetBadgeGroupID), which is 0, is not
	/// NONE, and any other group id has to be an integer cast to this type.
	/// </summary>
	NONE	= 0xffff,	// グループなし
}
// @enum ダイアログ：ボタンタイプ
public enum MinorDialogBtnType
{
	None,
	OkBtn,
	CanselBtn,
	Years16,
	Years19,
	Max,
}


//---------------------------------------------------------------------------
// @enum バトルカーソル表示物
//---------------------------------------------------------------------------
public enum CursorType
{
	None,
	Point,
	Max,
}

//---------------------------------------------------------------------------
// @enum ブレイクブロック演出状態
//---------------------------------------------------------------------------

public enum BreakBlockEvent
{
	None,
	Start,
	Shake,
	Waiting,
	End,

	Max,
}
//---------------------------------------------------------------------------
// @enum ブロックの種類
//---------------------------------------------------------------------------
public enum BlockType
{
	None,
	Normal,
}

//---------------------------------------------------------------------------
// @enum システム屋
//---------------------------------------------------------------------------
public enum SystemOfSceneType
{
	None,
	CheckRegister,
	Master,
	SelectLangage,//言語選択
	Connecting,
	Max,
}

//---------------------------------------------------------------------------
// @enum ヒーロー情報：メニュー項目
//---------------------------------------------------------------------------
public enum HeroInfoMenuType
{
	INFOMATION,
	UPGRADE,
}
//---------------------------------------------------------------------------
// @enum ヒーロー状態
//---------------------------------------------------------------------------
public enum HeroStatusType
{
	/// <summary>
	/// REST is 1 and SET 2 here, while HeroBaseMenuType has SET 1 and REST 2, so a cast between the
	/// two enums swaps them.
	/// </summary>
	WAIT,
	REST,
	SET,
	LOCK,
}
//---------------------------------------------------------------------------
// @enum ヒーローアイコン状態 (CreateIconFileName のレベル)
//---------------------------------------------------------------------------
public enum HeroState
{
	/// <summary>
	/// NORMAL is the only member and, being 0, also the default.
	/// </summary>
	NORMAL,
}
//---------------------------------------------------------------------------
// @enum ヒーロー基地：メニュー項目
//---------------------------------------------------------------------------
public enum HeroBaseMenuType
{
    WAIT, //待機中
    SET,  //配置中
    REST, //回復中
    INFO, //詳細
	MAX,
}
//---------------------------------------------------------------------------
// @enum メイド職：カラー
//---------------------------------------------------------------------------
public enum MaidColor
{
	Yellow,
	Red,
	Blue,
	Green,
	Purple,
	Max,
}

//---------------------------------------------------------------------------
// @enum 実績表示種別
//---------------------------------------------------------------------------
public enum AchieveDispType
{
	/// <summary>
	/// Twenty-three categories, 0 to 22 with Max 23, in the same order as the groups of three in
	/// Achieve.
	/// </summary>
	ACH_MAINBASE_RANK,
	ACH_GOLDPOMP_RANK,
	ACH_MANAPOMP_RANK,
	ACH_HEROBASE_RANK,
	ACH_GOLDTANK_NUM,
	ACH_MANATANK_NUM,
	ACH_SNIPERTRANT_NUM,
	ACH_KNIGHT_LEVEL,
	ACH_GOLEM_LEVEL,
	ACH_FAIRY_LEVEL,
	ACH_MULTI_GET_GOLD,
	ACH_MULTI_GET_MANA,
	ACH_MULTI_GET_RESOURCE,
	ACH_HEROPOINT,
	ACH_BREAKRUSH_COMBO,
	ACH_SINGLE_STAGE_CLEAR,
	ACH_HERO_RENTAL,
	ACH_MULTI_BREAK_MAINBASE,
	ACH_MULTI_WIN_NUM,
	ACH_MULTI_PERFECT_WIN_NUM,
	ACH_RECOVERY_WIN_NUM,
	ACH_DEFENSE_WIN_NUM,
	ACH_FRIEND_NUM,
	Max,
}

public enum Achieve
{
    /// <summary>
    /// Three tiers per AchieveDispType category, in that enum's order, so tier t (0 to 2) of
    /// category c is c * 3 + t; e.g. ACH_KNIGHT_LEVEL is 7 and 7 * 3 + 1 = 22 is
    /// ACH_KNIGHT_LEVEL_5, and Max is 23 * 3 = 69. The number at the end of each name is part of
    /// the name, not the tier.
    /// </summary>
    ACH_MAINBASE_RANK_3,
    ACH_MAINBASE_RANK_5,
    ACH_MAINBASE_RANK_10,

    ACH_GOLDPOMP_RANK_2,
    ACH_GOLDPOMP_RANK_5,
    ACH_GOLDPOMP_RANK_10,

    ACH_MANAPOMP_RANK_2,
    ACH_MANAPOMP_RANK_5,
    ACH_MANAPOMP_RANK_10,

    ACH_HEROBASE_RANK_3,
    ACH_HEROBASE_RANK_5,
    ACH_HEROBASE_RANK_7,

    ACH_GOLDTANK_NUM_2,
    ACH_GOLDTANK_NUM_3,
    ACH_GOLDTANK_NUM_4,

    ACH_MANATANK_NUM_2,
    ACH_MANATANK_NUM_3,
    ACH_MANATANK_NUM_4,

    ACH_SNIPERTRANT_NUM_1,
    ACH_SNIPERTRANT_NUM_2,
    ACH_SNIPERTRANT_NUM_3,

    ACH_KNIGHT_LEVEL_3,
    ACH_KNIGHT_LEVEL_5,
    ACH_KNIGHT_LEVEL_8,

    ACH_GOLEM_LEVEL_3,
    ACH_GOLEM_LEVEL_5,
    ACH_GOLEM_LEVEL_7,

    ACH_FAIRY_LEVEL_2,
    ACH_FAIRY_LEVEL_3,
    ACH_FAIRY_LEVEL_5,

    ACH_MULTI_GET_GOLD_1,
    ACH_MULTI_GET_GOLD_2,
    ACH_MULTI_GET_GOLD_3,

    ACH_MULTI_GET_MANA_1,
    ACH_MULTI_GET_MANA_2,
    ACH_MULTI_GET_MANA_3,

    ACH_MULTI_GET_RESOURCE_1,
    ACH_MULTI_GET_RESOURCE_2,
    ACH_MULTI_GET_RESOURCE_3,

    ACH_HEROPOINT_1,
    ACH_HEROPOINT_2,
    ACH_HEROPOINT_3,

    ACH_BREAKRUSH_COMBO_2,
    ACH_BREAKRUSH_COMBO_3,
    ACH_BREAKRUSH_COMBO_5,

    ACH_SINGLE_STAGE5_CLEAR,
    ACH_SINGLE_STAGE15_CLEAR,
    ACH_SINGLE_STAGE30_CLEAR,

    ACH_HERO_RENTAL_1,
    ACH_HERO_RENTAL_2,
    ACH_HERO_RENTAL_3,

    ACH_MULTI_BREAK_MAINBASE_1,
    ACH_MULTI_BREAK_MAINBASE_2,
    ACH_MULTI_BREAK_MAINBASE_3,

    ACH_MULTI_WIN_NUM_1,
    ACH_MULTI_WIN_NUM_2,
    ACH_MULTI_WIN_NUM_3,

    ACH_MULTI_PERFECT_WIN_NUM_1,
    ACH_MULTI_PERFECT_WIN_NUM_2,
    ACH_MULTI_PERFECT_WIN_NUM_3,

	ACH_RECOVERY_WIN_NUM_1,
	ACH_RECOVERY_WIN_NUM_2,
	ACH_RECOVERY_WIN_NUM_3,

	ACH_DEFENSE_WIN_NUM_1,
	ACH_DEFENSE_WIN_NUM_2,
	ACH_DEFENSE_WIN_NUM_3,

	ACH_FRIEND_NUM_1,
	ACH_FRIEND_NUM_2,
	ACH_FRIEND_NUM_3,

    Max,
}

public enum AchievementList
{
    Max = 100,
}

//---------------------------------------------------------------------------
// @enum ENTITLEMENTID (TYPE)
//---------------------------------------------------------------------------
public enum EntitlementType
{
	Type00500,
	Type01200,
	Type02500,
	Type06500,
	Type14000,
	Max
}

public enum FPS_VALUE
{
	/// <summary>
	/// Read as a number by casting, so (int)FPS_VALUE.Value gives 30.
	/// </summary>
	Value = 30,
}

//---------------------------------------------------------------------------
// @enum 画面サイズ
//---------------------------------------------------------------------------
public enum DisPlaySize
{
	/// <summary>
	/// Read as numbers by casting, e.g. (int)DisPlaySize.width gives 1136.
	/// </summary>
	width = 1136,
	height = 640,
}

//---------------------------------------------------------------------------
// @enum 表示面
//---------------------------------------------------------------------------
public enum DispType
{
	Surface,
	Back,
	Max,
}

public enum AppMajorVersion
{
	/// <summary>
	/// Each version part is its own one-member enum read by casting its Value: AppMajorVersion 1,
	/// AppMinearVersion 0, AppMinearDecimalVersion 8 and AppBuildVersion 57.
	/// </summary>
	Value = 1,
}
public enum AppMinearVersion
{
	Value = 0,
}
public enum AppMinearDecimalVersion
{
	Value = 8,
}
public enum AppBuildVersion
{
	Value = 57,
}

//---------------------------------------------------------------------------
// @enum magic_
//---------------------------------------------------------------------------
public enum MagicType
{
    None,
    Explosion,
    FreshFlash,
    ClockUp,
    Rolling,
    Typhoon,
    Fever,

    Max,
};

//---------------------------------------------------------------------------
// @enum
//---------------------------------------------------------------------------
public enum FactorySceneType
{
	Edit,
	Battle,
	Infomation,
	Shop,
	Viewer,

	Max,
};

//---------------------------------------------------------------------------
// @enum
//---------------------------------------------------------------------------
public enum IconType
{
	Offence,
	Defence,

	Max,
};
//---------------------------------------------------------------------------
// @enum
//---------------------------------------------------------------------------
public enum FriendListItemButtonItem
{
	None,
	BTN_NAMEPLATE,
	BTN_INFO,
	BTN_REGIST,
	BTN_ERASE,
    BTN_APP,
 	Max 
}


//---------------------------------------------------------------------------
// @enum モンスター配置画面
//---------------------------------------------------------------------------
public enum CharaSceneType
{
	/// <summary>
	/// Edit, Battle and Infomation have the same numbers, 0 to 2, as in FactorySceneType;
	/// default(CharaSceneType) is still Edit, since None is placed at 4.
	/// </summary>
	Edit,
	Battle,
	Infomation,

	Max,
	None,	// 未設定 (after Max, so no value above moves)
};

//---------------------------------------------------------------------------
// @enum フレンド＆ランキング
//---------------------------------------------------------------------------
public enum FriendRankingMenuType
{
	None,

	Friend,
	Ranking,

	End,
}

//---------------------------------------------------------------------------
// @enum フレンド＆ランキング
//---------------------------------------------------------------------------
public enum FriendListItemType
{
	List,
	Regist,
    Pending,
    FriendApp
}

//---------------------------------------------------------------------------
// @enum リソース
//---------------------------------------------------------------------------
public enum AssetCostKind
{
	None,
	Gold,
	Mana,
	Resource,
	Crystal,
	Max
};

//---------------------------------------------------------------------------
// @enum BGM
//---------------------------------------------------------------------------
public enum BGM_LIST
{
    /// <summary>
    /// MAX is 8, the number of tracks listed before it.
    /// </summary>
    TITLE,
    EDIT_01,
    EDIT_02,
    SELECT_01,
    BATTLE_01,
	BATTLE_02,
    WIN,
    LOSE,
	MAX,
};

//---------------------------------------------------------------------------
// @enum オンラインのプレイ種別
//---------------------------------------------------------------------------
public enum BattlePlayType
{
	None,

	MyMap,
	Singleplay,
	Multiplaye,
	Replay,
	Recovery,

	Max,
}

// ステージ難易度
public enum BattleLevel
{
	/// <summary>
	/// None is 0 and Easy to Hard run 1 to 3, so difficulty rises with the value and the default is
	/// None.
	/// </summary>
	None,
	Easy,
	Normal,
	Hard,
}



//---------------------------------------------------------------------------
// @enum チュートリアルトゲームタイプ
//---------------------------------------------------------------------------
public enum TutorialGameType
{
	p_model_next,	// モンスターモデルビュー：次へ
	p_model_play,	// モンスターモデルビュー：戦闘準備

	b_egg,			// 巣の配置
	b_gake,

	b_multi_next,	// マルチプレイ 施設生成 次へ

	End,
}
//---------------------------------------------------------------------------
// @enum
//---------------------------------------------------------------------------
public enum Withdrawal_State
{
	

    /// <summary>
    /// Facebook is 0 and so the default value.
    /// </summary>
    Facebook,       // Facebook連携
    Clear,          // 全データ削除
    Sound,          // サウンド設定
}
/// <summary>
/// Unity serializes enum fields by their integer value, so reordering LanguageType,
/// MonumentModelType or MonumentType changes the meaning of values already saved.
/// </summary>
[System.Serializable]
public enum LanguageType
{
	Japan,
	English,
	TraditionalChinese,

	Max
};
[System.Serializable]
public enum MonumentModelType
{
    /// <summary>
    /// Mobile is 1 and Vita 2 here, while FacilityType has Monument_Mobile 40 and Monument_Vita 41,
    /// so the two differ by 39.
    /// </summary>
    None,
    Mobile, // スマホ
    Vita,   // ヴィータ
    Max,
}
[System.Serializable]
public enum MonumentType
{
    None,
    BattleTime,     // 戦闘時間
    HeroDown,       // ヒーローを倒した数
    Max,
}
