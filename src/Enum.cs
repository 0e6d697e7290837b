using UnityEngine;

/// <summary>
/// プラットホームタイプ
/// </summary>
public enum PlatformType
{
	None	= 0,
	Android	= 1,
	Iphone	= 2,
	Vita	= 3,
}


/// <summary>
/// メニューのモード
/// </summary>
public enum	OperationMenuMode
{
	/// <summary>
	/// Values follow position from 0: Create is 1 and BoostHero is 24, so
	/// default(OperationMenuMode) is Default.
	/// </summary>
	Default	= 0 ,			// デフォルト
	Create	    	,		// 作成
	CreateStairs	,		// 階段
	ManaCollection	,		// MANA原石採掘
	GoldCollection	,		// GOLD原石採掘
	Labo	    	,		// マジック研究
	LaboCansel  	,		// マジック研究中止
	Employ		    	,		// 傭兵雇用
	Magic		    	,		// マジック
	InfoOnly	    	,		// 情報
	Erase		    	,		// アンテナ撤去
	Turn		    	,		// 撤去 , 回転
	TurnOnly	    	,		// 回転
	Hero		    	,		// 英雄
	BlockStairs		    	,		// 階段生成
	BlockStairsTurn		    	,		// 階段生成
	Trap				,		// 罠
	RecyclingTrap		,		// リサイクル罠
	RecyclingTrapAll	,		// リサイクル罠 全削除
	RecyclingTrapSelectBtn,		// リサイクル罠 選択ボタン
	RemovalBtn,					// 撤去ボタン
    BoostMana,                  // Mana Boost
    BoostGold,                  // Gold Boost
    BoostInn,                   // Inn Boost
    BoostHero,                  // Hero Boost
	/// <summary>
	/// None is 25, not 0, so it is not the default value; any member inserted above it moves None
	/// up by one.
	/// </summary>
	None,						// 操作対象なし
}

/// <summary>
/// ステータスタイプ
/// </summary>
public enum	StaminaDispMode
{
	Fix		= 0 ,				// 固定
	MyParam	    	,			// 自分パラメーター
	Comp	    	,			// 相手パラメーター
	/// <summary>
	/// Max is 3, the count of the modes above it.
	/// </summary>
	Max		    	,
}

/// <summary>
/// ステータスサイズ
/// </summary>
public enum	StaminaDispSize
{
	Small	= 0 ,				// 小型化 100
	Big			,				// 大型化 400
}

/// <summary>
/// ダイアログボタンのタイプ
/// </summary>
public enum	StaminaDialogBtnType
{
	None		= 0 ,			// 不明
	CanselBtn	,				// キャンセルボタン
	/// <summary>
	/// One is 2 and Three is 4, so a member's value is not its button count.
	/// </summary>
	One		    	,			// 1ボタン
	Tow		    	,			// 2ボタン
	Three	    	,			// 3ボタン
	Max		    	,
}

public enum	RecoveryItemType
{
	/// <summary>
	/// On is 0, so an unset RecoveryItemType reads as On.
	/// </summary>
	On			= 0 ,			// on
	Off			,				// off
	Max			,
}

/// <summary>
/// 回復タイプ
/// </summary>
public enum	RecoveryType
{
	Magic		= 0 ,			// マジック
	Hero		,				// 英雄
	Max			,
}

public enum RecoveryFacilityTime
{
	/// <summary>
	/// Holds one number, 10, read through a cast such as (int)RecoveryFacilityTime.Value.
	/// </summary>
	Value	=	10 ,			// 1回復につきかかる回数
}

/// <summary>
/// プレハブタイプ
/// </summary>
public enum ObjType
{
	None			= 0 ,	// 無し
	Facility				,	// 施設
	Character				,	// キャラクター
}

/// <summary>
/// ページタイプ
/// </summary>
public enum PageType
{
	MyPage	= 0 ,			// マイページ
	UserPage			,		// ユーザーページ
	Max					,
}

