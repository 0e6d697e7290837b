using UnityEngine;

/// <summary>
/// チュートリアルタイプ
/// </summary>
public enum Tutorial
{
	/// <summary>
	/// Single3 is 8 and Recovery2 is 11 here, unlike the same names in TutorialIndex, where they
	/// are 1 and 4.
	/// </summary>
	None		= 0,	
	Edit		,		//　編集
	Single1		,		// シングル１回目
	ReEmploy	,		// 再雇用
	Single2		,		// シングル２回目
	PreMulti	,		// マルチ事前説明
	Multi		,		// マルチ
	Ending		,		// エンディング
	Single3		,		// シングル３回目
	Single4		,		// シングル４回目
	Recovery	,		// リカバリー
	Recovery2	,		// リカバリー２
	Sp1_begin	,		// スペシャルステージ１始め
	Sp1_end		,		// スペシャルステージ１終わり
	Max			,
	First		,		// 一巡目終了 (after Max, so it names no tutorial to run)
}

public enum NpcTable
{
	/// <summary>
	/// Each member's value equals its number: NPC_148 is 148 and Max is 149.
	/// </summary>
	NPC_000 = 0,
	NPC_001,
	NPC_002,
	NPC_003,
	NPC_004,
	NPC_005,
	NPC_006,
	NPC_007,
	NPC_008,
	NPC_009,
	NPC_010,
	NPC_011,
	NPC_012,
	NPC_013,
	NPC_014,
	NPC_015,
	NPC_016,
	NPC_017,
	NPC_018,
	NPC_019,
	NPC_020,
	NPC_021,
	NPC_022,
	NPC_023,
	NPC_024,
	NPC_025,
	NPC_026,
	NPC_027,
	NPC_028,
	NPC_029,
	NPC_030,
	NPC_031,
	NPC_032,
	NPC_033,
	NPC_034,
	NPC_035,
	NPC_036,
	NPC_037,
	NPC_038,
	NPC_039,
	NPC_040,
	NPC_041,
	NPC_042,
	NPC_043,
	NPC_044,
	NPC_045,
	NPC_046,
	NPC_047,
	NPC_048,
	NPC_049,
	NPC_050,
	NPC_051,
	NPC_052,
	NPC_053,
	NPC_054,
	NPC_055,
	NPC_056,
	NPC_057,
	NPC_058,
	NPC_059,
	NPC_060,
	NPC_061,
	NPC_062,
	NPC_063,
	NPC_064,
	NPC_065,
	NPC_066,
	NPC_067,
	NPC_068,
	NPC_069,
	NPC_070,
	NPC_071,
	NPC_072,
	NPC_073,
	NPC_074,
	NPC_075,
	NPC_076,
	NPC_077,
	NPC_078,
	NPC_079,
	NPC_080,
	NPC_081,
	NPC_082,
	NPC_083,
	NPC_084,
	NPC_085,
	NPC_086,
	NPC_087,
	NPC_088,
	NPC_089,
	NPC_090,
	NPC_091,
	NPC_092,
	NPC_093,
	NPC_094,
	NPC_095,
	NPC_096,
	NPC_097,
	NPC_098,
	NPC_099,
	NPC_100,
	NPC_101,
	NPC_102,
	NPC_103,
	NPC_104,
	NPC_105,
	NPC_106,
	NPC_107,
	NPC_108,
	NPC_109,
	NPC_110,
	NPC_111,
	NPC_112,
	NPC_113,
	NPC_114,
	NPC_115,
	NPC_116,
	NPC_117,
	NPC_118,
	NPC_119,
	NPC_120,
	NPC_121,
	NPC_122,
	NPC_123,
	NPC_124,
	NPC_125,
	NPC_126,
	NPC_127,
	NPC_128,
	NPC_129,
	NPC_130,
	NPC_131,
	NPC_132,
	NPC_133,
	NPC_134,
	NPC_135,
	NPC_136,
	NPC_137,
	NPC_138,
	NPC_139,
	NPC_140,
	NPC_141,
	NPC_142,
	NPC_143,
	NPC_144,
	NPC_145,
	NPC_146,
	NPC_147,
	NPC_148,

	Max,
};

/// <summary>
/// リリースステータス
/// </summary>
public enum NpcReleaseStatus
{
	None	= 0, 					/// 不明
	NewStage, 						/// new
	ReleaseStage, 					/// 解放
	CompleteStage,					/// 完了
	/// <summary>
	/// ReleaseStage2 is 4, above CompleteStage at 3, so a check for values at or past CompleteStage
	/// also matches it.
	/// </summary>
	ReleaseStage2, 					/// 解放2
	
	Max,
};

/// <summary>
/// NPCマップの種類 (NPCテーブルの添字)
/// </summary>
public enum NpcMapType
{
	TYPE_VILLAGE	= 0,			/// 村 (最初に開放されるステージ)
};

/// <summary>
/// WebViewダイアログスタイル
/// </summary>
public enum WebViewStyle
{
	/// <summary>
	/// Max is 2, one past Capture at 1.
	/// </summary>
	Startup = 0,		//起動
	Capture	,			
	Max		,
}

/// <summary>
/// 定義値
/// </summary>
public enum Define
{
	MAIN_ORIENTATION	= (int)NoahUnity.Noah.Orientation.LANDSCAPE,	/// 画面の向き (横)
}