/// <summary>
/// ツイートするタイプ
/// </summary>
public enum TweetType
{
	/// <summary>
	/// Values follow position from SHOP at 0 to BLOCK_4 at 40, with Max at 41 counting them. Later
	/// kinds such as SINGLE_2 sit just above Max, so no earlier value shifts.
	/// </summary>
	SHOP =	0,	///	ショップ
	MAINBASE,	///	本拠地
	NO_MONEY,	///	お金足りない
	WINNER,		///	君が勝者だ
	BAGOOON,	///	バクーン
	GOOD_LUCK,	///	ドンマイ
	SINGLE,		///	シングル
	REPLAY,		///	リプレイ
	RECOVERY_1,	///	コンパネ回復中
	RECOVERY_2,	///	コンパネ回復待ち
	MAGIC_1,	///	マジック作成開始
	MAGIC_2,	///	マジック作成途中
	HERO_CHANGE,///	英雄転職
	HERO_WAKEUP,///	英雄起床
	HELP,		///	ヘルプ
	SUB_MENU,	///	サブメニュー
	BLOCK_1,	///	扶養ブロック
	BLOCK_2,	///	収入ブロック
	DEFENSE,	///	防衛
	HERO_LEVELUP,///	英雄レベルアップ
	OBSTACLE_1,	///	妨害成功
	OBSTACLE_2,	///	妨害失敗
	RANKUP,		///	ランクアップ
	UNIT_LEVELUP,///	ユニットレベルアップ
	EMPLOY,		///	傭兵雇用
	CAMP,		///	キャンプ
	RANKING,	///	ランキング
	FRIEND_HERO,///	フレンド英雄
	STORAGE_1,	///	倉庫1
	STORAGE_2,	///	倉庫2
	STOREGE_3,	///	倉庫3
	BATTLE_TIME,	///	バトル時間
	BRAVEQUOISE,	///	ブラバキ
	GANESUTON,	///	ガーネストン
	CORRECTION_EFFECT,	///	補正効果
	SLIME,				///	スライム
	SINGLE_2,			///	シングル2
	SINGLE_3,			///	シングル3
	BAGOOON_2,			/// バーグーン2
	BLOCK_3,			///	コスト効果ブロック
	BLOCK_4,			///	時間効果ブロック

	Max
}


/// <summary>
/// リザルトの状態
/// </summary>
public enum ResultState
{
	Init	= 0 ,			// 初期化
	Wait00	    	,
	Wait01	    	,
	FriendRequest	,		// フレンド申請
	RematchDialog	,		// 再戦ダイアログ
	Max		    	,
}

/// <summary>
/// リザルトのモード
/// </summary>
public enum ResultMode
{
	/// <summary>
	/// Max is 4, the count of None, Prefect, Win and Lose.
	/// </summary>
	None		= 0 ,		//　無し
	Prefect		    ,		// 完全勝利
	Win			    ,		// 勝利
	Lose		    ,		// 負け
	Max			    ,
}

/// <summary>
/// リザルトのランク
/// </summary>
public enum ResultRank
{
	/// <summary>
	/// Rank_UP is 0, so an unset ResultRank reads as a rank-up rather than Rank_NONE, which is 2.
	/// </summary>
	Rank_UP	  = 0 ,			// ランクアップ
	Rank_DOWN	    ,		// ランクダウン
	Rank_NONE	    ,		// 変動なし
	Max			    ,
}

////////////////////////////////////////////////////
/// 本拠地レベルアップ

/// <summary>
/// インフォメーションメニューモード
/// </summary>
public enum	UpgradeInfoMode
{
	Shortcut = 0,		/// ショートカット
	Cansel ,			/// 通常
	HeroCansel ,		/// 英雄
}


////////////////////////////////////////////////////
/// ショップメニュー

/// <summary>
/// ショップメニュー表示タイプ
/// </summary>
public enum ShopMenuDisp
{
	ShopTopMenu		= 0,
	ShopFactory		,
	ShopTreasure	,
	ShopShield		,
}


/// <summary>
/// ショップ部門タイプ
/// </summary>
public enum ShopMenuItem
{
	/// <summary>
	/// Close is 6 and Max is 7, so Max counts Close as a department too.
	/// </summary>
	Treasure	= 0,			// 宝箱部門
	Shield		,				// 盾部門
	Decoration	,				// 飾り部門		FIX TO ( FIELD )
	Factory		,				// 工場部門
	Offense		,				// 攻撃部門		FIX TO ( ARMY  )
	Defense		,				// 防衛部門		FIX TO ( WEAPON )
	Close		,				// CLOSE
	Max			,
}

/// <summary>
/// データセットのタイプ
/// </summary>
public enum RankingDataType
{
	DATA_PER		= 0,
	DATA_ALL		,
	MAX				,
}

/// <summary>
/// 表示タイプ
/// </summary>
public enum RankingMenuType
{
	/// <summary>
	/// Max is 4, one past MENU_RIVAL at 3.
	/// </summary>
	MENU_PER		= 0,
	MENU_ALL		,
	MENU_FRIEND		,
	MENU_RIVAL		,
	Max				,
}

/// <summary>
/// 英雄スキルタイプ
/// </summary>
public enum SkillType
{
	/// <summary>
	/// None is 0 and Max is 12, so the eleven skills Sonic through Dead run from 1 to 11.
	/// </summary>
	None	= 0,
	Sonic	,
	Storm	,
	Universe,
	Heal	,
	HealAuto,
	Processor,
	Meteo	,
	Cascade ,
	Wind	,
	Grand ,
	Dead	,
	
	Max		,
}

/// <summary>
/// 英雄能力スキルタイプ
/// </summary>
public enum AbilitySkillType
{
	None	= 0,
	Conquest_1	,		/// 支配力UP
	Conquest_2	,		/// 支配力UP
	Conquest_3	,		/// 支配力UP
}

/// <summary>
/// リプレイ再生タイプ
/// </summary>
public enum ReplayType
{
	None	= 0,
	Defence	,
	Offence	,
	
	Max		,
}

/// <summary>
/// 道タイプ
/// </summary>
public enum StairsType
{
	/// <summary>
	/// There is no Max member; None is 0 and the four directions are 1 to 4.
	/// </summary>
	None	= 0,
	LeftUp	,
	RightUp	,
	LeftDown	,
	RightDown	,
}

/// <summary>
/// チュートリアルのアクションリスト
/// </summary>
public enum	TutorialAction
{
	/// <summary>
	/// NEXT_STEP is 33, after END at 32, and Max is 34.
	/// </summary>
	None		= 0,
	WAIT		,		// 待機
	MAID_FRAME_IN,		// メイドフレーム表示
	MAID_FRAME_OUT,		// メイドフレームOUT
	FUKIDASHI_IN,		// 吹き出し表示
	FUKIDASHI_OUT,		// 吹き出しOUT
	KNIGHT_FRAME_IN,	// 騎士フレーム表示
	KNIGHT_FRAME_OUT,	// 騎士フレームOUT
	KNIGHT_FUKIDASHI_IN,	// 吹き出し表示
	KNIGHT_FUKIDASHI_OUT,	// 吹き出しOUT
	KNIGHT2_FRAME_IN,	// 騎士２フレーム表示
	MAID_KNIGHT2_FRAME_OUT,	// メイドと騎士２フレームOUT
	TALK		,		// 会話
	KNIGHT_TALK	,		// 騎士会話
	DISP_OK_BTN	,		// OKボタン
	YAJIRUSHI	,		// やじるし
	YAJIRUSHI_OFF,		// やじるし消し
	DISABLE_ALL_KOYOU_BTN,	// 全ユニット雇用ボタン無効
	DISABLE_ALL_SHOP_BTN,	// 全ショップボタン無効
	DISABLE_YAJIRUSHI,		// 指定ボタンのみ無効
	ENABLE_BTN			,	// 有効化
	DISP_OFF			,	// メイドフレーム,吹き出し消去
	IMAGE_WINDOW_IN		,	// 画像ウィンドウ表示
	IMAGE_WINDOW_CHANGE_TEX,// 画像を1枚変更
	IMAGE_WINDOW_OUT	,	// 画像ウィンドウ消去
	GOLD_POMP_ADD_MONEY	,	// ゴールドポンプMONEYを増やす
	MANA_POMP_ADD_MONEY	,	// マナポンプMONEYを増やす
	SELECT	,				// チュートリアル選択
	SELECT_OFF,				// チュートリアル選択OFF
	DISP_SUBMENU,			// サブメニュー表示
	DISP_OFF_SUBMENU,		// サブメニュー表示OFF
	DISP_DIALOG		,		// ダイアログ表示
	END	,
	NEXT_STEP	,		// 次のステップへ
	Max			,
}

/// <summary>
/// チュートリアルのパラメータタイプ
/// </summary>
public enum	TutorialParam
{
	/// <summary>
	/// Values run on from None at 0 with no gaps, so Max is one more than the number of targets.
	/// New targets go just above Max so existing values stay the same.
	/// </summary>
	None			= 0,
	OK_BUTTON,
	SKIP_DLG,
	SHOP_BTN,
	SHOP_DECO_BTN	,
	SHOP_ITEM_BLOCK_BTN,
	CREATE_RIGHT_BLOCK_BTN,
	CREATE_LEFT_BLOCK_BTN,
	BRIDGE_MODEL	,
	LEFT_BLOCK_MODEL,
	STAIRS_BTN	,
	SHOP_FACTORY_BTN,
	SHOP_ITEM_GOLDPOMP_BTN,
	CREATE_BTN	,
	GARNESTONE		,
	GOLDPOMP_MODEL,
	GOLDPOMP_CRYSTAL_BTN,
	GOLDPOMP_DIALOG_YES_BTN,
	MONEY_FUKIDASHI,
	GET_MONEY		,
	SHOP_ITEM_MANAPOMP_BTN,
	MANAPOMP_MODEL	,
	MANAPOMP_CRYSTAL_BTN,
	MANAPOMP_DIALOG_YES_BTN,
	MANA_FUKIDASHI	,
	GET_MANA		,
	SAKABA_ETC_PLACE,
	SAKABA_MODEL	,
	KOYOU_BTN		,
	KOYOU_KNIGHT_BTN,
	KOYOU_KNIGHT_CRYSTAL_BTN,
	KOYOU_KNIGHT_DIALOG_YES_BTN,
	SUB_MENU_BTN	,
	BATTLE_BTN		,
	SINGLE_BTN		,
	BATTLE_START	,
	NPC001_BTN		,
	NPC002_BTN		,
	INFO_OK_BTN		,
	KOYOU_ARCHER_BTN,
	KOYOU_ARCHER_CRYSTAL_BTN,
	KOYOU_ARCHER_DIALOG_YES_BTN,
	SHOP_OFFENSE_BTN,	
	SHOP_ITEM_HEROBASE_BTN,
	HEROBASE_CREATE_BTN,	
	HEROBASE_CRYSTAL_BTN,	
	HEROBASE_DIALOG_YES_BTN,	
	HEROBASE_MODEL,
	HERO_BTN	,
	RECALL_BTN	,
	HERO_ITEM_BTN,
	HERO_NEXT_PAGE_BTN,
	HERO_BUY_BTN,
	HERO_BASE_SETTING_BTN,
	HERO_ICON	,
	TAP_START	,		///　タップしてバトルスタート
	HERO_FALL_WAIT,		///　英雄墜落待ち
	ARCHER_ICON,			///　アーチャーアイコン
	TAP_5	,			///　タップ5回
	DORMANT_HERO,			///　休眠英雄の選択
	DORMANT_HERO_CRYSTAL_BTN,///　休眠英雄相棒決定クリスタルボタン
	DORMANT_HERO_DIALOG_YES_BTN,///　休眠英雄相棒にするボタン
	SLIME_MODEL,			///　スライム召喚される際のモデル
	SHIELD_ICON	,			///　シールドアイコンタップ
	MAINBASE_MODEL	,		///　本拠地モデルタップ
	UPGRADE_BTN	,			///　レベルアップボタン
	INFO_UPGRADE_BTN,		///　インフォメーションレベルアップボタン
	MAINBASE_CRYSTAL_BTN,	///　クリスタルボタン
	MAINBASE_DIALOG_YES_BTN,///　本当に強化するの？
	CREATE_BLOCK_BTN	,		///　ブリックショップボタン
	SHOP_SPECIAL_BTN	,		///　オカルトショップボタン
	SHOP_ITEM_WORKER_BTN,		///　労働奴隷ボタン
	BUY_WORKER_BTN,			///　労働奴隷購入ボタン
	SHOP_DIFENSE_BTN,		///　防衛ショップボタン
	SHOP_ITEM_ARCHER_TOWER_BTN,	///	アーチャータワーボタン
	ARCHERTOWER_CREATE_BTN,	///	アーチャータワー生成ボタン
	ARCHERTOWER_MODEL	,		///	アーチャータワー設置
	ARCHERTOWER_CRYSTAL_BTN,///	アーチャータワークリスタルボタン
	ARCHERTOWER_DIALOG_YES_BTN,///	アーチャータワーお断りボタン
	ARCHERTOWER_BLOCK_MODEL,	///	ブロック設定
	MULTIPLAY_BTN		,	///	マルチプレイボタン
	HERO_RENTAL_MENU	,	///	ヒーローレンタルメニュー
	HERO001_BTN			,	///	ヒーロー1ボタン
	ENEMY_SHIGEN	, 	///	敵のリソース
	MY_HERO_RANK		,	///	自分の英雄ランク
	BATTLE_HERO_RANK	,	///	バトル英雄ランク
	TIMER				,	///	タイマー
	NEXT_MATCHING		,	///	次の対戦相手を探す
	EXIT_BTN		,	///	後で対戦するため、一旦退避ボタン
	BATTLE_PRE_START		,	///	バトル開始前説明
	RENTAL_HERO_ICON ,	///	レンタルヒーローを使ったマーク
	HERO_MODEL			,	///	英雄モデル
	TAP_START_2	,			///　タップしてバトル開始
	HERO_FALL_WAIT_2	,		///	英雄墜落待ち

	ENEMY_UNIT	,			///	出現した敵
	REPLAY_BTN	,			///	リプレイボタン
	SETTING_BTN	,			///	設定ボタン
	DROP_UNIT,				///	ユニット落下
	FORTRESS_DAMAGE,		///	要塞ダメージ
	CAMP_MODEL	,			///	キャンプ設置
	DROP_UNIT2,				///	1体目の召喚された作業員が配置される
	
	SHAKE,					///	シェイク開始
	SHAKE_END,				///	シェイク終了

	REPLAY_DOWNLOAD,		///	リプレイデータダウンロード
	DEFENSE_REPLAY_BTN,		///	防衛リプレイボタン

	RANK_EASY_BTN,			///  ランキングのランク変動表示

	BATTLE_END,				///	バトル終了

	BATTLE_BACK_BTN,		///	最後の戻るボタン

	FRIEND_OK_BUTTON ,		//  フレンド申請取得
	FRIEND_END		,		//  フレンドボタン等の取得
	FRIEND_END_BUTTON ,		//  視聴終了ボタン
	Max						,
}


/// <summary>
/// A struct: assigning or passing it copies all three fields, and its default value has m_iTime at
/// 0.
/// </summary>
public struct _ACTION_VALUE_
{
	public CharaThinkState	m_eParam;			// 命令
	
	public FacilityBlockPos	m_sPos;				// 開始位置
	
	public int	m_iTime;						// かかる時間
}

/// <summary>
/// 初期に発生するイベントのインデックス
/// </summary>
public enum	TutorialIndex
{
	/// <summary>
	/// Names match Tutorial members but values do not: Single3 is 1 here and 8 in Tutorial, so
	/// convert between them by name, not by cast.
	/// </summary>
	FirstDesc		= 0,
	Single3			,
	Single4			,
	Recovery		,
	Recovery2		,
	Max				,
}

/// <summary>
/// スライムタイプ
/// </summary>
public enum SlimeType
{
	Blue = 0,
	Red,
	Gold,
	Max,
}

/// <summary>
/// 特別装飾タイプ
/// </summary>
public enum	SpecialDecoType
{
	None		= 0,
	HeroTimeUp	,		/// 英雄滞在時間アップ
	HeroSkillUp	,		/// 英雄スキル生成可能時間アップ
	HeroRankUp	,		/// 英雄ランクアップ
	Max					,
};

/// <summary>
/// Vitaトロフィータイプ
/// </summary>
public enum	VitaTrophyType
{
	/// <summary>
	/// There is no None member, so default(VitaTrophyType) is BaseLevel at 0. Max is 14.
	/// </summary>
	BaseLevel		,			/// 本拠地レベル
	HeroBaseLevel	,			/// 英雄本拠地レベル
	GetGold			,			/// ゴールド獲得
	GetMana			,			/// マナ獲得
	GetResource		,			/// 資源獲得
	HeroRank		,			/// 英雄ランク
	BreakRush		,			/// マルチプレイ連続勝利記録
	SingleMapClear	,			/// シングルプレイ連続クリア記録
	HeroRental		,			/// 英雄レンタル数
	BaseBreaker		,			/// 本拠地閉じ込め記録
	MultiWinCount		,		/// マルチプレイ勝利記録
	MultiPerfecrCount	,		/// マルチプレイ完全勝利記録
	RecoveryKing		,		/// 回復王
	DefenceWinCount		,		/// 防衛記録

	Max ,
};

public enum SE_LIST
{
	/// <summary>
	/// Values follow position from ACTION_ARCHER at 0. The second group starts with EFFECT_BIND at
	/// 65, and MAX is 89. Inserting a sound anywhere but just above MAX shifts every later value.
	/// </summary>
	ACTION_ARCHER,
	ACTION_ARCHER_B,
	ACTION_HIT1,
	ACTION_HIT2,
	ACTION_HIT3,
	ACTION_USESKILL,
	ACTION_WEAPON,
	ATTACK_UNITSELECT,
	EFFECT_ATTACKEFFECT_DARK01,
	EFFECT_ATTACKEFFECT_DARK02,
	EFFECT_ATTACKEFFECT_DARK03,
	EFFECT_ATTACKEFFECT_FIRE01,
	EFFECT_ATTACKEFFECT_FIRE02,
	EFFECT_ATTACKEFFECT_FIRE03,
	EFFECT_ATTACKEFFECT_LIGHT02,
	EFFECT_ATTACKEFFECT_LIGHT03,
	EFFECT_ATTACKEFFECT_WATER01,
	EFFECT_ATTACKEFFECT_WATER02,
	EFFECT_ATTACKEFFECT_WATER03,
	EFFECT_ATTACKEFFECT_WOOD01,
	EFFECT_ATTACKEFFECT_WOOD03,
	EFFECT_CANNIBAL,
	EFFECT_CANNON,
	EFFECT_COLLAPSE,
	EFFECT_DESTRUCTION,
	EFFECT_EXATTACK,
	EFFECT_FIRE,
	EFFECT_HEAL,
	EFFECT_HERO_CALL,
	EFFECT_ITEMGET,
	EFFECT_POWERDOWN,
	EFFECT_POWERUP,
	EFFECT_SHAKE,
	EFFECT_SHELL,
	EFFECT_STONE,
	QEVENT_BOSSATTACK_NULL,
	SLOT_SPIN,
	SLOT_START,
	SLOT_STOP,
	SYS_CANCEL,
	SYS_ENTER,
	SYS_PURCHASE,
	SYS_EDHIT_CANCEL,
	SYS_MESSAGE_SKIP,
	ACTION_CAST_A,
	ACTION_CAST_B,
	ACTION_CARBUNCLE,
	ACTION_DEATH_F1,
	ACTION_DEATH_F2,
	ACTION_DEATH_M1_1,
	ACTION_DEATH_M1_2,
	ACTION_DEATH_M1_3,
	ACTION_DEATH_M2,
	ACTION_DRAGNER,
	ACTION_FAIRY,
	ACTION_GOLEM,
	ACTION_HERO_A,
	ACTION_HERO_B,
	ACTION_HERO_H,
	ACTION_HERO_R,
	ACTION_KNIGHT,
	ACTION_MAID,
	ACTION_SACCUBUS,
	ACTION_SACCUBUS_A,
	ACTION_SACCUBUS_B,

	EFFECT_BIND,
	EFFECT_FEVER_A,
	EFFECT_FEVER_B,
	EFFECT_GOLD,
	EFFECT_LEVELUP,
	EFFECT_MAGIC,
	EFFECT_MANA,
	EFFECT_ROLLING,
	EFFECT_SCISSORS,
	EFFECT_SHOOT,
	EFFECT_SKILL,
	EFFECT_SKILL_B,		/// 恨み
	EFFECT_SKILL_H,		/// 回復
	EFFECT_SKILL_R,
	EFFECT_SKILL_R_02,		/// 再生
	EFFECT_SKILL_R_03,		/// 一撃必殺
	EFFECT_SKILL_W,
	EFFECT_SKILL_EKIDONA,
	EFFECT_SPRING,
	EFFECT_WARCRY,
	EFFECT_WIND,
	EFFECT_WIND2,	
	EFFECT_SLIME_WALK,		/// スライム移動
	EFFECT_SLIME_BAGOON,		/// スライムばーぐーん

	MAX,
};

//
// 同期送信データ種類
//
public enum SYNC_DATA_TYPE
{
	/// <summary>
	/// Values come from position: CREATE is 0 and GET_CRYSTAL is 8, with MAX at 9. Reordering or
	/// inserting changes the number that every later kind carries.
	/// </summary>
	CREATE,			//	生成
	MOVE,			//	移動
	UPDATE,			//	更新.
	REMOVE,			//	削除
	PLAYER_DATA,	//	個人データ
	PLAYER_CREATE,	//	プレイヤー生成
	ACHIEVEMENT_UPDATE,	// 実績更新
	USE_CRYSTAL,		// クリタルで購入仕様
	GET_CRYSTAL,		// 方法はわからない
	MAX
};

/// <summary>
/// Scene 選択
/// </summary>
public enum SceneMode
{
	/// <summary>
	/// There are no explicit values, so MapEditor is 0 and is the default; Title is 4.
	/// </summary>
	MapEditor,
	MapViewer,
	MapFullEditor,
	Battle,
	Title,
};
