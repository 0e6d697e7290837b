/*
 * Holds the stage as a 40-by-10 grid, indexed [row, column] with row 0 at the bottom, plus lists
 * of the live blocks, facilities and traps, and keeps the two in step: creating or deleting an
 * item writes or clears its type in every cell it covers, while placement checks, lookups and
 * character movement queries read the tables. The ZOC table is derived row by row from those
 * tables and drawn as prefab instances. BreakFacility queues a row collapse, which UpdateBreakLine
 * plays out frame by frame from UpdateAll and then finishes by shifting tables and positions down
 * one row. InitializeMapData must precede creation, and CreateFaciiltyTable must precede the
 * per-category lookups.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class MapManager : MonoBehaviour {
	//***************************************
	//	定数
	//***************************************
	const int		m_iMapBlockWidthNum = 40;		// ブロック横の数
	/// <summary>
	/// Row count. Every table is [10, 40], and ChangeHP's per-row percentage array has exactly this
	/// many entries, so row indices must stay 0 to 9.
	/// </summary>
	const int		m_iMapBlockHeightNum = 10;		// ブロック縦の数
	const float		m_fBlockWidth = 5.0f;			// ブロック1つの横サイズ
	const float		m_fBlockHalfWidth = 2.5f;		// ブロック1つの横サイズの半分
	/// <summary>
	/// Vertical spacing of block rows in world units: row y's top surface sits at y * 11.6, for
	/// example 34.8 for row 3.
	/// </summary>
	const float		m_fBlockHeight = 11.6f;			// ブロック1つの縦サイズ
	const float		m_fBlockHalfHeight = 5.8f;		// ブロック1つの縦サイズの半分
	const float		m_fBlockOneHeight = 4.0f;
	const float		m_fBlockOneHalfHeight = 2.0f;
	/// <summary>
	/// ZOC tiles use a slightly smaller row spacing than blocks. GetBlockPoint2WorldZocPos puts row
	/// y at y * 11.5 + 5.75, so row 0 is at 5.75 and row 4 at 51.75.
	/// </summary>
	const float		m_fZocBlockHeight = 11.5f;		// ブロック1つの縦の大きさ(ZOC)
	const float		m_fMapWidth = 200.0f;			// ステージの横幅
	/// <summary>
	/// Half of the 200-unit width. Subtracting it centres the grid on world x 0, so column 0 spans
	/// -100 to -95 and column 39 spans 95 to 100.
	/// </summary>
	const float		m_fMapHalfWidth = 100.0f;		// ステージの横幅の半分

	//***************************************
	//	変数
	//***************************************
	protected static MapManager	instance;
	
	/// <summary>
	/// Set only by InitializeMapData and never cleared in this class; IsInitialize reports it.
	/// </summary>
	bool			m_bInitialize;
	GameObject		m_GroundBaseObj = null;					// ブロックのボディ
	/// <summary>
	/// Per-cell FacilityType of the ground layer: blocks, staircase blocks, bridge blocks and the
	/// StandBlock marks from CreateStacdBlock. An item of width n writes its type into n
	/// consecutive cells of its row, so a non-zero cell does not mean an object starts there.
	/// </summary>
	int[,]			m_iBlockTable;							// ブロック配置情報
	/// <summary>
	/// Per-cell FacilityType of non-trap facilities, written into each covered cell. Traps are
	/// never recorded here; they are found through m_pTrapClassList instead.
	/// </summary>
	int[,]			m_iFacilityTable;						// 施設配置情報
	/// <summary>
	/// 1 where a ZOC tile should be shown, 0 elsewhere. _CreateZocTable rebuilds it, and the
	/// collapse End step shifts it down.
	/// </summary>
	int[,]			m_iZocOutTable;							// ZOC配置場所情報
	/// <summary>
	/// Cells of a row filled by stand pieces from CreateSideBlock; IsBlockPosToStandBlock reads it
	/// for falling checks.
	/// </summary>
	int[,]			m_iStandBlockTable;						// 立ちブロック用
	/// <summary>
	/// One list per row of the edge pieces CreateSideBlock attached, kept so a row can be rebuilt
	/// or cleared without searching the scene.
	/// </summary>
	List<GameObject>[]	m_pSideBlockList = null;			// ステージ左右の溝の部分
	List<GameObject>[]	m_pStandBlockList = null;			// ステージの立ちブロック
	GameObject		m_pFacilityBaseObject = null;			// ステージの施設のペアレント
	GameObject		m_pZocBaseObject = null;				// ZOC用データのペアレント
	/// <summary>
	/// ZOC tile instances by [row, column], so one row can be destroyed and recreated without
	/// touching the others.
	/// </summary>
	GameObject[,]	m_pZocObjectList;						// ZOCオブジェクトリスト
	ZocSetup		m_pZocSetup = null;						// ZOC設定クラス
	GameObject		m_pZocPrefabObject = null;				// ZOC用のプレハブ
	Material		m_pZocMaterialObject = null;			// ZOC用のマテリアル
	/// <summary>
	/// This second ZocSetup has its own prefab clone, material clone and instances below. It is
	/// used only for one facility's attack zone, so it never disturbs the main ZOC display.
	/// </summary>
	ZocSetup		m_pAttackZoneZocSetup = null;			// ZOC設定クラス
	GameObject		m_pAttackZoneZocPrefabObject = null;	// ZOC用のプレハブ
	Material		m_pAttackZoneZocMaterialObject = null;	// ZOC用のマテリアル
	GameObject[,]	m_pAttackZoneZocObjectList;				// ZOCオブジェクトリスト

	/// <summary>
	/// Live blocks, bridge blocks included. Position lookups scan it linearly and match only a
	/// block's starting cell.
	/// </summary>
	List<FacilityBaseClass>	m_pBlockClassList;
	/// <summary>
	/// Live non-trap facilities in creation order. CreateFaciiltyTable builds from it, and the
	/// per-frame Process loop walks it.
	/// </summary>
	List<FacilityBaseClass>	m_pFacilityClassList;
	/// <summary>
	/// Per-category facility lists indexed by FacilityTypeForCheck, built from m_pFacilityClassList
	/// by CreateFaciiltyTable. The field stays null until then, and while it is null several
	/// lookups return None or null.
	/// </summary>
	List<FacilityBaseClass>[]	m_pFacilityList;
	/// <summary>
	/// Traps, kept apart from both tables and the category lists.
	/// </summary>
	List<FacilityBaseClass>	m_pTrapClassList;
	
	SceneMode	m_eSceneMode;				// MapManagerの動作モード

	// 階層崩壊
	BreakBlockEvent		m_eBreakBlockEvent;
	/// <summary>
	/// Rows being collapsed by the current event. They are sorted ascending at the end of Shake and
	/// processed highest first.
	/// </summary>
	List<int>			m_pBreakLineList;
	/// <summary>
	/// Rows requested while an event was already at Waiting or later. Each is already reduced by
	/// GetNextBreakLine to its index after the current collapse. UpdateBreakLine feeds them back to
	/// BreakFacility once the state falls below Waiting.
	/// </summary>
	List<int>			m_pNextBreakLineList;
	/// <summary>
	/// Frame counter for the current phase. m_iBreakEndFrame is its limit: 120 while shaking and 15
	/// while dropping.
	/// </summary>
	int					m_iBreakFrame;
	int					m_iBreakEndFrame;
	/// <summary>
	/// Column of the first request in the event. The End step uses it with the lowest collapsed row
	/// to place the random magic.
	/// </summary>
	int					m_iBreakPointX;
	int					m_iNextBreakPointX;
	/// <summary>
	/// When set, the next accepted collapse also pulls in every other row that can collapse, and
	/// the flag is then cleared.
	/// </summary>
	bool				m_bFirstBreakRush;
	bool				m_bCameraShake;
	/// <summary>
	/// Grows by 1/210 on each UpdateCamera call up to 1.5, so the shake strengthens over about 315
	/// calls.
	/// </summary>
	float				m_fCameraShakeRatio;
	float				m_fCameraShakePower;
	/// <summary>
	/// Camera position to shake around and to restore afterwards; UpdateCameraPos replaces it.
	/// </summary>
	Vector3				m_vCameraShakeBak;
	EffectBaseClass		m_pEffBase = null;

	TextureManager		m_pTextureManager;
	Shader				m_pDefaultShader;
	Shader				m_pInfomationShader;

	/// <summary>
	/// Base value for the collapse reward. The End step multiplies it by 0.37 and by the share of
	/// rows collapsed.
	/// </summary>
	int					m_iBravePoint;					// 勇気のかけら表示ポイント
	/// <summary>
	/// Number of rows with at least one occupied block cell, set by CulcHeightLength. The End
	/// reward divides by this value minus one.
	/// </summary>
	int					m_iMapHeightLength;				// 地面が設置されてる縦のブロック数
	/// <summary>
	/// Mean of (level + 1) over the counted blocks, set by InitBlockLevelAvarage and used in the
	/// End step's crystal reward.
	/// </summary>
	float				m_fAllBlockLevelAverage;		// すべてのブロックの平均レベル
	int					m_iGetGarnestone;				// 現在の階層で取得したクリスタル

	/// <summary>
	/// Parent for inactive template objects; Awake takes it from this object's child named Base.
	/// </summary>
	GameObject			m_pFacilityCacheBaseObj = null;
	/// <summary>
	/// Inactive facility templates keyed by type and level. _CreateFacility clones these instead of
	/// loading the prefab again.
	/// </summary>
	List<FacilityBaseClass>	m_pFacilityCacheList;
	/// <summary>
	/// Path-keyed templates for side and stand pieces.
	/// </summary>
	List<CacheItem>		m_pFacilityCacheItemList;

	GameObject			m_pTimeFontCache = null;
	List<Texture>		m_pCorrectionIconTexList;
	/// <summary>
	/// Running total of collapsed rows. The End step adds each event's row count, and
	/// InitBreakLineCount resets it.
	/// </summary>
	int					m_iBreakLineCount;				// 崩した階層数のカウンタ

	/// <summary>
	/// Finds the scene's MapManager lazily on first use and caches it. If none exists it logs an
	/// error and returns null, so callers must handle null before the object is loaded.
	/// </summary>
	public static MapManager Instance{
		get {
			if(instance == null) {
				instance = FindObjectOfType(typeof(MapManager)) as MapManager;
				if(instance == null) {
					DebugLog.LogError("MapManager Instance Error");
				}
			}

			return instance;
		}
	}
	
	/*
	================================================
	MoTo：行列初期化
	引数：なし
	戻値：なし
	================================================
	*/
	void	Awake() {
		// When more than one object tagged MapManager exists at this Awake, this one destroys
		// itself and returns before touching any state. Otherwise it is kept across scene loads.
		GameObject[] objs = GameObject.FindGameObjectsWithTag("MapManager");
		if(objs.Length > 1) {	
			Destroy(gameObject);
			return;
		}else{
			DontDestroyOnLoad(gameObject);
		}
		
		// The collapse lists exist from Awake on, so InitializeMapData can clear them without null
		// checks.
		m_pBreakLineList = new List<int>();
		m_pNextBreakLineList = new List<int>();
		m_iBlockTable = new int[m_iMapBlockHeightNum, m_iMapBlockWidthNum];
		m_iFacilityTable = new int[m_iMapBlockHeightNum, m_iMapBlockWidthNum];
		m_iZocOutTable = new int[m_iMapBlockHeightNum, m_iMapBlockWidthNum];
		m_iStandBlockTable = new int[m_iMapBlockHeightNum, m_iMapBlockWidthNum];
		// Walks all 400 cells with one index: no % 40 is the column and no / 40 the row, so no =
		// 85 is column 5 of row 2.
		for(int no = 0 ; no < m_iMapBlockWidthNum * m_iMapBlockHeightNum ; no++) {
			int posX = no % m_iMapBlockWidthNum;
			int posY = no / m_iMapBlockWidthNum;
			m_iBlockTable[posY, posX] = 0;
			m_iFacilityTable[posY, posX] = 0;
			m_iZocOutTable[posY, posX] = 0;
			m_iStandBlockTable[posY, posX] = 0;
		}

		// ZocObject作成
		if(m_pZocBaseObject == null) {	
			// Any earlier ZocObject root is destroyed and replaced, so ZOC tiles parent to the one
			// this manager owns. This root sits at z 19 and survives scene loads.
			m_pZocBaseObject = GameObject.Find("ZocObject");
			if(m_pZocBaseObject != null) {
				Destroy(m_pZocBaseObject);
			}
			m_pZocBaseObject = new GameObject("ZocObject");
			m_pZocBaseObject.transform.localPosition = new Vector3(0, 0, 19.0f);
			DontDestroyOnLoad(m_pZocBaseObject);
		}
		// ZOCオブジェクトリスト
			m_pZocSetup = new ZocSetup();
			// Both assets must exist under Resources. The prefab is dereferenced right below, so a
			// failed load stops Awake there.
			m_pZocPrefabObject = Resources.Load("Zoc/ZocObject") as GameObject;
			m_pZocMaterialObject = Resources.Load("Zoc/ZocMatrial") as Material;
			m_pZocObjectList = new GameObject[m_iMapBlockHeightNum, m_iMapBlockWidthNum];
			m_pZocPrefabObject.renderer.material = m_pZocMaterialObject;

			m_pAttackZoneZocSetup = new ZocSetup();

		// The TextureManager lives on a child object, so it shares this manager's lifetime across
		// scene loads.
		GameObject	textureObj = new GameObject("TextureManagerObj");
		textureObj.transform.parent = transform;
		m_pTextureManager = textureObj.AddComponent("TextureManager") as TextureManager;
		m_pTextureManager.Initialize();

		// Instantiated shader copies, handed out by GetDefaultShader and GetInfomationShader.
		m_pDefaultShader = Instantiate(Resources.Load("Shader/QrpgMeshShader")) as Shader;
		m_pInfomationShader = Instantiate(Resources.Load("Shader/testShader")) as Shader;

		m_pFacilityCacheList = new List<FacilityBaseClass>();
		m_pFacilityCacheItemList = new List<CacheItem>();
		// The cache root must already exist as a child named Base. If it is missing, FindChild
		// returns null and reading gameObject throws.
		m_pFacilityCacheBaseObj = transform.FindChild("Base").gameObject;

		// One inactive TimeFont instance is kept under this manager and handed out by
		// GetTimeFontObject.
		m_pTimeFontCache = 
			Instantiate(Resources.Load("Prefab/UI/TimeFont")) as GameObject;
		m_pTimeFontCache.transform.parent = transform;
		m_pTimeFontCache.name = "TimeFont";
		m_pTimeFontCache.SetActive(false);
	}

	/*
	================================================
	MoTo：補正アイコンの読み込み
	引数：なし
	戻値：なし
	================================================
	*/
	public void	LoadCorrectionIcon() {
		// Replaces the list with the five correction icons in order, so indices 0 to 4 in
		// GetCorrectionIconTexture map to icon_0200 through icon_0204.
		if(m_pCorrectionIconTexList != null) {
			m_pCorrectionIconTexList.Clear();
		}
		m_pCorrectionIconTexList = new List<Texture>();
		m_pCorrectionIconTexList.Add(GlobalVariable.ResourceLoad("design/UI/3D/Correction/tex/icon_0200") as Texture);
		m_pCorrectionIconTexList.Add(GlobalVariable.ResourceLoad("design/UI/3D/Correction/tex/icon_0201") as Texture);
		m_pCorrectionIconTexList.Add(GlobalVariable.ResourceLoad("design/UI/3D/Correction/tex/icon_0202") as Texture);
		m_pCorrectionIconTexList.Add(GlobalVariable.ResourceLoad("design/UI/3D/Correction/tex/icon_0203") as Texture);
		m_pCorrectionIconTexList.Add(GlobalVariable.ResourceLoad("design/UI/3D/Correction/tex/icon_0204") as Texture);

	}

	/*
	================================================
	MoTo：補正アイコンの読み込み
	引数：index	アイコン番号
	戻値：なし
	================================================
	*/
	public void	LoadCorrectionIcon(int index) {
		// Appends rather than replaces, so a texture's index is its position among earlier
		// additions, not the case number. Indices other than 0 to 4 add nothing. The list must
		// already exist, created by LoadCorrectionIcon() or ResetCorrectionIcon().
		switch(index) {
			case 0: m_pCorrectionIconTexList.Add(GlobalVariable.ResourceLoad("design/UI/3D/Correction/tex/icon_0200") as Texture); break;
			case 1: m_pCorrectionIconTexList.Add(GlobalVariable.ResourceLoad("design/UI/3D/Correction/tex/icon_0201") as Texture); break;
			case 2: m_pCorrectionIconTexList.Add(GlobalVariable.ResourceLoad("design/UI/3D/Correction/tex/icon_0202") as Texture); break;
			case 3: m_pCorrectionIconTexList.Add(GlobalVariable.ResourceLoad("design/UI/3D/Correction/tex/icon_0203") as Texture); break;
			case 4: m_pCorrectionIconTexList.Add(GlobalVariable.ResourceLoad("design/UI/3D/Correction/tex/icon_0204") as Texture); break;
		}

	}

	/*
	================================================
	MoTo：補正アイコンの解放
	引数：なし
	戻値：なし
	================================================
	*/
	public void	ResetCorrectionIcon() {
		// Leaves an empty list, so later single-icon loads start at index 0.
		if(m_pCorrectionIconTexList != null) {
			m_pCorrectionIconTexList.Clear();
		}
		m_pCorrectionIconTexList = new List<Texture>();
	}

	/*
	================================================
	MoTo：Initializeの終了フラグを返す
	引数：なし
	戻値：bool	初期化済みならtrue
	================================================
	*/
	public bool	IsInitialize() {
		return m_bInitialize;
	}
	
	/*
	================================================
	MoTo：ブロックの横の数を返す
	引数：なし
	戻値：ブロックの横の数
	================================================
	*/
	public int	GetWorldBlockWidthNum() {
		return m_iMapBlockWidthNum;
	}
	
	/*
	================================================
	MoTo：ブロックの縦の数を返す
	引数：なし
	戻値：ブロックの縦の数
	================================================
	*/
	public int	GetWorldBlockHeightNum() {
		return m_iMapBlockHeightNum;
	}
	
	/*
	================================================
	MoTo：ブロックの幅を返す
	引数：なし
	戻値：ブロックの幅
	================================================
	*/
	public float	GetBlockWidth() {
		return m_fBlockWidth;
	}
	
	/*
	================================================
	MoTo：ブロックの高さを返す
	引数：なし
	戻値：ブロックの高さ
	================================================
	*/
	public float	GetBlockHeight() {
		return m_fBlockHeight;
	}
	
	/*
	================================================
	MoTo：ブロック管理用テーブルを返す
	引数：なし
	戻値：ブロック管理用テーブル
	================================================
	*/
	public int[,]	GetBlockTable() {
		return m_iBlockTable;
	}
	
	/*
	================================================
	MoTo：施設管理用テーブルを返す
	引数：なし
	戻値：施設管理用テーブル
	================================================
	*/
	public int[,]	GetFacilityTable() {
		return m_iFacilityTable;
	}

	/*
	================================================
	MoTo：指定の階層にあるブロックの数を返す
	引数：y	階層
	戻値：ブロックの数
	================================================
	*/
	public int	GetBlockLineCount(int y) {
		int	cnt = 0;
		// Counts occupied cells, not block objects, so a block covering n cells adds n. Rows
		// outside 0 to 9 count as empty, which lets callers pass y + 1 from the top row.
		if(y < 0 || m_iMapBlockHeightNum <= y) {
			return 0;
		}

		for(int i = 0 ; i < m_iMapBlockWidthNum ; i++) {
			if(GetBlockPosToBlockType(i, y) == FacilityType.None) {
				continue;
			}
			cnt++;
		}
		return cnt;
	}
	
	/*
	================================================
	MoTo：マップ座標からブロックタイプを取得
	引数：blockPos	マップ座標
	戻値：ブロックタイプ
	================================================
	*/
	public FacilityType	GetBlockPosToBlockType(FacilityBlockPos pos) {
		return GetBlockPosToBlockType(pos.x, pos.y);
	}
	
	/*
	================================================
	MoTo：マップ座標からブロックタイプを取得
	引数：x		X座標
		  y		Y座標
	戻値：ブロックタイプ
	================================================
	*/
	public FacilityType	GetBlockPosToBlockType(int x, int y) {
		// Out-of-range coordinates read as None instead of throwing, so neighbour scans can step
		// past the grid edges freely.
		if(y < 0 || m_iMapBlockHeightNum <= y) {
			return FacilityType.None;
		}
		if(x < 0 || x >= m_iMapBlockWidthNum) {
			return FacilityType.None;
		}
		return (FacilityType)m_iBlockTable[y, x];
	}
	
	/*
	================================================
	MoTo：マップ座標から施設タイプを取得
	引数：blockPos	マップ座標
	戻値：施設タイプ
	================================================
	*/
	public FacilityType	GetBlockPosToFacilityType(FacilityBlockPos pos) {
		return GetBlockPosToFacilityType(pos.x, pos.y);
	}
	
	/*
	================================================
	MoTo：マップ座標から施設タイプを取得
	引数：x		X座標
		  y		Y座標
	戻値：施設タイプ
	================================================
	*/
	public FacilityType	GetBlockPosToFacilityType(int x, int y) {
		// Same bounds rule as the block lookup: off-grid cells read as None.
		if(y < 0 || m_iMapBlockHeightNum <= y) {
			return FacilityType.None;
		}
		if(x < 0 || x >= m_iMapBlockWidthNum) {
			return FacilityType.None;
		}
		return (FacilityType)m_iFacilityTable[y, x];
	}
	
	/*
	================================================
	MoTo：キャラクター立ちブロックにブロックがあるか
	引数：x		X座標
		  y		Y座標
	戻値：bool	立ちブロックがあればtrue
	================================================
	*/
	public bool	IsBlockPosToStandBlock(int x, int y) {
		if(y < 0 || m_iMapBlockHeightNum <= y) {
			return false;
		}
		if(x < 0 || x >= m_iMapBlockWidthNum) {
			return false;
		}
		// Only the value 0x05 counts as a stand cell; any other non-zero value returns false.
		return (m_iStandBlockTable[y, x] == 0x05);
	}
	
	/*
	================================================
	MoTo：指定の施設がウォールタイプかどうかを返す
	引数：x		X座標
		  y		Y座標
	戻値：bool	生きているウォールならtrue
	================================================
	*/
	public bool	IsFacilityWallType(int x, int y) {
		// A wall counts only if GetFacilityItem finds it and it is not dead. GetFacilityItem
		// matches a facility's starting cell exactly, so a wall-type cell that is not the wall's
		// first cell returns false, as does a cell whose wall has died. This needs
		// CreateFaciiltyTable to have run.
		FacilityType eType = GetBlockPosToFacilityType(x, y);

		bool bRet = IsFacilityWallType(eType);
		if(bRet == true) {
			FacilityBaseClass pBase = GetFacilityItem(eType, x, y);
			if(pBase && pBase.IsDead() == false) {
				return true;
			}
		}
		return false;
	}
	
	/*
	================================================
	MoTo：指定の施設がウォールタイプかどうかを返す
	引数：Facility
	戻値：bool	ウォールならtrue
	================================================
	*/
	public bool	IsFacilityWallType(FacilityType eFacilityType) {
		return (eFacilityType == FacilityType.Wall_L || eFacilityType == FacilityType.Wall_R);
	}

	/*
	================================================
	MoTo：指定の施設が障害物タイプかどうかを返す
	引数：x		X座標
		  y		Y座標
	戻値：bool	障害物ならtrue
	================================================
	*/
	public bool	IsFacilityObstacleType(int x, int y) {
		FacilityType	eType = GetBlockPosToFacilityType(x, y);
		return IsFacilityObstacleType(eType);
	}

	/*
	================================================
	MoTo：指定の施設が障害物タイプかどうかを返す
	引数：Facility
	戻値：bool	障害物ならtrue
	================================================
	*/
	public bool	IsFacilityObstacleType(FacilityType eFacilityType) {
		// Covers both fixed obstacles and the removable ones, so GetBlockEdgePos stops a span at
		// any of them.
		return (eFacilityType == FacilityType.Obstacle01 || eFacilityType == FacilityType.Obstacle02
				|| eFacilityType == FacilityType.RemovalObstacle_L
				|| eFacilityType == FacilityType.RemovalObstacle_R);
	}

	/*
	================================================
	MoTo：撤去可能な障害物かどうかを返す
	引数：Facility
	戻値：bool	撤去可能な障害物ならtrue
	================================================
	*/
	public bool	IsRemovalObstacleType(FacilityType eFacilityType) {
		return (eFacilityType == FacilityType.RemovalObstacle_L || eFacilityType == FacilityType.RemovalObstacle_R);
	}

	/*
	================================================
	MoTo：撤去可能な障害物の一番奥を取得
	引数：eFacilityType	障害物タイプ
	戻値：ブロック座標
	================================================
	*/
	public FacilityBlockPos	GetRemovalObstacleMostEnd(FacilityType eFacilityType) {
		// 0xFFFF in both fields means no obstacle was found.
		FacilityBlockPos pos = new FacilityBlockPos(0xFFFF, 0xFFFF);

		if(eFacilityType == FacilityType.RemovalObstacle_L) {
			// Checks row-0 columns in a fixed order and returns the first that holds any obstacle
			// type: 28, 30, 32, 34 for the left kind, and 12 down to 4 for the right kind. The
			// type argument only picks the column set; the found cell's own type is not compared
			// with it.
			if(IsFacilityObstacleType(28, 0)) {
				pos = new FacilityBlockPos(28, 0);
			}else
			if(IsFacilityObstacleType(30, 0)) {
				pos = new FacilityBlockPos(30, 0);
			}else
			if(IsFacilityObstacleType(32, 0)) {
				pos = new FacilityBlockPos(32, 0);
			}else
			if(IsFacilityObstacleType(34, 0)) {
				pos = new FacilityBlockPos(34, 0);
			}
		}
		else
		if(eFacilityType == FacilityType.RemovalObstacle_R) {
			if(IsFacilityObstacleType(12, 0)) {
				pos = new FacilityBlockPos(12, 0);
			}else
			if(IsFacilityObstacleType(10, 0)) {
				pos = new FacilityBlockPos(10, 0);
			}else
			if(IsFacilityObstacleType( 8, 0)) {
				pos = new FacilityBlockPos(8, 0);
			}else
			if(IsFacilityObstacleType( 6, 0)) {
				pos = new FacilityBlockPos(6, 0);
			}else
			if(IsFacilityObstacleType( 4, 0)) {
				pos = new FacilityBlockPos(4, 0);
			}
		}
		return pos;
	}

	/*
	================================================
	MoTo：撤去可能な障害物がどこまで撤去されているか
	引数：eFacilityType	障害物タイプ
	戻値：撤去段階
	================================================
	*/
	public int GetRemovalObstacleLevel(FacilityType eFacilityType) {
		// Maps the first occupied column to a level. For the left kind, column 28 gives 1 up to
		// column 34 giving 4; for the right kind, column 12 gives 0 up to column 4 giving 4. The
		// result is -1 when no checked cell holds an obstacle or the type is neither kind.
		if(eFacilityType == FacilityType.RemovalObstacle_L) {
			if(IsFacilityObstacleType(28, 0)) {
				return 1;
			}else
			if(IsFacilityObstacleType(30, 0)) {
				return 2;
			}else
			if(IsFacilityObstacleType(32, 0)) {
				return 3;
			}else
			if(IsFacilityObstacleType(34, 0)) {
				return 4;
			}
		}
		else
		if(eFacilityType == FacilityType.RemovalObstacle_R) {
			if(IsFacilityObstacleType(12, 0)) {
				return 0;
			}else
			if(IsFacilityObstacleType(10, 0)) {
				return 1;
			}else
			if(IsFacilityObstacleType( 8, 0)) {
				return 2;
			}else
			if(IsFacilityObstacleType( 6, 0)) {
				return 3;
			}else
			if(IsFacilityObstacleType( 4, 0)) {
				return 4;
			}
		}
		return -1;
	}

	/*
	================================================
	MoTo：モニュメントかどうか
	================================================
	*/
	public bool IsMonument(FacilityType eType) {
		return (eType == FacilityType.Monument_Mobile || eType == FacilityType.Monument_Vita);
	}

	/*
	================================================
	MoTo：スペシャルデコかどうか
	================================================
	*/
	public bool IsSpDeco(FacilityType eType) {
		return (eType == FacilityType.SpecialDeco_00 || eType == FacilityType.SpecialDeco_01);
	}

	/*
	================================================
	MoTo：施設管理テーブルを更新
	引数：y	座標
	戻値：なし
	================================================
	*/
	public void	UpdateFacilityTable(int y) {
		// Clears the table cells of dead facilities on row y, so ZOC projection and placement stop
		// treating them as present. Does nothing until CreateFaciiltyTable has run.
		if(m_pFacilityList == null) {
			return;
		}

		for(int x = 0 ; x < m_iMapBlockWidthNum ; x++) {
			// Each occupied cell is matched against every facility of its category, and only a
			// facility starting exactly at (x, y) is considered. A dead two-cell facility is
			// therefore found once, from its first cell, and both its cells are cleared.
			FacilityType	eFacilityType = (FacilityType)m_iFacilityTable[y, x];
			int	iNum = GetFacilityNum(eFacilityType);
			FacilityBaseClass	pBase;
			for(int i = 0 ; i < iNum ; i++) {
				pBase = GetFacilityData(eFacilityType, i);
				if(pBase.GetBlockPos().x != x) {
					continue;
				}
				if(pBase.GetBlockPos().y != y) {
					continue;
				}
				if(pBase.IsDead() == false) {
					continue;
				}
				for(int j = 0 ; j < pBase.GetBlockSize() ; j++) {
					m_iFacilityTable[y, x + j] = (int)FacilityType.None;
				}
			}
		}
	}

	/*
	================================================
	MoTo：ブロック管理テーブルを更新
	引数：y	座標
	戻値：なし
	================================================
	*/
	public void	UpdateTable(int y) {
		// Rebuilds one row of both tables from the object lists. The row is wiped first, so
		// anything no longer listed at row y disappears from it.
		if(y < 0) {
			return;
		}
		int		dataCnt;
		FacilityBaseClass	pBaseClass;

		// いなくなったブロックの位置削除
		int	x;
		for(x = 0 ; x < GetWorldBlockWidthNum() ; x++) {
			m_iFacilityTable[y, x] = (int)FacilityType.None;
			m_iBlockTable[y, x] = (int)FacilityType.None;
		}

		// 現時点でのテーブルに登録
		dataCnt = GetFacilityDataCount();
		for(int i = 0 ; i < dataCnt ;i++) {

			pBaseClass = GetFacilityData(i);
			if(pBaseClass == null) {
				continue;
			}

			if(pBaseClass.GetBlockPos().y != y) {
				continue;
			}
			// 0xFFFF marks an object that DeleteFacility has detached; such entries are skipped
			// even if still listed.
			if(pBaseClass.GetBlockPos().x == 0xFFFF) {
				continue;
			}

			for(int j = 0 ; j < pBaseClass.GetBlockSize() ; j++){
				m_iFacilityTable[y, pBaseClass.GetBlockPos().x + j] = (int)pBaseClass.GetFacilityType();
			}
		}
		// Blocks are written after facilities into their own table, so the two passes do not
		// overwrite each other.
		dataCnt = GetBlockDataCount();
		for(int i = 0 ; i < dataCnt ;i++) {
			pBaseClass = GetBlockData(i);
			if(pBaseClass == null) {
				continue;
			}
			if(pBaseClass.GetBlockPos().y != y) {
				continue;
			}
			if(pBaseClass.GetBlockPos().x == 0xFFFF) {
				continue;
			}
			for(int j = 0 ; j < pBaseClass.GetBlockSize() ; j++){
				m_iBlockTable[y, pBaseClass.GetBlockPos().x + j] = (int)pBaseClass.GetFacilityType();
			}
		}
	}

	/*
	================================================
	MoTo：ZOCテーブルを作成(初回のみ)
	引数：なし
	戻値：なし
	================================================
	*/
	public void	CreateZocTable() {
		// Recreates the root only if it is gone. Unlike Awake, it places the root at z 0 and does
		// not mark it to survive scene loads.
		if(m_pZocBaseObject == null) {	
			m_pZocBaseObject = GameObject.Find("ZocObject");
			if(m_pZocBaseObject != null) {
				Destroy(m_pZocBaseObject);
			}
			m_pZocBaseObject = new GameObject("ZocObject");
			m_pZocBaseObject.transform.localPosition = new Vector3(0, 0, 0);
		}
		// ZOCの色を変える
		if(m_eSceneMode == SceneMode.MapEditor || m_eSceneMode == SceneMode.MapViewer) {
			// The tint depends on the mode stored by InitializeMapData: translucent white in the
			// editor and viewer, and opaque dark red in battle. Any other mode leaves the colour
			// unchanged.
			m_pZocMaterialObject.color = new Color(1, 1, 1, 0.7f);			// 白
		}
		else if(m_eSceneMode == SceneMode.Battle) {
			m_pZocMaterialObject.color = new Color(0.6f, 0.0f, 0.0f);		// 赤
		}

		// Order matters: the table must be complete before SetZocArea receives it and before tiles
		// are instantiated from it.
		_CreateZocTable();

		m_pZocSetup.SetZocArea(m_iZocOutTable);
		_CreateZocObject();
	}

	/*
	================================================
	MoTo：ZOCテーブルを作成
	引数：y					階層
		  bBefoAfterUpdate	上下の階層も更新する
	戻値：なし
	================================================
	*/
	public void	UpdateZocTable(int y, bool bBefoAfterUpdate = false) {
		// Negative rows are ignored. There is no upper bound check, so y must be below 10.
		if(y < 0) {
			return;
		}

		// Dead facilities are removed from the facility table first, so their ZOC is not projected
		// again.
		UpdateFacilityTable(y);
		_CreateZocTable(y);

		m_pZocSetup.SetZocArea(m_iZocOutTable);
		// After SetZocArea receives the whole updated table, the tiles of every row are recreated,
		// not just row y.
		_CreateZocObject();

		// When requested, the rows directly below and above are recreated once more, within the 0
		// to 9 range.
		if(bBefoAfterUpdate) {
			// 一個下のZOCオブジェクト作成
			if(y-1 >= 0) {
				_CreateZocObject(y-1);
			}
			// 一個上のZOCオブジェクト作成
			if(y+1 < m_iMapBlockHeightNum) {
				_CreateZocObject(y+1);
			}
		}
	}

	/*
	================================================
	MoTo：ZOCオブジェクトを作成
	引数：なし
	戻値：なし
	================================================
	*/
	void	_CreateZocObject() {
		// マップ分ループ
		for(int y = 0 ; y < m_iMapBlockHeightNum ; y++ ) {
			_CreateZocObject(y);
		}
	}

	/*
	================================================
	MoTo：ZOCオブジェクトを作成
	引数：y	階層
	戻値：なし
	================================================
	*/
	void	_CreateZocObject(int y) {
		// Old tiles are removed first. The mesh is destroyed separately because reading
		// MeshFilter.mesh gives an instance that destroying the GameObject does not free.
		for(int x = 0 ; x < m_iMapBlockWidthNum ; x++) {
			if(m_pZocObjectList[y, x] != null) {
				Destroy(m_pZocObjectList[y, x].GetComponent<MeshFilter>().mesh);
				Destroy(m_pZocObjectList[y, x]);
				m_pZocObjectList[y, x] = null;
			}
		}
		// Each ZOC cell gets a prefab clone named row/column, for example 3/12. The clone is
		// positioned in ZOC coordinates under the ZOC root and then passed to
		// m_pZocSetup.CreateZOC.
		for(int x = 0 ; x < m_iMapBlockWidthNum ; x++) {
			if(m_iZocOutTable[y, x] != 0) {
				Vector3	pos = GetBlockPoint2WorldZocPos(x, y);
				m_pZocObjectList[y, x] =
					Instantiate(m_pZocPrefabObject) as GameObject;
				m_pZocObjectList[y, x].transform.parent = m_pZocBaseObject.transform;
				m_pZocObjectList[y, x].name = y.ToString() + "/" + x.ToString();
				m_pZocObjectList[y, x].transform.localPosition = pos;
				m_pZocObjectList[y, x].SetActive(true);
				m_pZocSetup.CreateZOC(x, y, m_pZocObjectList[y, x]);
			}
		}
	}

	/*
	================================================
	MoTo：ZOCテーブルを作成
	引数：なし
	戻値：なし
	================================================
	*/
	void	_CreateZocTable() {
		
		// マップ分ループ
		for(int y = 0 ; y < m_iMapBlockHeightNum ; y++ ) {			
			_CreateZocTable(y);
		}
	}

	/*
	================================================
	MoTo：ZOCテーブルを作成
	引数：y	階層
	戻値：なし
	================================================
	*/
	void	_CreateZocTable(int y) {
		// The row is rebuilt from scratch: every cell is cleared before marks are added.
		for(int x = 0 ; x < m_iMapBlockWidthNum ; x++) {
			m_iZocOutTable[y, x] = 0;
		}

		// A cell on row y is marked when row y + 1 holds a block other than a bridge or a stand
		// mark.
		for(int x = 0 ; x < m_iMapBlockWidthNum ; x++) {
			FacilityType	eType = GetBlockPosToBlockType(x, y+1);
			if(eType == FacilityType.None) {
				continue;
			}
			if(eType == FacilityType.RainbowBridgeBlock) {
				continue;
			}
			if(eType == FacilityType.StandBlock) {
				continue;
			}
			m_iZocOutTable[y, x] = 1;
		}

		// Facility zones need the category lists, so before CreateFaciiltyTable only block-based
		// marks are made.
		if(m_pFacilityList == null) {
			return;
		}
		for(int x = 0 ; x < m_iMapBlockWidthNum ; x++) {
			FacilityType	eType = (FacilityType)m_iFacilityTable[y, x];
			if(eType == FacilityType.None) {
				continue;
			}
			// Staircase facilities project no zone.
			if(IsStaircaseFacility(eType)) {
				continue;
			}

			// Only a facility's starting cell finds it, so each facility is projected once.
			FacilityBaseClass	pBase = GetFacilityItem(eType, x, y);
			if(pBase) {
				// The zone spans zocSize = GetZocSize() + 1 cells on each side of the facility.
				// For a two-cell facility at column 10 with GetZocSize() 0, zocSize is 1 and max
				// is 4, so columns 9 to 12 are marked. Cells past either edge are clamped onto
				// column 0 or 39 rather than skipped.
				int zocSize = pBase.GetZocSize() + 1;
				int max = pBase.GetBlockSize() + (zocSize * 2);
				int sX, sY;
				for(int i = 0; i < max ; i++) {
					sX = (x - zocSize) + i;
					sY = y;
					if(sX < 0) sX = 0;
					if(sX >= m_iMapBlockWidthNum) sX = m_iMapBlockWidthNum - 1;

					m_iZocOutTable[sY, sX] = 1;
				}
			
			}
		}
	}
	
	/*
	================================================
	MoTo：最下層で最初のZOCの手前のブロック座標を取得
	引数：out blockPos	ブロック座標
	戻値：bool	見つかったらtrue
	================================================
	*/
	public bool	GetMostRightZocPos(out FacilityBlockPos blockPos) {
		// Scans row 0 from the left and returns the cell just before the first ZOC cell, so a zone
		// starting at column 14 gives (13, 0). A zone starting at column 0 gives (-1, 0) with
		// true; no zone gives (0, 0) with false.
		for(int x = 0 ; x < m_iMapBlockWidthNum ; x++) {
			if(m_iZocOutTable[0, x] != 0) {
				FacilityBlockPos	pos = new FacilityBlockPos(x - 1, 0);
				blockPos = pos;
				return true;
			}
		}
		blockPos = new FacilityBlockPos(0, 0);
		return false;
	}
	
	/*
	================================================
	MoTo：勇気のかけら表示数を設定する
	引数：iVal	勇気の欠片の数
	戻値：なし
	================================================
	*/
	public void	SetBravePoint(int iVal) {
		m_iBravePoint = iVal;
	}
	
	/*
	================================================
	MoTo：勇気のかけら表示数を返す
	引数：なし
	戻値：勇気のかけら表示数
	================================================
	*/
	public int	GetBravePoint() {
		return m_iBravePoint;
	}
	
	/*
	================================================
	MoTo：すべてのブロックの平均レベルを初期化
	引数：なし
	戻値：なし
	================================================
	*/
	public void	InitBlockLevelAvarage() {
		// Averages level + 1 over blocks, leaving out bridges, stand blocks, the row-0 blocks at
		// columns 0, 2, 36 and 38, and row-0 blocks at column 12 or less with a RemovalObstacle_R
		// starting on the same cell, or at 26 or more with a RemovalObstacle_L. Levels 0, 1 and 2
		// give (1 + 2 + 3) / 3 = 2.0.
		int		cnt;
		int		all = 0;
		int		ave = 0;
		m_fAllBlockLevelAverage = 0;

		int		dataCnt = GetBlockDataCount();
		for(cnt = 0 ; cnt < dataCnt ; cnt++) {
			FacilityBaseClass	pBlock = GetBlockData(cnt);
			FacilityBlockPos	blockPos = pBlock.GetBlockPos();

			// ブロックじゃないのだったらcontinue
			if(pBlock.GetBlockType() == FacilityType.RainbowBridgeBlock
				|| pBlock.GetBlockType() == FacilityType.StandBlock) {
				continue;
			}
			// 地下1階層目だったらcontinue
			if(blockPos.y == 0) {
				if(blockPos.x == 0 || blockPos.x == 2
					|| blockPos.x == 36 || blockPos.x == 38) {
					continue;
				}
				else
				if(blockPos.x <= 12) {
					// This facility lookup matches only a facility whose start is this block's
					// start cell.
					FacilityBaseClass	pPase = GetFacilityData(blockPos.x, blockPos.y, false);
					if(pPase && pPase.GetFacilityType() == FacilityType.RemovalObstacle_R) {
						continue;
					}
				}
				else
				if(26 <= blockPos.x) {
					FacilityBaseClass	pPase = GetFacilityData(blockPos.x, blockPos.y, false);
					if(pPase && pPase.GetFacilityType() == FacilityType.RemovalObstacle_L) {
						continue;
					}
				}
			}

			all += (pBlock.GetLevel() + 1);
			ave++;
		}
		m_fAllBlockLevelAverage = (float)all / (float)ave;

		DebugLog.Log("AllBlockLevelAverage["+m_fAllBlockLevelAverage.ToString()+"]");
	}
	
	/*
	================================================
	MoTo：すべてのブロックの平均レベルを返す
	引数：なし
	戻値：平均レベル
	================================================
	*/
	public float	GetBlockLevelAvarage() {
		return m_fAllBlockLevelAverage;
	}
	
	/*
	================================================
	MoTo：マップの縦方向の長さをカウント
	引数：なし
	戻値：なし
	================================================
	*/
	public void	CulcHeightLength() {
		// Counts rows with at least one occupied cell anywhere. Empty rows in between are not
		// counted, so blocks on rows 0, 1, 2 and 4 give 4.
		m_iMapHeightLength = 0;
		for(int hi = 0 ; hi < m_iMapBlockHeightNum ; hi++) {
			int	cnt;
			for(cnt = 0 ; cnt < m_iMapBlockWidthNum ; cnt++) {
				FacilityType	eType = GetBlockPosToBlockType(cnt, hi);
				if(eType == FacilityType.None) {
					continue;
				}
				m_iMapHeightLength++;
				break;
			}
		}
	}
	
	/*
	================================================
	MoTo：マップの縦方向の長さを返す
	引数：なし
	戻値：縦方向の長さ
	================================================
	*/
	public int	GetCulcHeightLength() {
		return m_iMapHeightLength;
	}

	/*
	================================================
	MoTo：ZOCの表示のオン・オフ
	引数：bool (true : オン)
	戻値：なし
	================================================
	*/
	public void	DispZoc(bool bVal) {
		// Toggles the ZOC root, which hides or shows every tile at once without rebuilding them.
		m_pZocBaseObject.SetActive(bVal);
	}

	/*
	================================================
	MoTo：攻撃ZOCの表示のオン・オフ
	引数：bool (true : オン)
	戻値：なし
	================================================
	*/
	public void	DispAttackZoc(bool bVal) {
		// Sends the message to the FacilityObject root and all its children. That root must exist,
		// since a failed Find leaves gObj null.
		GameObject gObj = GameObject.Find("FacilityObject");
		if(bVal == true) {
			gObj.BroadcastMessage("InuOnZocDispOnMessage");
		}
		else {
			gObj.BroadcastMessage("InuOnZocDispOffMessage");
		}
	}

	/*
	================================================
	MoTo：ステージの横の溝を消す
	引数：なし
	戻値：なし
	================================================
	*/
	public void	DeleteSideBlock() {
		for(int i = 0 ; i < m_iMapBlockHeightNum ; i++ ) {
			DeleteSideBlock(i);
		}
	}

	/*
	================================================
	MoTo：ステージの横の溝を消す
	引数：iPosY	階層
	戻値：なし
	================================================
	*/
	public void	DeleteSideBlock(int iPosY) {
		// The per-row lists exist only after CreateSideBlock has run; before that,
		// m_pSideBlockList is null.
		if(m_pSideBlockList[iPosY] != null) {
			for(int i = 0 ; i < m_pSideBlockList[iPosY].Count ; i++) {
				GameObject obj = m_pSideBlockList[iPosY][i];
				if(obj != null) {
					Destroy(obj);
				}
			}
			m_pSideBlockList[iPosY].Clear();
		}
	}

	/*
	================================================
	MoTo：ステージの横の溝の部分を生成していく
	引数：なし
	戻値：なし
	================================================
	*/
	public void	CreateSideBlock() {
		for(int y = 0 ; y < m_iMapBlockHeightNum ; y++ ) {
			CreateSideBlock(y);
		}
	}

	/*
	================================================
	MoTo：ステージの横の溝の部分を生成していく
	引数：iPosY	階層
	戻値：なし
	================================================
	*/
	public void	CreateSideBlock(int iPosY) {
		int		cnt;			// 汎用カウンタ
		int		size = 0;		// ブロックの数
		GameObject obj;			// 生成した弾オブジェクト格納
		GameObject model;
		bool	b = false;
		FacilityBaseClass	bclass;
		Vector3				vOffset;
		string	path;
		int		iGroundNo;
		// Rebuilds row y's decorative pieces in two passes: first edge caps at each end of every
		// run of occupied non-bridge cells, then stand pieces that fill short gaps sitting over
		// ground on row y + 1.
		FacilityItem Item = FacilityItemManager.Instance.GetItem(FacilityType.Block);

		int		y;
			if(iPosY < 0) {
				return;
			}
			if(iPosY >= m_iMapBlockHeightNum) {
				return;
			}
			y = iPosY;

	
		// One list slot per row is created lazily. Old pieces on this row are destroyed before a
		// fresh list replaces them.
		if(m_pSideBlockList == null) {
			m_pSideBlockList = new List<GameObject>[m_iMapBlockHeightNum];
		}
		if(m_pSideBlockList[y] != null) {
			for(cnt = 0 ; cnt < m_pSideBlockList[y].Count ; cnt++) {
				model = m_pSideBlockList[y][cnt];
				if(model != null) {
					Destroy(model);
				}
			}
			m_pSideBlockList[y].Clear();
		}
		
		m_pSideBlockList[y] = new List<GameObject>();

		for(cnt = 0 ; cnt < m_iMapBlockWidthNum ; cnt++) {
			// Scanning left to right, b is true inside a run. On entering a run, a left cap (_02)
			// is attached 7.5 units left of the block at the run's first cell.
			if((GetBlockPosToBlockType(cnt, iPosY) != FacilityType.None)
				&& (GetBlockPosToBlockType(cnt, iPosY) != FacilityType.RainbowBridgeBlock)) {
				if(b == false) {
					b = true;
					// The run's first cell is expected to be a block's start cell, because
					// GetBlockData matches only starting cells.
					bclass = GetBlockData(cnt, iPosY);
					vOffset = new Vector3(-7.5f, 0, 0);

					// Ground model number from the block's level: level 5 with split level 3 gives
					// 5 / 3 + 1 = 2, so the path ends in ground02_02.
					iGroundNo = bclass.GetLevel() / Item.GetSplitLevel() + 1;
					path = "Prefab/block/ground" + iGroundNo.ToString("d2") + "_02";
					// The prefab is instantiated once as an inactive template under the cache root
					// and cached by path. Each piece is a clone of it, parented to its block so
					// that it moves with the block and is destroyed with it.
					model = GetCacheFacilityItem(path);
					if(model == null) {
						model = Instantiate(GlobalVariable.ResourceLoad(path)) as GameObject;
						model.name = "SideBlock" + cnt.ToString("d2") + "_02";
						model.transform.parent = m_pFacilityCacheBaseObj.transform;
						model.SetActive(false);

						AddCacheFacilityItem(path, model);
					}

					obj = Instantiate(model) as GameObject;
					obj.SetActive(true);
					obj.name = "SideBlock" + cnt.ToString("d2");
					obj.transform.parent = bclass.transform;
					obj.transform.localPosition = vOffset;
					m_pSideBlockList[y].Add(obj);
				}
			}
			else if(b == true) {
				// The first cell after a run gets a right cap (_03) 7.5 units right of the run's
				// last block. That block is looked up at cnt - 2 and then at cnt - 1, because a
				// block is found only at its starting cell.
				b = false;
				bclass = GetBlockData(cnt - 2, iPosY);
				if(bclass == null) {
					bclass = GetBlockData(cnt - 1, iPosY);
				}
				vOffset = new Vector3(7.5f, 0, 0);

				iGroundNo = bclass.GetLevel() / Item.GetSplitLevel() + 1;
				path = "Prefab/block/ground" + iGroundNo.ToString("d2") + "_03";
				model = GetCacheFacilityItem(path);
				if(model == null) {
					model = Instantiate(GlobalVariable.ResourceLoad(path)) as GameObject;
					model.name = "SideBlock" + cnt.ToString("d2") + "_03";
					model.transform.parent = m_pFacilityCacheBaseObj.transform;
					model.SetActive(false);

					AddCacheFacilityItem(path, model);
				}

				obj = Instantiate(model) as GameObject;
				obj.SetActive(true);
				obj.name = "SideBlock" + cnt.ToString("d2");
				obj.transform.parent = bclass.transform;
				obj.transform.localPosition = vOffset;
				m_pSideBlockList[y].Add(obj);
			}
		}
		// A run still open at the last column is closed with a right cap on the block starting at
		// column 38.
		if(b == true){
			b = false;

			bclass = GetBlockData(38, iPosY);
			vOffset = new Vector3(7.5f, 0, 0);

			iGroundNo = bclass.GetLevel() / Item.GetSplitLevel() + 1;
			path = "Prefab/block/ground" + iGroundNo.ToString("d2") + "_03";
			model = GetCacheFacilityItem(path);
			if(model == null) {
				model = Instantiate(GlobalVariable.ResourceLoad(path)) as GameObject;
				model.name = "SideBlock" + cnt.ToString("d2");
				model.transform.parent = m_pFacilityCacheBaseObj.transform;
				model.SetActive(false);

				AddCacheFacilityItem(path, model);
			}

			obj = Instantiate(model) as GameObject;
			obj.SetActive(true);
			obj.name = "SideBlock" + cnt.ToString("d2");
			obj.transform.parent = bclass.transform;
			obj.transform.localPosition = vOffset;
			m_pSideBlockList[y].Add(obj);
		}
		
		// This row's stand marks are cleared and their pieces destroyed before rebuilding. Row 0
		// gets no stand pieces, so it stops here.
		for(cnt = 0 ; cnt < m_iMapBlockWidthNum ; cnt++) {
			m_iStandBlockTable[y, cnt] =  0;
		}
		if(m_pStandBlockList == null) {
			m_pStandBlockList = new List<GameObject>[m_iMapBlockHeightNum];
		}
		if(m_pStandBlockList[y] != null) {
			for(cnt = 0 ; cnt < m_pStandBlockList[y].Count ; cnt++) {
				obj = m_pStandBlockList[y][cnt];
				if(obj != null) {
					Destroy(obj);
				}
			}
			m_pStandBlockList[y].Clear();
		}
		if(iPosY == 0) {
			return;
		}
		
		int	end = 0;
		m_pStandBlockList[y] = new List<GameObject>();
		for(int x = 0 ; x < m_iMapBlockWidthNum ; x++) {
			// A gap cell is empty or holds 0x02 on this row and has non-bridge ground on row y +
			// 1; end remembers where the gap began. Reaching such a cell on row 9 returns at once,
			// because there is no row 10 to test.
			if((m_iBlockTable[iPosY, x] == 0) || (m_iBlockTable[iPosY, x] == 0x02)){
				if(m_iMapBlockHeightNum <= iPosY + 1) {
					return;
				}
				if(IsBlockTypeBlockNoBridge((FacilityType)m_iBlockTable[iPosY + 1, x]) == true) {
					if(size == 0) {
						end = x;
					}
					size++;
					continue;
				}
			}
			// A non-gap cell closes the gap. Gaps of 1 to 4 cells are filled, up to two cells from
			// each side, while longer gaps get nothing; size is reset either way.
			if(0 < size) {
				if(1 <= size && size <= 4) {
					for(int chk = 0 ; chk < 2 ; chk++) {
						int	tableStart;
						// The left piece hangs off the block two cells left of the gap (tableStart
						// = end - 2), and the right piece off the block starting at x, just after
						// the gap. No piece is made if that block is missing or is a bridge.
						if(chk == 0) {	// 左
							if(end <= 0) {
								continue;
							}
							tableStart = end - 2;
						}
						else {		// 右
							tableStart = x;
						}
						bclass = GetBlockData(tableStart, iPosY);
						if(bclass == null) {
							continue;
						}
						if(bclass.GetFacilityType() == FacilityType.RainbowBridgeBlock) {
							continue;
						}
						// Each side takes up to two cells and reduces size, so a 3-cell gap gets
						// two cells from the left and one from the right.
						int	setNum = size;
						if(setNum > 2) {
							setNum = 2;
						}
						else if(setNum <= 0) {
							continue;
						}
						size -= setNum;
						
						Vector3		offsetVec;
						int			posindex;
						// Worked case, a gap at columns 10 to 12 (end 10, x 13): the left piece
						// sits 10 units right of block 8 and marks cells 10 and 11. The right
						// piece covers one cell, sits 7.5 units left of block 13 and marks cell
						// 12. A one-cell piece is shifted an extra half cell.
						if(chk == 0) {
							offsetVec = new Vector3(m_fBlockWidth*setNum, 0, 1);
							posindex = end;
							if(setNum == 1) {
								offsetVec = new Vector3((m_fBlockWidth*setNum)+m_fBlockHalfWidth, 0, 1);
							}
							for(int i2 = tableStart + 2 ; i2 < tableStart + 2 + setNum ; i2++) {
								m_iStandBlockTable[iPosY, i2] = (int)FacilityType.StandBlock;
							}
						} else {
							offsetVec = new Vector3(m_fBlockWidth*-setNum, 0, 1);
							posindex = (tableStart - 1);
							if(setNum == 1) {
								offsetVec = new Vector3((m_fBlockWidth*-setNum)-m_fBlockHalfWidth, 0, 1);
							}
							for(int i2 = tableStart - 1 ; i2 > tableStart - 1 - setNum; i2--) {
								m_iStandBlockTable[iPosY, i2] = (int)FacilityType.StandBlock;
							}
						}
						// The model's level comes from the ground block on row y + 1, found at
						// posindex or one cell left. _GetRainbowBlockID turns that level into a
						// model number; suffix _01 is used for two cells and _02 for one.
						FacilityBaseClass	data = GetBlockData(posindex, iPosY + 1);
						if(data == null) {
							data = GetBlockData(posindex - 1, iPosY + 1);
							if(data == null) {
								continue;
							}
						}
						int	level = data.GetLevel();
						
						path = "Prefab/block/stand" + _GetRainbowBlockID(level).ToString("d2")
								+ ((setNum == 2)?"_01":"_02");
						model = GetCacheFacilityItem(path);
						if(model == null) {
							model = Instantiate(GlobalVariable.ResourceLoad(path)) as GameObject;
							model.name = "StandBlock" + cnt.ToString("d2");
							model.transform.parent = m_pFacilityCacheBaseObj.transform;
							model.SetActive(false);

							AddCacheFacilityItem(path, model);
						}

						obj = Instantiate(model) as GameObject;
						obj.SetActive(true);
						obj.name = "StandBlock" + cnt.ToString("d2");
						obj.transform.parent = bclass.transform;
						obj.transform.localPosition = offsetVec;

						// 左側だったら一八〇度反転
						if(chk == 0) {
							obj.transform.localRotation = Quaternion.Euler(0, 180.0f, 0);
						}
						m_pStandBlockList[y].Add(obj);
					}
				}
			}
			size = 0;
		}
	}

	/*
	================================================
	MoTo：障害物を生成
	引数：eMode	シーンモード
	戻値：なし
	================================================
	*/
	public void	CreateObstacle(SceneMode eMode) {
		// Makes sure the two fixed obstacles exist on row 0: Obstacle01 at column 0 and Obstacle02
		// at column 36. They are created through the forced path, so no placement checks apply. In
		// battle they belong to the enemy side, otherwise to the player.
		CharacterMode	eChrMode = CharacterMode.Player;
		if(eMode == SceneMode.Battle) {
			eChrMode = CharacterMode.Enemy;
		}

		int iCount = GetFacilityCount(FacilityType.Obstacle01);
		if(iCount <= 0) {
			FacilityBaseClass	pBase = CreateFacilityFromBlockPos(0, 0, FacilityType.Obstacle01, 0);
			pBase.InitFacility();
			pBase.SetCharacterMode(eChrMode);
		}
		iCount = GetFacilityCount(FacilityType.Obstacle02);
		if(iCount <= 0) {
			FacilityBaseClass	pBase = CreateFacilityFromBlockPos(36, 0, FacilityType.Obstacle02, 0);
			pBase.InitFacility();
			pBase.SetCharacterMode(eChrMode);
		}
	}

	/*
	================================================
	MoTo：スタックしてるブロックを生成
	引数：なし
	戻値：なし
	================================================
	*/
	public void	CreateStacdBlock() {
		// Marks as StandBlock every empty cell whose cell on row i + 1 holds something other than
		// 0 or 0x02. The top row is never marked. Rows are visited bottom up, so a new mark never
		// causes another mark below it.
		for(int i = 0 ; i < m_iMapBlockHeightNum ; i++ ) {
			for(int j = 0 ; j < m_iMapBlockWidthNum ; j++) {
				if(m_iBlockTable[i, j] == 0) {
					if(m_iMapBlockHeightNum <= i + 1) {
						continue;
					}
					if((m_iBlockTable[i + 1, j] == 0) || (m_iBlockTable[i + 1, j] == 0x02)) {
						continue;
					}
					m_iBlockTable[i, j] = (int)FacilityType.StandBlock;
				}
			}
		}
	}

	/*
	================================================
	MoTo：虹の橋ブロックを生成
	引数：なし
	戻値：なし
	================================================
	*/
	public void	CreateRainbowBridgeBlock() {
		for(int y = 0 ; y < m_iMapBlockHeightNum ; y++ ) {
			CreateRainbowBridgeBlock(y);
		}
	}

	/*
	================================================
	MoTo：虹の橋ブロックを生成
	引数：iPosY	階層
	戻値：なし
	================================================
	*/
	public void	CreateRainbowBridgeBlock(int iPosY) {
		// Bridges gaps between runs of occupied cells on row y. Inside a run, level follows the
		// last block start seen and bStairLeft records any staircase block. At the first empty
		// cell, the next run to the right is scanned for its highest level and any staircase. The
		// gap is then filled with bridge blocks at the higher of the two levels, unless both runs
		// contain a staircase block. A gap with nothing to its right is never filled.
		int		no;
		bool	b = false;
		bool	bStairLeft = false;
		bool	bStairRight = false;
		int		level = 0;

		if(iPosY >= m_iMapBlockHeightNum) {
			return;
		}

		for(no = 0 ; no < m_iMapBlockWidthNum ; no++) {
			if(GetBlockPosToBlockType(no, iPosY) != FacilityType.None) {
				FacilityBaseClass	pBClass = GetBlockData(no, iPosY);
				if(pBClass != null) {
					level = pBClass.GetLevel();
				}
				if(b == false) {
					b = true;
				}
				if(GetBlockPosToBlockType(no, iPosY) == FacilityType.BlockStaircaseL
					|| GetBlockPosToBlockType(no, iPosY) == FacilityType.BlockStaircaseR) {
					bStairLeft = true;
				}
				continue;
			}
			if(b == true) {
				b = false;
				for(int i = no ; i < m_iMapBlockWidthNum ; i++) {
					if(GetBlockPosToBlockType(i, iPosY) != FacilityType.None) {
						for(int j = i ; j < m_iMapBlockWidthNum ; j++) {
							// Column 39 or any plain Block sets b, but b is also set when the run
							// ends at an empty cell. Any run on the right therefore allows a
							// bridge, and only the staircase rule below can cancel it.
							if(j == 39 || GetBlockPosToBlockType(j, iPosY) == FacilityType.Block) {
								b = true;
							}
							if(GetBlockPosToBlockType(j, iPosY) == FacilityType.BlockStaircaseL
								|| GetBlockPosToBlockType(j, iPosY) == FacilityType.BlockStaircaseR) {
								bStairRight = true;
							}
							FacilityBaseClass pBClass = GetBlockData(j, iPosY);
							if(pBClass != null) {
								level = Mathf.Max(level, pBClass.GetLevel());
							}
							if(GetBlockPosToBlockType(j, iPosY) == FacilityType.None) {
								b = true;
								break;
							}
						}
						break;
					}
				}
				if(bStairLeft && bStairRight) {
					b = false;
					bStairLeft = false;
					bStairRight = false;
				}
				if(b == true) {
					// Filling stops at the right run's first cell, which also resets the flags for
					// the next gap. CreateFacilityFromBlockPos writes each bridge cell into the
					// table, so the outer scan then treats the bridge as part of a run.
					for(int i = no ; i < m_iMapBlockWidthNum ; i++) {
						if(GetBlockPosToBlockType(i, iPosY) != FacilityType.None) {
							b = false;
							bStairLeft = false;
							bStairRight = false;
							break;
						}
						if(GetBlockPosToBlockType(i, iPosY) == FacilityType.None) {
							CreateFacilityFromBlockPos(i, iPosY, FacilityType.RainbowBridgeBlock, level);
						}
					}
					level = 0;
				}
			}
		}
	}

	/*
	================================================
	MoTo：虹の橋ブロックを削除
	引数：なし
	戻値：なし
	================================================
	*/
	public void	DeleteRainbowBridgeBlock() {
		for(int y = 0 ; y < m_iMapBlockHeightNum ; y++ ) {
			DeleteRainbowBridgeBlock(y);
		}
	}

	/*
	================================================
	MoTo：虹の橋ブロックを削除
	引数：iPosY	階層
	戻値：なし
	================================================
	*/
	public void	DeleteRainbowBridgeBlock(int iPosY) {
		// Only the upper bound is checked, so y must not be negative.
		if(iPosY >= m_iMapBlockHeightNum) {
			return;
		}

		for(int no = 0 ; no < m_iMapBlockWidthNum ; no++) {
			// DeleteFacility clears every cell the bridge covers, so after its first cell is
			// handled the following cells read as empty and are not revisited. DeleteFacility is
			// told to keep the object, so it is destroyed here instead.
			if(GetBlockPosToBlockType(no, iPosY) == FacilityType.RainbowBridgeBlock) {
				FacilityBaseClass	pData = GetBlockData(no, iPosY);
				DeleteFacility(pData.gameObject, false);
				Destroy(pData.gameObject);
			}
		}
	}

	/*
	================================================
	MoTo：マップの生成物を破棄
	引数：なし
	戻値：なし
	================================================
	*/
	public void	ReleaseMapData() {
		// 施設破棄
		GameObject obj = GameObject.Find("FacilityObject");
		// Replaces both scene roots with empty ones at the same z depths
		// CreateFacilityFromTablePos uses: 10 for facilities and 20 for ground. Every object
		// parented under the old roots is discarded. Lists and tables are not touched.
		if(obj != null) {
			Destroy(obj);
		}
		obj = new GameObject("FacilityObject");
		obj.transform.localPosition = new Vector3(0, 0, 10);

		// 床破棄
		obj = GameObject.Find("GroundObject");
		if(obj != null) {
			Destroy(obj);
		}
		obj = new GameObject("GroundObject");
		obj.transform.localPosition = new Vector3(0, 0, 20);
	}
	
	/*
	================================================
	MoTo：マップ情報初期化
	引数：eMode	シーンモード
	戻値：なし
	================================================
	*/
	public void	InitializeMapData(SceneMode eMode) {
		// Must run before any creation, because it allocates the block, facility and trap lists
		// that creation and lookups use without null checks. It clears the block and facility
		// tables and the collapse state, but leaves the ZOC and stand tables and m_pFacilityList
		// as they were.
		m_bInitialize = true;
		m_eSceneMode = eMode;

		// マップテーブル情報初期化
		for(int hi = 0 ; hi < m_iMapBlockHeightNum ; hi++) {
			for(int wi = 0 ; wi < m_iMapBlockWidthNum ; wi++) {
				m_iBlockTable[hi, wi] = 0;
				m_iFacilityTable[hi, wi] = 0;
			}
		}
		
		// サブデータ初期化
		if(m_pBlockClassList != null) {
			m_pBlockClassList.Clear();
		}
		m_pBlockClassList = new List<FacilityBaseClass>();
		if(m_pFacilityClassList != null) {
			m_pFacilityClassList.Clear();
		}
		m_pFacilityClassList = new List<FacilityBaseClass>();
		if(m_pTrapClassList != null) {
			m_pTrapClassList.Clear();
		}
		m_pTrapClassList = new List<FacilityBaseClass>();

		// ブロック崩壊
		m_eBreakBlockEvent = BreakBlockEvent.None;
		m_pBreakLineList.Clear();
		m_pNextBreakLineList.Clear();
		m_iBreakFrame = 0;
		m_iBreakEndFrame = 0;
		m_iMapHeightLength = 0;
	}
	
	/*
	================================================
	MoTo：施設データを解放
	引数：なし
	戻値：なし
	================================================
	*/
	public void	ReleaseFacilityData() {
		// 施設データ
		if(m_pBlockClassList != null) {
			// Empties the object lists without destroying any objects or touching the tables, then
			// reinitializes the texture manager.
			m_pBlockClassList.Clear();
		}
		if(m_pFacilityClassList != null) {
			m_pFacilityClassList.Clear();
		}
		if(m_pTrapClassList != null) {
			m_pTrapClassList.Clear();
		}
		m_pTextureManager.Initialize();
	}
	
	/*
	================================================
	MoTo：施設を作成する
	引数：x			X座標
		  y			Y座標
		  eType		生成する施設タイプ
		  iLevel	レベル指定
	戻値：作成した施設
	================================================
	*/
	public FacilityBaseClass	CreateFacilityFromBlockPos(int x, int y, FacilityType eType, int iLevel) {
		// Creation here is forced and uses width -1, so the item's own size applies and no
		// placement checks run.
		int					no;
		GameObject			obj = null;
		FacilityBaseClass	pData = null;

		// 施設作成
		obj = CreateFacilityFromTablePos(x, y, -1, eType, iLevel, true);
		// 作成処理
		if(obj) {
			pData = obj.GetComponent<FacilityBaseClass>();
			int size = pData.GetBlockSize();

			// The scene mode decides the setup. The editor gets edit mode, and the viewer and full
			// editor get viewer mode, all with group mask 1; battle starts the facility with mask
			// 2. Any other mode skips this step.
			if(m_eSceneMode == SceneMode.MapEditor) {
				pData.InitEditMode();
				pData.SetGroupMask(1);
			}
			else if(m_eSceneMode == SceneMode.MapViewer || m_eSceneMode == SceneMode.MapFullEditor) {
				pData.InitViewerMode();
				pData.SetGroupMask(1);
			}
			else if(m_eSceneMode == SceneMode.Battle) {
				pData.StartFacility();
				pData.SetBattleMode();
				pData.SetGroupMask(2);
			}

			// Blocks and facilities are added to their list and also written to their table. Traps
			// go only to the trap list, since the tables never hold traps.
			if(pData.IsBlockObject()) {
				m_pBlockClassList.Add(pData);
				for(no = 0 ; no < size ; no++) {
					m_iBlockTable[y, x+no] = (int)eType;
				}
			}
			else if(pData.IsTrapObject()) {
				m_pTrapClassList.Add(pData);
			}
			else {
				m_pFacilityClassList.Add(pData);
				for(no = 0 ; no < size ; no++) {
					m_iFacilityTable[y, x+no] = (int)eType;
				}
			}
		}
		return pData;
	}
	
	/*
	================================================
	MoTo：引数の建物タイプを座標テーブル用建物タイプに変換して返す
	引数：eType	建物タイプ
	戻値：FacilityTypeForCheck	施設テーブル用施設タイプ
	================================================
	*/
	public FacilityTypeForCheck	ChangeFacilityTypeTable(FacilityType eType) {
		// Maps each facility type that has a category list to that category. Every other type,
		// including blocks, traps, decorations and staircases, gives None, and GetFacilityItem and
		// GetFacilityNum then treat it as having no list.
		switch(eType) {
			case FacilityType.Fortress:		return FacilityTypeForCheck.Fortress;
			case FacilityType.GoldPomp:		return FacilityTypeForCheck.GoldPomp;
			case FacilityType.GoldTank:		return FacilityTypeForCheck.GoldTank;
			case FacilityType.Training:		return FacilityTypeForCheck.Training;
			case FacilityType.Inn:			return FacilityTypeForCheck.Inn;
			case FacilityType.GuardCamp:	return FacilityTypeForCheck.GuardCamp;
			case FacilityType.ManaPomp:		return FacilityTypeForCheck.ManaPomp;
			case FacilityType.ManaTank:		return FacilityTypeForCheck.ManaTank;
			case FacilityType.ArrowTower:	return FacilityTypeForCheck.ArrowTower;
			case FacilityType.CannonTower:	return FacilityTypeForCheck.CannonTower;
			case FacilityType.Wall_L:		return FacilityTypeForCheck.Wall_L;
			case FacilityType.Wall_R:		return FacilityTypeForCheck.Wall_R;
			case FacilityType.MagicLabo:	return FacilityTypeForCheck.MagicLabo;
			case FacilityType.HeroBase:		return FacilityTypeForCheck.HeroBase;
			case FacilityType.SniperTrent	:	return FacilityTypeForCheck.SniperTrent;
			case FacilityType.MagicShooter:	return FacilityTypeForCheck.MagicShooter;
			case FacilityType.Mortar:		return FacilityTypeForCheck.Mortar;
		}
		
		return FacilityTypeForCheck.None;
	}
	
	/*
	================================================
	MoTo：引数の建物がFacility全体テーブルにいるかどうか
	引数：Facility	建物データ
	戻値：bool		テーブルいればtrue
	================================================
	*/
	public bool	GetCheckTypeFacilityAll(FacilityType eType) {
		// True for every type that has a category, except the two walls.
		switch(eType) {
			case FacilityType.Wall_L:
			case FacilityType.Wall_R:
			case FacilityType.None:		return false;
		}
		
		FacilityTypeForCheck	eTypeForCheck = ChangeFacilityTypeTable(eType);
		if(eTypeForCheck == FacilityTypeForCheck.None) {
			return false;
		}
		
		return true;
	}
	
	/*
	================================================
	MoTo：引数の建物がFacilityポンプ・タンク用テーブルにいるかどうか
	引数：Facility	建物データ
	戻値：bool		テーブルいればtrue
	================================================
	*/
	public bool	GetCheckTypePompTankAll(FacilityType eType) {
		switch(eType) {
			case FacilityType.GoldPomp:
			case FacilityType.ManaPomp:
			case FacilityType.ManaTank:
			case FacilityType.GoldTank:	return true;
		}
		return false;
	}

	/*
	================================================
	MoTo：引数の建物がFacility攻撃タイプテーブルにいるかどうか
	引数：Facility	建物データ
	戻値：bool		テーブルいればtrue
	================================================
	*/
	public bool	GetCheckTypeAttackFacility(FacilityType eType) {
		switch(eType) {
			case FacilityType.ArrowTower:
			case FacilityType.CannonTower:
			case FacilityType.SniperTrent:
			case FacilityType.MagicShooter:
			case FacilityType.Mortar:	return true;
		}
		return false;
	}

	/*
	================================================
	MoTo：引数の建物がFacilityウォールテーブルにいるかどうか
	引数：Facility	建物データ
	戻値：bool		テーブルいればtrue
	================================================
	*/
	public bool	GetCheckTypeWall(FacilityType eType) {
		switch(eType) {
			case FacilityType.Wall_L:
			case FacilityType.Wall_R:	return true;
		}
		return false;
	}

	/*
	================================================
	MoTo：体力を変更する
	引数：なし
	戻値：なし
	================================================
	*/
	public void	ChangeHP() {
		for(int i = 0; i < m_iMapBlockHeightNum ; i++) {
			ChangeHP(i);
		}
	}

	/*
	================================================
	MoTo：体力を変更する
	引数：y			階層
		  breakLine	崩壊時は現在の体力の割合を保つ
	戻値：なし
	================================================
	*/
	public void	ChangeHP(int y, bool breakLine=false) {
		// Sets each row-y facility's maximum HP to baseHp + val, where val is (y + 1) * 5 percent
		// of baseHp plus the HP of the blocks under it. Worked case: row 2, baseHp 1000 and blocks
		// totalling 400 give val = 1400 * 0.15 = 210 and a maximum of 1210. Without breakLine,
		// current HP is refilled to the new maximum. With breakLine the old ratio is kept, so 500
		// of 1000 becomes 605. A facility at 0 HP stays at 0.
		int	x;
		int level;
		int baseHp;
		int val = 0;
		int addValNum;
		float	rate = 1.0f;
		float[] per = {
			0.05f, 0.10f, 0.15f, 0.20f, 0.25f, 
			0.30f, 0.35f, 0.40f, 0.45f, 0.50f,
		};

		
		for(int j = 0 ; j < m_pFacilityClassList.Count ; j++ ) {
			int	size = m_pFacilityClassList[j].GetBlockSize();
			FacilityBlockPos	pos = m_pFacilityClassList[j].GetBlockPos();
			level = m_pFacilityClassList[j].GetLevel();
			addValNum = 0;

			if(pos.y != y) {
				continue;
			}
			
			FacilityItem Item = FacilityItemManager.Instance.GetItem(m_pFacilityClassList[j].GetFacilityType());
			baseHp = Item.GetHP(level);
			
			// Each covered cell adds the HP of the block starting at that cell, or else at the
			// cell to its left, so a block under two of the facility's cells is added twice.
			for(x = 0 ; x < size ; x++) {
				FacilityBaseClass pDown = GetBlockData(x +  pos.x, pos.y);
				if(pDown == null) {
					pDown = GetBlockData(x +  pos.x - 1, pos.y);
				}
				if(pDown == null) {
					continue;
				}
				addValNum += pDown.GetHitPoint();
			}
			val = (int)((float)(baseHp + addValNum) * per[y]);
			if(breakLine) {
				rate = (float)m_pFacilityClassList[j].GetHitPoint() / (float)m_pFacilityClassList[j].GetMaxHitPoint();
			}
			m_pFacilityClassList[j].SetMaxHitPoint(baseHp + val);
			if(m_pFacilityClassList[j].GetHitPoint() != 0) {
				m_pFacilityClassList[j].SetHitPoint((int)((float)(baseHp + val) * rate));
			}
		}
	}

	
	/*
	================================================
	MoTo：施設のデータ管理テーブルを作成
	引数：なし
	戻値：bool	true
	================================================
	*/
	public bool	CreateFaciiltyTable() {
		// Builds per-category lists used by ZOC and collapse checks. Walls go into Wall and
		// Full but not All, so they never stop a row from collapsing.
		m_pFacilityList = new List<FacilityBaseClass>[(int)FacilityTypeForCheck.Max];
		int	cnt = 0;
		// Each call replaces the array with fresh lists, so they reflect m_pFacilityClassList only
		// as of this call. Later creations or deletions need another call.
		for(cnt = 0 ; cnt < (int)FacilityTypeForCheck.Max ; cnt++) {
			m_pFacilityList[cnt] = new List<FacilityBaseClass>();
		}

		cnt = m_pFacilityClassList.Count;
		foreach(FacilityBaseClass pBase in m_pFacilityClassList) {
			FacilityType	eType = pBase.GetFacilityType();

			// 罠の時はテーブルに追加しない
			if(IsFacilityTrapType(eType)) {
				continue;
			}

			// テーブルを変換
			FacilityTypeForCheck	eTableType = ChangeFacilityTypeTable(eType);
			if(eTableType != FacilityTypeForCheck.None) {
				m_pFacilityList[(int)eTableType].Add(pBase);
			}

			// A facility can enter several lists: its own category, All and Full for most types,
			// and PompTankAll, AttackFacility or Wall where they apply.
			if(GetCheckTypeFacilityAll(eType) == true) {
				m_pFacilityList[(int)FacilityTypeForCheck.All].Add(pBase);
				m_pFacilityList[(int)FacilityTypeForCheck.Full].Add(pBase);
			}

			if(GetCheckTypePompTankAll(eType) == true) {
				m_pFacilityList[(int)FacilityTypeForCheck.PompTankAll].Add(pBase);
			}

			if(GetCheckTypeAttackFacility(eType) == true) {
				m_pFacilityList[(int)FacilityTypeForCheck.AttackFacility].Add(pBase);
			}
			
			if(GetCheckTypeWall(eType) == true) {
				m_pFacilityList[(int)FacilityTypeForCheck.Wall].Add(pBase);
				m_pFacilityList[(int)FacilityTypeForCheck.Full].Add(pBase);
			}
		}
		return true;
	}
	
	/*
	================================================
	MoTo：ブロックデータ数を返す
	引数：なし
	戻値：ブロックデータ数
	================================================
	*/
	public int	GetBlockDataCount() {
		// Zero before InitializeMapData has created the list.
		if(m_pBlockClassList == null) {
			return 0;
		}
		return m_pBlockClassList.Count;
	}
	
	/*
	================================================
	MoTo：虹の橋以外のブロック数を返す
	引数：なし
	戻値：ブロック数
	================================================
	*/
	public int	GetBlockNum() {
		int	num = 0;
		// Counts block objects whose block type is not a bridge. Unlike GetBlockDataCount, it
		// requires InitializeMapData to have run.
		int	cnt = m_pBlockClassList.Count;
		for(int i = 0 ; i < cnt ; i++ ) {
			FacilityBaseClass	pBase = GetBlockData(i);
			if(pBase == null) {
				continue;
			}
			if(pBase.GetBlockType() != FacilityType.RainbowBridgeBlock) {
				num++;
			}
		}
		return num;
	}
	
	
	/*
	================================================
	MoTo：ブロックデータを返す
	引数：index	インデックス
	戻値：ブロックデータ
	================================================
	*/
	public FacilityBaseClass	GetBlockData(int index) {
		return m_pBlockClassList[index];
	}
	
	/*
	================================================
	MoTo：ブロックデータを返す
	引数：x	X座標
		  y	Y座標
	戻値：ブロックデータ
	================================================
	*/
	public FacilityBaseClass	GetBlockData(int x, int y) {
		// Matches only a block's starting cell and returns null for its other cells, which is why
		// callers retry one cell to the left.
		for(int i = 0 ; i < m_pBlockClassList.Count ; i++) {
			FacilityBlockPos	blockPos = m_pBlockClassList[i].GetBlockPos();
			if(blockPos.x == x && blockPos.y == y) {
				return m_pBlockClassList[i];
			}
		}
		return null;
	}

	/*
	================================================
	MoTo：施設データ数を返す
	引数：なし
	戻値：施設データ数
	================================================
	*/
	public int	GetFacilityDataCount() {
		if(m_pFacilityClassList == null) {
			return 0;
		}
		return m_pFacilityClassList.Count;
	}

	/*
	================================================
	MoTo：施設データを返す
	引数：index	インデックス
	戻値：施設データ
	================================================
	*/
	public FacilityBaseClass	GetFacilityData(int index) {
		return m_pFacilityClassList[index];
	}

	/*
	================================================
	MoTo：指定タイプの施設データ数を返す
	引数：eFacilityType	施設タイプ
		  bUpgrade		falseなら完成品のみ
	戻値：施設データ数
	================================================
	*/
	public int	GetFacilityDataNum(FacilityType eFacilityType, bool bUpgrade=true) {
		int	i;
		int	num = 0;
		for(i = 0 ; i < m_pFacilityClassList.Count ; i++) {
			if(m_pFacilityClassList[i].GetFacilityType() == eFacilityType) {
				// With bUpgrade true every facility of the type counts; with false only those
				// whose IsCompleteData is true.
				if(bUpgrade) {
					num++;
				}
				else
				if(m_pFacilityClassList[i].IsCompleteData()) {
					num++;
				}
			}
		}
		return num;
	}

	/*
	================================================
	MoTo：施設の完成数を返す（実物＋倉庫＋建設中）
	引数：eFacilityType	施設タイプ
	戻値：完成数
	================================================
	*/
	public int	GetAchievementCompleteFacilityNum(FacilityType eFacilityType) {
		int	i;
		int	num = 0;
		// A facility counts once if its level is above 0, its data is complete, or its making flag
		// is 1. Then every storage entry of the type adds its GetNum.
		for(i = 0 ; i < m_pFacilityClassList.Count ; i++) {
			if(m_pFacilityClassList[i].GetFacilityType() == eFacilityType) {
				if(m_pFacilityClassList[i].GetLevel() > 0) {	//以前配置したことがある
					num++;
				}
				else
				if(m_pFacilityClassList[i].IsCompleteData()) {	//以前配置したことがないが完成品がある
					num++;
				}
				else
				if(m_pFacilityClassList[i].GetMakingFlag() == 1) {	//以前配置したことがないが建設中
					num++;
				}
			}
		}

		for(i = 0 ; i < GlobalVariable.Instance.GetStorageItemNum() ; i++) {
			StorageSaveItem	pSave = GlobalVariable.Instance.GetStorageItem(i);
			if(pSave == null) {
				continue;
			}
			if(pSave.GetFacilityType() != eFacilityType) {
				continue;
			}
			num += pSave.GetNum();
		}

		return num;
	}

	/*
	================================================
	MoTo：施設データを返す
	引数：x				X座標
		  y				Y座標
		  bCheckSize	施設のサイズも考慮する
	戻値：施設データ
	================================================
	*/
	public FacilityBaseClass	GetFacilityData(int x, int y, bool bCheckSize=false) {
		for(int i = 0 ; i < m_pFacilityClassList.Count ; i++) {
			FacilityBlockPos	blockPos = m_pFacilityClassList[i].GetBlockPos();
			// With bCheckSize, any cell the facility covers on its row matches, so (11, y) finds a
			// two-cell facility starting at 10; otherwise only the exact start matches. The first
			// match in list order wins.
			if(bCheckSize) {
				int	size = m_pFacilityClassList[i].GetBlockSize();
				if(y == blockPos.y) {
					if(blockPos.x <= x && x < blockPos.x + size) {
						return m_pFacilityClassList[i];
					}
				}
			}
			if(blockPos.x == x && blockPos.y == y) {
				return m_pFacilityClassList[i];
			}
		}
		return null;
	}
	
	/*
	================================================
	MoTo：指定の施設を返す
	引数：eFacilityType	施設タイプ
	戻値：施設データ
	================================================
	*/
	public FacilityBaseClass	GetFacilityData(FacilityType eFacilityType) {
		// Returns the first facility of that type in list order.
		for(int i = 0 ; i < m_pFacilityClassList.Count ; i++) {
			if(m_pFacilityClassList[i].GetFacilityType() == eFacilityType) {
				return m_pFacilityClassList[i];
			}
		}
		return null;
	}

	/*
	================================================
	MoTo：指定の施設のレベルの最大値を返す
	引数：eFacilityType	施設タイプ
		  iMinLevel		最低値
	戻値：最大レベル
	================================================
	*/
	public int	GetFacilityMaxLevel(FacilityType eFacilityType, int iMinLevel=0) {
		int	i;
		// Starts from iMinLevel, so the result is never below it and equals it when no facility of
		// the type exists.
		int	lvMax = iMinLevel;
		for(i = 0 ; i < m_pFacilityClassList.Count ; i++) {
			if(m_pFacilityClassList[i].GetFacilityType() == eFacilityType) {
				lvMax = Mathf.Max(m_pFacilityClassList[i].GetLevel(), lvMax);
			}
		}
		return lvMax;
	}

	/*
	================================================
	MoTo：罠データ数を返す
	引数：なし
	戻値：罠データ数
	================================================
	*/
	public int	GetTrapDataCount() {
		if(m_pTrapClassList == null) {
			return 0;
		}
		return m_pTrapClassList.Count;
	}

	/*
	================================================
	MoTo：罠データ数を返す
	引数：eType	罠タイプ
	戻値：罠データ数
	================================================
	*/
	public int	GetTrapDataCount(FacilityType eType) {
		int	cnt = 0;
		FacilityBaseClass	bclass;
		for(int i = 0 ; i < GetTrapDataCount() ; i++) {
			bclass = m_pTrapClassList[i];
			if(eType == bclass.GetFacilityType()) {
				cnt++;
			}
		}
		return cnt;
	}

	/*
	================================================
	MoTo：罠データを返す
	引数：index	インデックス
	戻値：罠データ
	================================================
	*/
	public FacilityBaseClass	GetTrapData(int index) {
		return m_pTrapClassList[index];
	}

	/*
	================================================
	MoTo：罠データを返す
	引数：x	X座標
		  y	Y座標
	戻値：罠データ
	================================================
	*/
	public FacilityBaseClass	GetTrapData(int x, int y) {
		for(int i = 0 ; i < m_pTrapClassList.Count ; i++) {
			FacilityBlockPos	blockPos = m_pTrapClassList[i].GetBlockPos();
			if(blockPos.x == x && blockPos.y == y) {
				return m_pTrapClassList[i];
			}
		}
		return null;
	}

	/*
	================================================
	MoTo：施設データを返す
	引数：eType	施設タイプ
		  x		X座標
		  y		Y座標
	戻値：施設データ
	================================================
	*/
	public FacilityBaseClass	GetFacilityItem(FacilityType eType, int x, int y) {
		// Finds the facility of this type that starts exactly at (x, y), searching only its
		// category list. Types without a category, and calls made before CreateFaciiltyTable, give
		// null.
		if(eType == FacilityType.None) {
			return null;
		}
		FacilityTypeForCheck	eTypeForCheck = ChangeFacilityTypeTable(eType);
		if(eTypeForCheck == FacilityTypeForCheck.None) {
			return null;
		}
		if(m_pFacilityList == null) {
			return null;
		}
		
		int	cnt = m_pFacilityList[(int)eTypeForCheck].Count;
		for(int no = 0 ; no < cnt ; no++) {
			FacilityBlockPos	blockPos = m_pFacilityList[(int)eTypeForCheck][no].GetBlockPos();
			if(blockPos.x == x && blockPos.y == y) {
				return m_pFacilityList[(int)eTypeForCheck][no];
			}
		}
		return null;
	}
	
	/*
	================================================
	MoTo：施設データ数を返す
	引数：eType	施設タイプ
	戻値：施設データ数
	================================================
	*/
	public int	GetFacilityNum(FacilityType eType) {
		int	num = 0;
		// Unlike the FacilityTypeForCheck overloads, this one does not check m_pFacilityList for
		// null, so it needs CreateFaciiltyTable to have run whenever the type has a category.
		FacilityTypeForCheck	eTypeForCheck = ChangeFacilityTypeTable(eType);
		if(eTypeForCheck == FacilityTypeForCheck.None) {
			return 0;
		}
		if(eTypeForCheck != FacilityTypeForCheck.None) {
			num = m_pFacilityList[(int)eTypeForCheck].Count;
		}
		return num;
	}
	
	/*
	================================================
	MoTo：施設データ数を返す
	引数：eType	施設テーブル用施設タイプ
	戻値：施設データ数
	================================================
	*/
	public int	GetFacilityNum(FacilityTypeForCheck eType) {
		int	num = 0;
		if(m_pFacilityList == null) {
			return 0;
		}
		if(eType != FacilityTypeForCheck.None) {
			num = m_pFacilityList[(int)eType].Count;
		}
		return num;
	}


	/*
	================================================
	MoTo：施設データ数を返す
	引数：eType			施設テーブル用施設タイプ
		  bArraiveOnly	生きているもののみ
	戻値：施設データ数
	================================================
	*/
	public int	GetFacilityNum(FacilityTypeForCheck eType, bool bArraiveOnly) {
		int	num = 0;
		int	cnt = 0;
		if(m_pFacilityList == null) {
			return 0;
		}
		if(eType != FacilityTypeForCheck.None) {
			num = m_pFacilityList[(int)eType].Count;
			for(int cnt2 = 0 ; cnt2 < num ; cnt2++) {
				// Dead entries are skipped only when bArraiveOnly is set; otherwise the result
				// equals the list count.
				if(m_pFacilityList[(int)eType][cnt2].IsDead() && bArraiveOnly) {
					continue;
				}
				cnt++;
			}
		}
		return cnt;
	}

	/*
	================================================
	MoTo：施設データを返す
	引数：eType	施設タイプ
		  index	インデックス
	戻値：FacilityBaseClass	
	================================================
	*/
	public FacilityBaseClass	GetFacilityData(FacilityType eType, int index) {
		FacilityTypeForCheck	eTypeForCheck = ChangeFacilityTypeTable(eType);
		if(eTypeForCheck != FacilityTypeForCheck.None) {
			return GetFacilityItem(eTypeForCheck, index);
		}
		return null;
	}
	
	/// <summary>
	/// Index-based access into a category list; it needs CreateFaciiltyTable to have run.
	/// </summary>
	public FacilityBaseClass	GetFacilityItem(FacilityTypeForCheck eType, int index) {
		if(eType == FacilityTypeForCheck.None) {
			return null;
		}
		// An index past the end gives null rather than throwing.
		if(m_pFacilityList[(int)eType].Count <= index) {
			return null;
		}
		return m_pFacilityList[(int)eType][index];
	}
	
	/*
	================================================
	MoTo：ブロックタイプかどうか
	================================================
	*/
	// ブロックタイプだったらtrue
	public bool IsBlockType(FacilityType eType) {
		// These four types are the ones written to the block table and parented under
		// GroundObject.
		if(eType == FacilityType.Block ||
			eType == FacilityType.RainbowBridgeBlock ||
			eType == FacilityType.BlockStaircaseL ||
			eType == FacilityType.BlockStaircaseR)
		{
			return true;
		}
		return false;
	}
	// ブロックタイプだったらtrue
	public bool IsBlockTypeBlockOnly(FacilityType eType) {
		if(eType == FacilityType.Block ||
			eType == FacilityType.RainbowBridgeBlock)
		{
			return true;
		}
		return false;
	}
	// 階段ブロックだったらtrue
	public bool IsBlockStaircaseType(FacilityType eType) {
		if(eType == FacilityType.BlockStaircaseL ||
			eType == FacilityType.BlockStaircaseR)
		{
			return true;
		}
		return false;
	}
	// 虹の橋以外のブロックタイプだったらtrue
	public bool IsBlockTypeBlockNoBridge(FacilityType eType) {
		// Ground that can carry things. Bridges are excluded here, because the placement and
		// stand-piece checks require real ground.
		if(eType == FacilityType.Block ||
			eType == FacilityType.BlockStaircaseL ||
			eType == FacilityType.BlockStaircaseR)
		{
			return true;
		}
		return false;
	}

	public bool IsBlockOnRemovalObstacle(FacilityBaseClass pBase) {
		if(pBase == null) {
			return false;
		}

		// True when any cell the block covers has an obstacle-type facility on the same row.
		if(IsBlockType(pBase.GetFacilityType())) {
			for(int no = 0 ; no < pBase.GetBlockSize() ; no++) {
				FacilityType	eType = GetBlockPosToFacilityType(pBase.GetBlockPos().x + no, pBase.GetBlockPos().y);
				if(IsFacilityObstacleType(eType)) {
					return true;
				}
			}
		}
		return false;
	}

	/*
	================================================
	MoTo：罠タイプかどうか
	================================================
	*/
	// 罠タイプだったらtrue
	public bool IsFacilityTrapType(FacilityType eType) {
		// The four trap types. None of them maps to a category, and creation keeps them out of the
		// tables.
		if(eType == FacilityType.TrapTrabasami ||
			eType == FacilityType.TrapBom ||
			eType == FacilityType.TrapFlyingBlock ||
			eType == FacilityType.TrapMetalCage)
		{
			return true;
		}
		return false;
	}
	
	/*
	================================================
	MoTo：Decoタイプかどうか
	================================================
	*/
	// デコだったらtrue
	public bool IsFacilityDecoType(FacilityType eType) {
		// Includes the two special decorations through IsSpDeco.
		if(eType == FacilityType.DecoBonfire ||
			eType == FacilityType.DecoCactus ||
			eType == FacilityType.DecoFlowerbed ||
			eType == FacilityType.DecoFountain ||
			eType == FacilityType.DecoPlanting ||
			eType == FacilityType.DecoWindmill ||
			IsSpDeco(eType))
		{
			return true;
		}
		return false;
	}
	
	/*
	================================================
	MoTo：座標からブロックのモデルオブジェクトを返す
	引数：blockPos	ブロック座標
	戻値：モデルオブジェクト
	================================================
	*/
	public GameObject	GetBlockObject(FacilityBlockPos pos) {
		return GetBlockObject(pos.x, pos.y);
	}
	
	/*
	================================================
	MoTo：座標からブロックのモデルオブジェクトを返す
	引数：x	ブロックX座標
		  y	ブロックY座標
	戻値：モデルオブジェクト
	================================================
	*/
	public GameObject	GetBlockObject(int x, int y) {
		// Relies on the naming in CreateFacilityFromTablePos: blocks sit under
		// GroundObject/Space{row} and are named by two-digit column, so (7, 3) finds
		// GroundObject/Space3/07. Only a block's starting column has an object.
		string	path = "GroundObject/Space"+y+"/"+x.ToString("d2");
		GameObject	obj = GameObject.Find(path);
		return obj;
	}
	
	/*
	================================================
	MoTo：マウス座標からワールド座標を返す
	引数：mousePos
	戻値：ワールド座標
	================================================
	*/
	public Vector3	GetMousePosToWorldPos(Vector3 mousePos) {
		Vector3	vec = mousePos;
		// Uses the camera's distance to z 0 as the depth, so for a camera looking along +z the
		// result lies on the z = 0 plane the grid is laid out on.
		vec.z = -Camera.main.transform.position.z;
		return Camera.main.ScreenToWorldPoint(vec);
	}
	
	/*
	================================================
	MoTo：ブロック座標からワールド座標を返す
	引数：pos		ブロック座標
	戻値：ワールド座標
	================================================
	*/
	public Vector3	GetBlockPoint2WorldPos(FacilityBlockPos pos) {
		return GetBlockPoint2WorldPos(pos.x, pos.y);
	}
	
	/*
	================================================
	MoTo：ブロック座標からワールド座標を返す
	引数：iPosX	ブロックX座標
		  iPosY	ブロックY座標
	戻値：ワールド座標
	================================================
	*/
	public Vector3	GetBlockPoint2WorldPos(int iPosX, int iPosY) {
		// Returns the centre of column x on the top surface of row y. For (12, 2) that is x = 12 *
		// 5 + 2.5 - 100 = -37.5 and y = 23.2. Objects are placed at this height, and the falling
		// checks compare against it.
		float			w = (iPosX * m_fBlockWidth) + m_fBlockHalfWidth - m_fMapHalfWidth;
		float			h = (iPosY * m_fBlockHeight);

		Vector3	pos = new Vector3(w, h, 0.0f);
		return pos;
	}
	
	/*
	================================================
	MoTo：ブロック座標からワールド座標（ZOC)を返す
	引数：iPosX	ブロックX座標
		  iPosY	ブロックY座標
	戻値：ワールド座標
	================================================
	*/
	public Vector3	GetBlockPoint2WorldZocPos(int iPosX, int iPosY) {
		float			w = (iPosX * m_fBlockWidth) + m_fBlockHalfWidth - m_fMapHalfWidth;
		// Same x as GetBlockPoint2WorldPos, but rows are 11.5 apart and raised by 5.75, which is
		// 0.05 less than half a block row.
		float			h = (iPosY * m_fZocBlockHeight ) + (m_fBlockHalfHeight - 0.05f);

		Vector3	pos = new Vector3(w, h, 0.0f);
		return pos;
	}
	
	/*
	================================================
	MoTo：指定のキャラクター座標からキャラクターの次のブロック座標取得する
	引数：vCharaPos		キャラクター座標
		  blockPos		ブロック座標
		  bNoCheckZoc	ZOC確認しない
		  bFlyType		左右も探す
	戻値：bool			true : ブロックあり
						false: ブロックなし(見つからない)
	================================================
	*/
	public bool	GetCharacterFallPos(Vector3 vCharaPos, out FacilityBlockPos blockPos, bool bNoCheckZoc=true, bool bFlyType=false) {
		int posx;
		int posy;
		
		// lr turns the sideways search into +i then -i, so the nearest columns on both sides are
		// tried before farther ones.
		int[] lr = new int[2]{
			1, -1
		};

		Vector3		vOffset = new Vector3(0.0f, 0.0f, 0.0f);
		// Finds the first support beneath a world position. From the character's row, the loop
		// steps down one row at a time and returns the first row with a block or stand cell in
		// that column.
		if(GetWorldPos2BlockPoint(vCharaPos, false, vOffset, out posx, out posy)) {
		
			// もしMap外だったら一番下から探査
			if(m_iMapBlockHeightNum <= posy) {
				// Above the top row, the column is first searched from row 9 downward for any
				// non-zero block cell.
				for(int y = m_iMapBlockHeightNum - 1  ; 0 <= y  ; y--) {
					if(m_iBlockTable[y, posx] != 0) {
						blockPos = new FacilityBlockPos(posx, y);
						return true;
					}
				}
			}
			
			do {
				posy--;
				if(posy < 0) {
					break;
				}
				// Only the first row checked can end the search on ZOC, and only when bNoCheckZoc
				// starts false, because it is set true at the end of every pass. When it does, the
				// search ends with no result.
				if(m_iZocOutTable[posy, posx] == 1 && bNoCheckZoc == false) {
					break;
				}
				if(GetBlockPosToBlockType(posx, posy) != FacilityType.None) {
					blockPos = new FacilityBlockPos(posx, posy);
					return true;
				}
				if(IsBlockPosToStandBlock(posx, posy)) {
					blockPos = new FacilityBlockPos(posx, posy);
					return true;
				}

				// Flying types also take the nearest occupied cell anywhere on the same row,
				// trying the right side first at each distance.
				if(bFlyType) {
					for(int i = 1 ; i < m_iMapBlockWidthNum ; i++) {
						for(int j = 0 ; j < 2 ; j++) {
							int		setNo = i * lr[j];
							if(GetBlockPosToBlockType(posx+setNo, posy) != FacilityType.None) {
								blockPos = new FacilityBlockPos(posx+setNo, posy);
								return true;
							}
						}
					}
				}
				
				bNoCheckZoc = true;
			}while(0 <= posy);
		}
		// No support, or a position outside the grid, gives (0xFFFF, 0xFFFF) and false.
		blockPos = new FacilityBlockPos(0xFFFF, 0xFFFF);
		return false;
	}

	/*
	================================================
	MoTo：キャラクターが落ちているかどうか判定
	引数：vCharaPos		キャラクター座標
		  blockPos		ブロック座標
	戻値：bool			true : キャラクターが落ちている状態
	================================================
	*/
	public bool IsCharacterFalling(Vector3 vCharaPos, FacilityBlockPos blockPos) {
		// 次の判定のブロック座標からワールド座標取得
		Vector3	vPos;
		// Falling means being above the block's top surface. At row 2 that surface is at y 23.2,
		// so a character at 23.2 or lower counts as landed.
		vPos = GetBlockPoint2WorldPos(blockPos.x, blockPos.y);

		// キャラクリと判定位置のブロックの上の面で比較して落ちているかどうかを判定
		if(vCharaPos.y <= vPos.y) {
			return false;
		}
		return true;

	}
	
	/*
	================================================
	MoTo：地上にいるかどうか判定
	引数：vPos			座標
		  blockPos		ブロック座標
	戻値：bool			true : 落ちている
	================================================
	*/
	public bool IsFalling(Vector3 vPos, FacilityBlockPos blockPos) {
		// Outside the grid always counts as falling. Inside, the position counts as standing only
		// on an occupied block cell when it is at or below that cell's top surface.
		if((blockPos.x <= -1) || (m_iMapBlockWidthNum <= blockPos.x)) {
			return true;
		}
		if((blockPos.y <= -1) || (m_iMapBlockHeightNum <= blockPos.y)) {
			return true;
		}
		
		// 次の判定のブロック座標からワールド座標取得
		if(m_iBlockTable[blockPos.y, blockPos.x] != 0) {
			Vector3	worldPos;
			worldPos = GetBlockPoint2WorldPos(blockPos.x, blockPos.y);

			if(vPos.y <= worldPos.y) {
				return false;
			}
		}
		return true;
	}
	
	/*
	================================================
	MoTo：罠の処理
	引数：blockPos			ブロック座標
		  charaBaseClass	キャラクター
	戻値：なし
	================================================
	*/
	public void FacilityTrapStartRequest(FacilityBlockPos blockPos, CharaBaseClass charaBaseClass) {
		// Starts at most one idle trap: the first in list order whose start cell equals blockPos.
		// Traps already processing are passed over.
		for(int i = 0 ; i < m_pTrapClassList.Count ; i++) {
			FacilityBaseClass	trapBaseClass = m_pTrapClassList[i];
			if(trapBaseClass.IsProcessing()) {
				continue;
			}
			FacilityBlockPos	trapBlockPos = trapBaseClass.GetBlockPos();
			if(trapBlockPos.y != blockPos.y) {
				continue;
			}
			if(trapBlockPos.x != blockPos.x) {
				continue;
			}
			trapBaseClass.StartProc(charaBaseClass);
			break;
		}
	}
	
	/*
	================================================
	MoTo：キャラクターが思考する座標に達したかどうかを判定する
	引数：vCharaPos		キャラクター座標
		  vCharaNormal	キャラクターの進行方向
		  inCharaBlockPos	キャラクターが移動前のブロック座標
	戻値：要更新			true : 更新
							false : 更新しない
		  out blockPos	ブロック座標
	================================================
	*/
	public bool	IsCharacterThinkingPos(Vector3 vCharaPos, Vector3 vCharaNormal, FacilityBlockPos inCharaBlockPos, bool bForce, out FacilityBlockPos blockPos) {
		int					posx, posy;
		Vector3				vPos = new Vector3(0, 0, 0);
		Vector3				offset = new Vector3(0, 0, 0);
		bool				bHit = false;

		// ブロック座標取得
		if(GetWorldPos2BlockPoint(vCharaPos, false, offset, out posx, out posy)) {
			// posy -= 1 turns the character's row into the row of the cell it stands on. Unless
			// forced, nothing happens while that cell is unchanged.
			posy -= 1;
			// まだブロック座標が変わってない場合頭の位置をチェックしない
			if((inCharaBlockPos.x == posx) && (inCharaBlockPos.y == posy) && (bForce == false)) {
				blockPos = inCharaBlockPos;
				return false;
			}
			// ブロック座標からワールド座標取得
			vPos = GetBlockPoint2WorldPos(posx, posy);
			// X座標だけ見て、進行方向が前なら、ブロックの中心位置を超えているかどうか
			float	vCharaPosX = Mathf.Round(vCharaPos.x);
			float	vCharaPosY = Mathf.Round(vPos.x);
			if(vCharaNormal.x > 0) {
				if(vCharaPosX >= vCharaPosY) {
					bHit = true;
				}
			}
			else {
				if(vCharaPosX <= vCharaPosY) {
					bHit = true;
				}
			}
			if(bHit == true) {
				blockPos = new FacilityBlockPos(posx, posy);
				return true;
			}
		}
		blockPos = inCharaBlockPos;
		return false;
	}

	/*
	================================================
	MoTo：指定のブロック座標の片方だけが階段かどうかを判定
	引数：blockPos		ブロック座標
	戻値：uStairsTypceBit	階段の種類でANDで指定したbitがオンになる
						bOn					オンだったらtrue
		  int       inStairType 2進数で指定 StairsType.LeftUp, StairsType.LeftDown
	================================================
	*/
	public bool	IsStartStaircase(FacilityBlockPos blockPos, StairsType eLastType, out ulong uStairsTypeBit) {
		int					nowx, nowy;
		int					posx, posy;
		FacilityType		eStairType;
		StairsType			eType  = StairsType.None;
		StairsType			eType2 = StairsType.None;
		bool				bOn;
		ulong				nReturn = 0;
		
		nowx = blockPos.x;
		nowy = blockPos.y;
		
		// Despite its name, posy holds a neighbouring column here. The first pass looks at row
		// nowy + 1: the current and right columns both BlockStaircaseL give StairsType value 1,
		// and the current and left columns both BlockStaircaseR give 2. eLastType can skip either
		// test.
		for(int no = 0 ; no < 2 ; no++) {
			if(no == 0) {
				eStairType = FacilityType.BlockStaircaseL;
				posx = nowx;
				posy = nowx + 1;
			}
			else {
				eStairType = FacilityType.BlockStaircaseR;
				posx = nowx;
				posy = nowx - 1;
			}
			// もしスタートから階段の場合は直にいるのだでてっぺんに立ってる場合があるので
			if((no == 0) && (eLastType == StairsType.RightDown)) {
				continue;
			}
			// もしスタートから階段の場合は直にいるのだでてっぺんに立ってる場合があるので
			if((no == 1) && (eLastType == StairsType.LeftDown)) {
				continue;
			}
			// ブロックデータからオブジェクト取得
			if(posx < 0) posx = 0;
			if(posx >= m_iMapBlockWidthNum) posx = m_iMapBlockWidthNum - 1;
			// A neighbour column off the grid ends the whole pass, so the second test is not tried
			// once the first breaks.
			if(posy < 0) {
				break;
			}
			if(posy >= m_iMapBlockWidthNum) {
				break;
			}
			if(GetBlockPosToBlockType(posx, nowy+1) == eStairType &&
				GetBlockPosToBlockType(posy, nowy+1) == eStairType) {
				eType = (StairsType)(1 + no);
				break;
			}
		}
		// The second pass runs only when nowy - 1 is a valid row, and it tests row nowy. The
		// current and right columns both BlockStaircaseR give value 4, and the current and left
		// columns both BlockStaircaseL give 3.
		posy = nowy - 1;
		
		if(0 <= posy) {
			for(int no = 0 ; no < 2 ; no++) {
				if(no == 0) {
					eStairType = FacilityType.BlockStaircaseR;
					posx = nowx;
					posy = nowx + 1;
				}
				else {
					eStairType = FacilityType.BlockStaircaseL;
					posx = nowx;
					posy = nowx - 1;
				}
				
				// もしスタートから階段の場合は直にいるのだでてっぺんに立ってる場合があるので
				if((no == 0) && (eLastType == StairsType.RightUp)) {
					continue;
				}
				// もしスタートから階段の場合は直にいるのだでてっぺんに立ってる場合があるので
				if((no == 1) && (eLastType == StairsType.LeftUp)) {
					continue;
				}
				// ブロックデータからオブジェクト取得
				if(posy < 0) {
					break;
				}
				if(posy >= m_iMapBlockWidthNum) {
					break;
				}
				if(GetBlockPosToBlockType(posx, nowy) == eStairType &&
					GetBlockPosToBlockType(posy, nowy) == eStairType) {
					eType2 = (StairsType)(4 - no);
					break;
				}
			}
		}
		// Each found type sets bit 1 << value in the mask, so values 1 and 3 together give 2 | 8 =
		// 10. The method returns true when at least one type was found.
		bOn = false;
		if(eType != StairsType.None && eType2 != StairsType.None) {
			nReturn |= (ulong)(1 << (int)eType);
			nReturn |= (ulong)(1 << (int)eType2);
			bOn = true;
		}else
		if(eType != StairsType.None) {
			nReturn |= (ulong)(1 << (int)eType);
			bOn = true;
		}else
		if(eType2 != StairsType.None) {
			nReturn |= (ulong)(1 << (int)eType2);
			bOn = true;
		}
		uStairsTypeBit = nReturn;

		return bOn;
	}

	/*
	================================================
	MoTo：指定のブロック座標の片方だけが階段かどうかを判定
	引数：blockPos		ブロック座標
	戻値：bool			true : 指定座標に階段がない
	================================================
	*/
	public bool	IsEndStaircase(FacilityBlockPos blockPos, Vector3 vCharaNormal) {
		int					posx;
		int					posy = blockPos.y;
		StairsType			eCharaDirection = StairsType.LeftUp;

		// A downward normal checks the character's own cell; any other normal checks the next cell
		// in its horizontal direction, clamped to the grid. True means the checked cell on row y
		// holds neither FacilityStart nor StaircaseR.
		if(vCharaNormal.y < 0.0f) {
			eCharaDirection = StairsType.LeftDown;
		}

		if(eCharaDirection == StairsType.LeftUp) {
			if(vCharaNormal.x > 0) {
				posx = blockPos.x + 1;
			}
			else {
				posx = blockPos.x - 1;
			}
			// ブロックデータからオブジェクト取得
			if(posx < 0) posx = 0;
			if(posx >= m_iMapBlockWidthNum) posx = m_iMapBlockWidthNum - 1;
			if(m_iFacilityTable[posy, posx] != (int)FacilityType.FacilityStart &&
				m_iFacilityTable[posy, posx] != (int)FacilityType.StaircaseR) {
				return true;
			}
		}
		else {
			posx = blockPos.x;
			posy = blockPos.y;
			// ブロックデータからオブジェクト取得
			if(m_iFacilityTable[posy, posx] != (int)FacilityType.FacilityStart &&
				m_iFacilityTable[posy, posx] != (int)FacilityType.StaircaseR) {
				return true;
			}
		}
		return false;
	}

	/*
	================================================
	MoTo：ひっくり返る座標かどうかを判定する
	引数：vCharaPos		キャラクター座標
		  vCharaNormal	キャラクターの進行方向
	戻値：要更新			true : 更新
							false : 更新しない
	================================================
	*/
	public bool	IsCharacterTurnOverPos(Vector3 vCharaPos, Vector3 vCharaNormal) {
		int					posx, posy;
		Vector3				vPos = new Vector3(0, 0, 0);
		Vector3				offset = new Vector3(0, 0, 0);
		
		// ブロック座標取得
		if(GetWorldPos2BlockPoint(vCharaPos, false, offset, out posx, out posy)) {
			// ブロック座標からワールド座標取得
			if(vCharaNormal.x > 0) {
				// Walks along the cells under the character (row posy - 1) until the first empty
				// cell or the edge, then uses the centre of the last cell walked over as the
				// turning point. With support in columns 10 to 13, a walk moving right from 11
				// stops at 14 and returns true once the character's x passes column 13's centre,
				// -32.5.
				do {
					posx += 1;
					if(posx >= m_iMapBlockWidthNum) {
						break;
					}
				}while(GetBlockPosToBlockType(posx, posy-1) != FacilityType.None);
				vPos = GetBlockPoint2WorldPos(posx-1, posy);
				if(vCharaPos.x > vPos.x) {
					return true;
				}
			}
			else {
				do {
					posx -= 1;
					if(posx < 0) {
						break;
					}
				}while(GetBlockPosToBlockType(posx, posy-1) != FacilityType.None);
				vPos = GetBlockPoint2WorldPos(posx+1, posy);
				if(vCharaPos.x < vPos.x) {
					return true;
				}
			}
		}
		return false;
	}

	/*
	================================================
	MoTo：置ける施設ブロックかどうかを判定する
	引数：GrameObject
	戻値：bool			true : 置ける施設
	================================================
	*/
	public bool	IsSelectOkFacilityBlock(GameObject selectObj) {
		int	cnt;
		int posx;
		int posy;
		FacilityType	eType;
		FacilityBlockPos	blockPos;
		// Only block types are tested; any other object with a FacilityBaseClass is accepted.
		FacilityBaseClass	pClass = selectObj.GetComponent<FacilityBaseClass>();
		
		if(pClass == null) {
			return false;
		}

		eType = pClass.GetFacilityType();
		blockPos = pClass.GetBlockPos();

		// 下にブロックまたはステアが置けない
		if(IsBlockType(eType)) {
			// Each of the six cells from column x - 2 to x + 3 on row y + 1 that holds ground
			// needs another ground cell on row y within two columns of it, other than cells x and
			// x + 1. At the farthest right position, that cell counts only when row y + 1 also has
			// ground one column right of the checked cell. One ground cell without such a
			// neighbour rejects the selection.
			for(int check = 0 ; check < 6 ; check++) {
				int	checkX = blockPos.x - 2 + check;
				int	checkY = blockPos.y + 1;
				bool	bHit = false;
				if(checkX < 0) continue;
				if(checkX >= m_iMapBlockWidthNum) continue;
				if(checkY >= m_iMapBlockHeightNum) continue;
				if(IsBlockTypeBlockNoBridge((FacilityType)m_iBlockTable[checkY, checkX]) == false) {
					continue;
				}
				for(cnt = 0 ; cnt < 5 ; cnt++) {
					posx = checkX - 2 + cnt;
					posy = blockPos.y;
					if(posx < 0) continue;
					if(posx >= m_iMapBlockWidthNum) continue;
					if(posy >= m_iMapBlockHeightNum) continue;
					if(IsBlockTypeBlockNoBridge((FacilityType)m_iBlockTable[posy, posx]) == true) {
						if(blockPos.x <= posx && posx <= blockPos.x + 1 && blockPos.y == posy) {
							continue;
						}
						if(cnt == 4 && IsBlockTypeBlockNoBridge((FacilityType)m_iBlockTable[posy + 1, checkX + 1]) == false) {
							continue;
						}
						bHit = true;
						break;
					}
				}
				if(bHit == false) {
					return false;
				}
			}
			
			// Both cells x and x + 1 must then be inside the grid, off row 0, free of facilities
			// other than staircases, and free of traps.
			int	size = 2;
			for(cnt = 0 ; cnt < size ; cnt++) {
				posx = Mathf.Min(blockPos.x, blockPos.x + 1) + cnt;
				posy = blockPos.y;
				
				if(posx < 0) {
					return false;
				}
				if(posx >= m_iMapBlockWidthNum) {
					return false;
				}
				if(posy == 0) {
					return false;
				}
				if(GetBlockPosToFacilityType(posx, posy) != FacilityType.None
					&& !IsStaircaseFacility(GetBlockPosToFacilityType(posx, posy))) {
					return false;
				}
				if(GetTrapData(posx, posy) != null) {
					return false;
				}
			}
			return true;
		}
		return true;
	}

	/*
	================================================
	MoTo：ワールド座標からブロック座標(FacilityBlockPos)を返す
		　(取得できない場合65535が代入される)
	引数：vPos			ワールド座標
		  displayPos	true ディスプレイプレス座標 false 座標
		  vOffset		オフセット座標
		  outBlockPos	ブロック座標
	戻値：bool			true 取得できた false できなかった
	================================================
	*/
	public bool	GetWorldPos2BlockPoint(Vector3 vPos, bool displayPos, Vector3 vOffset, out FacilityBlockPos outBlockPos) {
		// Wraps the int overload; on failure both fields are 0xFFFF instead of 0.
		int posx, posy;
		if(GetWorldPos2BlockPoint(vPos, displayPos, vOffset, out posx, out posy)) {
			outBlockPos = new FacilityBlockPos(posx, posy);
			return true;
		}
		outBlockPos = new FacilityBlockPos(0xFFFF, 0xFFFF);
		return false;
	}

	/*
	================================================
	MoTo：ワールド座標からブロック座標(int)を返す
	引数：vPos			ワールド座標
		  displayPos	true ディスプレイプレス座標 false 座標
		  vOffset		オフセット座標
		  outBlockPointX	ブロックX座標
		  outBlockPointY	ブロックY座標
	戻値：bool			true 取得できた false できていない
	================================================
	*/
	public bool	GetWorldPos2BlockPoint(Vector3 vPos, bool displayPos, Vector3 vOffset, out int outBlockPointX, out int outBlockPointY) {
		int						cnt;
		int						x = 0, y = 0;
		float					offsetx = 0, offsety = 0,offsetw = 0, offseth = 0;
		Vector3					pos;
		
		if(displayPos) {
			Vector3	vec = vPos;
			vec.z = -Camera.main.transform.position.z;
			pos = Camera.main.ScreenToWorldPoint(vec);
		}
		else {
			pos = vPos;
		}
		
		x = 0xFFFF;
		y = 0xFFFF;
		
		// Any height above 104.4, row 9's top surface, maps to row 10, one past the grid, which
		// GetCharacterFallPos treats as above the map.
		if(m_fBlockHeight * (m_iMapBlockHeightNum - 1) < pos.y) {
			y = m_iMapBlockHeightNum;
		}
		else {
			// Row r covers heights above (r - 1) * 11.6 up to and including r * 11.6, shifted by
			// vOffset.y. So 20 maps to row 2, and a point exactly on row 2's top surface, 23.2,
			// also maps to row 2. Heights at or below -11.6 match no row.
			for(cnt = 0 ; cnt  < m_iMapBlockHeightNum ; cnt++) {
				int posY = 9 - cnt;
				offseth = (posY * m_fBlockHeight) + vOffset.y;
				offsety = offseth - m_fBlockHeight;
				if((offseth >= pos.y) && (offsety < pos.y)) {
					y = 9 - cnt;
					break;
				}
			}
		}
		if(y != 0xFFFF) {
			int		start = 0;
			// Points at or right of vOffset.x start the column search at 20, skipping the left
			// half. Column c covers [c * 5 - 100, c * 5 - 95) shifted by vOffset.x, so x 0 maps to
			// column 20 and -0.1 to column 19.
			offsetw = m_fBlockHalfWidth + vOffset.x;
			if(offsetw - m_fBlockHalfWidth <= pos.x) {
				start = 20;
			}
			
			for(cnt = start ; cnt  < m_iMapBlockWidthNum ; cnt++) {
				offsetx = (cnt * m_fBlockWidth) + m_fBlockHalfWidth - m_fMapHalfWidth + vOffset.x;
				if((offsetx - m_fBlockHalfWidth <= pos.x) && (offsetx + m_fBlockHalfWidth > pos.x)) {
					x = cnt;
					break;
				}
			}
		}
		
		// Both a row and a column must be found, and the row can be 10 when the point is above the
		// grid. On failure the outputs are 0 and 0, which is a valid cell, so callers must check
		// the return value.
		if(x != 0xFFFF && y != 0xFFFF) {
			outBlockPointX = x;
			outBlockPointY = y;
			return true;
		}
		outBlockPointX = 0;
		outBlockPointY = 0;
		return false;
	}

	/*
	================================================
	MoTo：マウス座標から施設を設置できるブロック座標を返す
	引数：mousePos		マウス座標
		  blockNum		横に何ブロック使用するか
		  bCheckFacility	施設を考慮する
		  out vecPos	座標格納用
		  out retFacilityBlockPos	施設ブロックXY格納用
	戻値：bool			true 置ける false 置けない
	================================================
	*/
	public bool	GetBuildingBlockPosFromMousePos(Vector3 mousePos, int blockNum, bool bCheckFacility, bool bFreeMode, out Vector3 retVec, out FacilityBlockPos retFacilityBlockPos) {
		Vector3 vecWorldPos = GetMousePosToWorldPos(mousePos);
		return GetBuildingBlockPos2(vecWorldPos, blockNum, bCheckFacility, bFreeMode, out retVec, out retFacilityBlockPos);
	}

	/*
	================================================
	MoTo：座標から施設を設置できるマップ座標を返す
	引数：mousePos		マウス座標
		  blockNum		横に何ブロック使用するか
		  out vecPos	座標格納用
		  out retFacilityBlockPos	施設ブロックXY格納用
	戻値：bool			true 置ける false 置けない
	================================================
	*/
	public bool	GetBuildingMapPosFromMousePos(FacilityType eType, Vector3 mousePos, int blockNum, bool bFreeMode, out Vector3 retVec, out FacilityBlockPos retFacilityBlockPos) {
		// Same screen-to-world conversion as GetMousePosToWorldPos.
		Vector3	vec = mousePos;
		vec.z = -Camera.main.transform.position.z;
		Vector3 vecWorldPos = Camera.main.ScreenToWorldPoint(vec);
		return GetBuildingMapPos(eType, vecWorldPos, blockNum, bFreeMode, out retVec, out retFacilityBlockPos);
	}

	/*
	================================================
	MoTo：座標からブロックを設置できるブロック座標を返す
	引数：vPos			ワールド座標 (the block's leftmost cell)
		  blockNum		横に何ブロック使用するか
		  bCheckFacility	施設を考慮する (a stair block needs the cells below it free)
		  bFreeMode		only the map bounds are checked
		  out retVec	the block's position, as CreateFacilityFromTablePos places it
		  out retFacilityBlockPos	施設ブロックXY格納用 (set even when the block cannot be placed)
	戻値：bool			true 置ける false 置けない
	================================================
	*/
	public bool	GetBuildingBlockPos2(Vector3 vPos, int blockNum, bool bCheckFacility, bool bFreeMode, out Vector3 retVec, out FacilityBlockPos retFacilityBlockPos) {
		int	x, y;
		retVec = vPos;
		if(GetWorldPos2BlockPoint(vPos, false, Vector3.zero, out retFacilityBlockPos) == false) {
			return false;
		}
		x = retFacilityBlockPos.x;
		y = retFacilityBlockPos.y;
		// retVec is the centre of the span. For x 10 and two cells it is (21 * 2.5) + 2.5 - 100 =
		// -45, halfway between the centres of columns 10 and 11, at height y * 11.6.
		retVec = new Vector3(((x + x + blockNum - 1) * 0.5f * m_fBlockWidth) + m_fBlockHalfWidth - m_fMapHalfWidth, y * m_fBlockHeight, 0.0f);
		// Row 0 is the ground; the row above the stage is outside it.
		if(y == 0 || m_iMapBlockHeightNum <= y || m_iMapBlockWidthNum < x + blockNum) {
			return false;
		}
		if(bFreeMode) {
			return true;
		}
		for(int cnt = 0 ; cnt < blockNum ; cnt++) {
			int	posx = x + cnt;
			// Bridges are rebuilt around a new block, so their cells count as free.
			FacilityType	eType = GetBlockPosToBlockType(posx, y);
			if(eType != FacilityType.None && eType != FacilityType.RainbowBridgeBlock) {
				return false;
			}
			if(bCheckFacility && GetBlockPosToFacilityType(posx, y - 1) != FacilityType.None) {
				return false;
			}
			// Each cell needs a ground block on the row below within two cells, counted as
			// IsSelectOkFacilityBlock counts it: the one two cells right only when this row's next
			// cell is ground too.
			bool	bHit = false;
			for(int check = -2 ; check <= 2 && bHit == false ; check++) {
				if(IsBlockTypeBlockNoBridge(GetBlockPosToBlockType(posx + check, y - 1)) == false) {
					continue;
				}
				if(check == 2 && cnt == blockNum - 1 && IsBlockTypeBlockNoBridge(GetBlockPosToBlockType(posx + 1, y)) == false) {
					continue;
				}
				bHit = true;
			}
			if(bHit == false) {
				return false;
			}
		}
		return true;
	}

	/*
	================================================
	MoTo：座標から施設を設置できるマップ座標を返す
	引数：eType			FacilityType (a trap is checked against the traps)
		  vPos			ワールド座標 (the middle of the facility's base)
		  blockNum		横に何ブロック使用するか
		  bFreeMode		only the map bounds are checked
		  out retVec	the facility's position, as CreateFacilityFromTablePos places it
		  out retFacilityBlockPos	施設ブロックXY格納用 (set even when it cannot be placed)
	戻値：bool			true 置ける false 置けない
	================================================
	*/
	public bool	GetBuildingMapPos(FacilityType eType, Vector3 vPos, int blockNum, bool bFreeMode, out Vector3 retVec, out FacilityBlockPos retFacilityBlockPos) {
		int	x, y;
		retVec = vPos;
		// The leftmost cell lies (blockNum - 1) half cells left of the middle. The row is that of
		// the nearest block top: a base at y * 11.6 stands on row y.
		Vector3	vCheck = new Vector3(vPos.x - ((blockNum - 1) * m_fBlockHalfWidth), vPos.y + m_fBlockHalfHeight, vPos.z);
		if(GetWorldPos2BlockPoint(vCheck, false, Vector3.zero, out retFacilityBlockPos) == false) {
			return false;
		}
		x = retFacilityBlockPos.x;
		// The decrement changes the out value itself, so callers receive row y.
		y = --retFacilityBlockPos.y;
		// Example: vPos (-45, 23.2) with two cells gives vCheck (-47.5, 29.0), which lands in
		// column 10, row 3; the decrement makes it row 2, and retVec comes back as (-45, 23.2).
		retVec = new Vector3(((x + x + blockNum - 1) * 0.5f * m_fBlockWidth) + m_fBlockHalfWidth - m_fMapHalfWidth, y * m_fBlockHeight, 0.0f);
		if(y < 0 || m_iMapBlockHeightNum <= y || m_iMapBlockWidthNum < x + blockNum) {
			return false;
		}
		if(bFreeMode) {
			return true;
		}
		for(int cnt = 0 ; cnt < blockNum ; cnt++) {
			int	posx = x + cnt;
			// A facility stands on ground; bridges are rebuilt when blocks move.
			if(IsBlockTypeBlockNoBridge(GetBlockPosToBlockType(posx, y)) == false) {
				return false;
			}
			// Traps may share cells with facilities; they only exclude other traps.
			if(IsFacilityTrapType(eType)) {
				if(GetTrapData(posx, y) != null) {
					return false;
				}
			}
			else if(GetBlockPosToFacilityType(posx, y) != FacilityType.None) {
				return false;
			}
		}
		return true;
	}

	/*
	================================================
	MoTo：施設を生成する
	引数：x			X座標
		  y			Y座標
		  iLevel	建物のレベル
		  name		生成するオブジェクトの名称
		  eType		FacilityType
	戻値：生成したGameObject
	================================================
	*/
	public GameObject	_CreateFacility(float x, float y, FacilityType eType, int iLevel, string name, bool bVitaMonument=false) {
		GameObject	obj, model;
		string		path;
		path = "";
		FacilityDirection	eDirection = FacilityDirection.Both;

		FacilityItem	Item;
		// Builds a new active facility object. The template for this type and level comes from the
		// cache; if it is not there, it is loaded once from GetModelFileName's path, deactivated,
		// tagged with type and level and cached. The template is then cloned. Mirrored types get a
		// Left or Right direction, and every other type gets Both.
		int	splitLevel = 1;
		Item = FacilityItemManager.Instance.GetItem(eType);
		if(Item != null) {
			splitLevel = Item.GetSplitLevel();
		}

		FacilityBaseClass pClass;
		int level = iLevel / splitLevel + 1;
		// The cache key is the exact level, not the model number, so levels that share a model are
		// cached separately.
		model = GetCacheFacility(eType, iLevel);
		if(model == null) {
			path = GetModelFileName(eType, iLevel);
			model = Instantiate(GlobalVariable.ResourceLoad(path)) as GameObject;
			model.SetActive(false);

			pClass = model.GetComponent<FacilityBaseClass>();
			pClass.SetFacilityType(eType);
			pClass.SetLevel(iLevel);
			AddCacheFacility(pClass);
		}

		// The clone is activated and renamed, while the cached template stays inactive.
		obj = Instantiate(model)as GameObject;
		obj.SetActive(true);
		obj.name = name;

		switch(eType) {
			case FacilityType.FacilityStart:
			case FacilityType.StaircaseR:
				eDirection = FacilityDirection.Left;
				if(eType == FacilityType.StaircaseR) {
					eDirection = FacilityDirection.Right;
				}
				break;
			case FacilityType.Wall_L:
			case FacilityType.Wall_R:
				eDirection = FacilityDirection.Left;
				if(eType == FacilityType.Wall_R) {
					eDirection = FacilityDirection.Right;
				}
				break;
			case FacilityType.RemovalObstacle_L:
			case FacilityType.RemovalObstacle_R:
				eDirection = FacilityDirection.Left;
				if(eType == FacilityType.RemovalObstacle_R) {
					eDirection = FacilityDirection.Right;
				}
				break;
		}

		FacilityBaseClass	bClass = obj.GetComponent<FacilityBaseClass>();
		// Setup order: Initialize with type and level, then the default shader, position and
		// direction. Block types also record their block type, which keeps staircase variants.
		bClass.Initialize(eType, iLevel);
		bClass.SetDefaultShader();
		bClass.SetPosition(new Vector3(x, y, 0));
		bClass.SetDirection(eDirection);
		if(IsBlockType(eType)) {
			bClass.SetBlockType(eType);
		}
		
		return obj;
	}

	/*
	================================================
	MoTo：施設のモデルのファイルパスを返す
	引数：eFacilityType	施設タイプ
		  iLevel		レベル
	戻値：ファイルパス
	================================================
	*/
	public string	GetModelFileName(FacilityType eFacilityType, int iLevel) {
		string	path;

		int	splitLevel = 1;
		FacilityItem	Item;
		Item = FacilityItemManager.Instance.GetItem(eFacilityType);
		if(Item != null) {
			splitLevel = Item.GetSplitLevel();
		}
		// Most models change every splitLevel levels: with splitLevel 3, level 7 gives 7 / 3 + 1 =
		// 3 and a _03 suffix. A type without an item uses splitLevel 1.
		int level = iLevel / splitLevel + 1;

		switch(eFacilityType) {
			case FacilityType.Block:
			case FacilityType.BlockStaircaseL:
			case FacilityType.BlockStaircaseR:
				path = "Prefab/block/ground"+(level).ToString("d2")+"_01";
				break;
			
			case FacilityType.RainbowBridgeBlock:
				{
					// Bridges use fixed bands instead: levels up to 2 give 01, 3 to 5 give 02, 6
					// and 7 give 03, and 8 to 10 give 04. Above 10 the split-level number is kept.
					if(iLevel <= 2) {
						level = 1;
					}else
					if(iLevel <= 5) {
						level = 2;
					}else
					if(iLevel <= 7) {
						level = 3;
					}
					else if(iLevel <= 10) {
						level = 4;
					}

					path = "Prefab/block/bridge_"+(level).ToString("d2")+"_01";
				}
				break;
			case FacilityType.Fortress:
				path = "Prefab/facilities/bdg_MainBase_"+(level).ToString("d2");
				break;
			case FacilityType.GoldPomp:
				path = "Prefab/facilities/bdg_GoldPit_"+(level).ToString("d2");
				break;
			case FacilityType.GoldTank:
				path = "Prefab/facilities/bdg_GoldKeeper_"+(level).ToString("d2");
				break;
			case FacilityType.Training:
				path = "Prefab/facilities/bdg_TrainingCenter_"+(level).ToString("d2");
				break;
			case FacilityType.MagicLabo:
				path = "Prefab/facilities/bdg_MagicLabo_"+(level).ToString("d2");
				break;
			case FacilityType.Inn:
				path = "Prefab/facilities/bdg_HeroBar_"+(level).ToString("d2");
				break;
			case FacilityType.GuardCamp:
				path = "Prefab/facilities/bdg_BoueiCamp_"+(level).ToString("d2");
				break;
			case FacilityType.ManaPomp:
				path = "Prefab/facilities/bdg_ManaPomp_"+(level).ToString("d2");
				break;
			case FacilityType.ManaTank:
				path = "Prefab/facilities/bdg_ManaTank_"+(level).ToString("d2");
				break;

			case FacilityType.FacilityStart:
			case FacilityType.StaircaseR:
				{
					// Staircase models use bands too: up to 3 gives 01, 4 to 6 gives 04, 7 and 8
					// give 07, and 9 up to the row count of 10 gives 09. Above that the
					// split-level number stays.
					if(iLevel <= 3) {
						level = 1;
					}
					else if(iLevel <= 6) {
						level = 4;
					}
					else if(iLevel <= 8) {
						level = 7;
					}
					else if(iLevel <= m_iMapBlockHeightNum) {
						level = 9;
					}

					path = "Prefab/facilities/bdg_Stairs_"+(level).ToString("d2");
				}
				break;
			
			case FacilityType.BlokenOne:
				path = "Prefab/facilities/bdg_0029";
				break;
			
			case FacilityType.BlokenTow:
				path = "Prefab/facilities/bdg_0030";
				break;
			
			case FacilityType.BlokenThree:
				path = "Prefab/facilities/bdg_0031";
				break;
			
			case FacilityType.ArrowTower:
				path = "Prefab/facilities/bdg_ArcherTower_"+(level).ToString("d2");
				break;
			
			case FacilityType.CannonTower:
				path = "Prefab/facilities/bdg_CanonTower_"+(level).ToString("d2");
				break;
			
			case FacilityType.Wall_L:
			case FacilityType.Wall_R:
				path = "Prefab/facilities/bdg_wall_"+(level).ToString("d2");
				break;
			
			case FacilityType.HeroBase:
				path = "Prefab/facilities/bdg_HeroBase_"+(level).ToString("d2");
				break;
			
			case FacilityType.TrapTrabasami:
				path = "Prefab/facilities/trp_0001";
				break;
			
			case FacilityType.TrapBom:
				path = "Prefab/facilities/trp_0002";
				break;
			
			case FacilityType.TrapFlyingBlock:
				path = "Prefab/facilities/trp_0003";
				break;

			case FacilityType.TrapMetalCage:
				path = "Prefab/facilities/trp_0004";
				break;

			case FacilityType.SniperTrent:
				path = "Prefab/facilities/bdg_SniperTrent_"+(level).ToString("d2");
				break;
			
			case FacilityType.MagicShooter:
				path = "Prefab/facilities/bdg_MagicShooter_"+(level).ToString("d2");
				break;
			
			case FacilityType.Mortar:
				path = "Prefab/facilities/bdg_hakugekihou_"+(level).ToString("d2");
				break;
			
			case FacilityType.DecoCactus:
				path = "Prefab/facilities/bdg_Decoration_001";
				break;
			
			case FacilityType.DecoWindmill:
				path = "Prefab/facilities/bdg_Decoration_002";
				break;
			
			case FacilityType.DecoFountain:
				path = "Prefab/facilities/bdg_Decoration_003";
				break;
			
			case FacilityType.DecoBonfire:
				path = "Prefab/facilities/bdg_Decoration_004";
				break;
			
			case FacilityType.DecoPlanting:
				path = "Prefab/facilities/bdg_Decoration_005";
				break;
			
			case FacilityType.DecoFlowerbed:
				path = "Prefab/facilities/bdg_Decoration_006";
				break;
			
			case FacilityType.Obstacle01:
				path = "Prefab/facilities/bdg_Obstacle_01";
				break;
			
			case FacilityType.Obstacle02:
				path = "Prefab/facilities/bdg_Obstacle_02";
				break;

			case FacilityType.RemovalObstacle_L:
			case FacilityType.RemovalObstacle_R:
				// Removable obstacles number their model directly by level + 1 and ignore the
				// split level.
				path = "Prefab/facilities/bdg_RemovalObstacle_"+(iLevel+1).ToString("d2");
				break;

			case FacilityType.Monument_Mobile:
				path = "Prefab/facilities/bdg_monument_01";
				break;

			case FacilityType.Monument_Vita:
				path = "Prefab/facilities/bdg_monument_02";
				break;

			case FacilityType.SpecialDeco_00:
				path = "Prefab/facilities/bdg_SpDecoration_000";
				break;

			case FacilityType.SpecialDeco_01:
				path = "Prefab/facilities/bdg_SpDecoration_001";
				break;

			default:
				// Unknown types print the type and return an empty string.
				path = string.Empty;
				print("GetModelFileName Error " + eFacilityType.ToString());
				break;
		}

		return path;
	}
	
	/*
	================================================
	MoTo：指定の場所に施設を作ることが可能かどうか
	引数：eType	FacilityType
		  x		座標X
		  y		座標Y
	戻値：bool	true : 作成可能
	================================================
	*/
	public bool IsCreateFacility(FacilityType eType, int x, int y) {
		int		cnt;
		float	offsetx = 0;
		float	offsety = 0;
		int		width;
		
		// Repeats the unforced checks of CreateFacilityFromTablePos without creating anything.
		// Mirrored types borrow their counterpart's item for the width: staircase blocks use
		// Block, StaircaseR uses FacilityStart, and Wall_R uses Wall_L.
		FacilityType	eCheckType = eType;
		if(eCheckType == FacilityType.BlockStaircaseL || eCheckType == FacilityType.BlockStaircaseR) {
			eCheckType = FacilityType.Block;
		}else
		if(eCheckType == FacilityType.StaircaseR) {
			eCheckType = FacilityType.FacilityStart;
		}else
		if(eCheckType == FacilityType.Wall_R) {
			eCheckType = FacilityType.Wall_L;
		}

		int	checkType = (int)eCheckType;
		FacilityItem	Item;
		Item = FacilityItemManager.Instance.GetItem(eCheckType);
		width = Item.GetBlockSize();
		int	start = x;
		int	end = x + (width - 1);
		offsetx = ((start + end) * 0.5f * m_fBlockWidth) + m_fBlockHalfWidth - m_fMapHalfWidth;
		offsety = y * m_fBlockHeight;

		// 建てるところにブロックがあったら建てない
		if(IsBlockType(eType)) {
			for(cnt = 0 ; cnt < width ; cnt++) {
				if(GetBlockPosToBlockType(x + cnt, y) != FacilityType.None) {
					return false;
				}
			}
		}else
		if(!IsFacilityTrapType(eType)) {
			for(cnt = 0 ; cnt < width ; cnt++) {
				if(m_iFacilityTable[y, x + cnt] != (int)FacilityType.None) {
					return false;
				}
			}
		}

		Vector3				vPos = new Vector3(offsetx, offsety, 0);
		Vector3				vOutOffset;
		FacilityBlockPos	blockPos;
		if(IsBlockType(eType)) {
			bool	bStairCheck = false;
			if(eType == FacilityType.BlockStaircaseL || eType == FacilityType.BlockStaircaseR) {
				bStairCheck = true;
			}
			// The span centre is moved half a cell left and half a row down before the block
			// check. For one cell at column 10, row 2, (-47.5, 23.2) becomes (-50, 17.4), still
			// inside column 10 and row 2, which gives GetBuildingBlockPos2 its leftmost cell.
			vPos.x -= m_fBlockHalfWidth;
			vPos.y -= m_fBlockHalfHeight;
			if(GetBuildingBlockPos2(vPos, width, bStairCheck, false, out vOutOffset, out blockPos) == false) {
				return false;
			}
		}
		else
		if(!IsFacilityTrapType(eType)) {
			// Facilities pass the span centre at the row's top surface, which GetBuildingMapPos
			// maps back to the same cells and row. Traps skip both placement checks.
			if(GetBuildingMapPos(eType, vPos, width, false, out vOutOffset, out blockPos) == false) {
				return false;
			}
		}
		return true;
	}

	/*
	================================================
	MoTo：施設を生成する
	引数：x			X座標
		  y			Y座標
		  width		横のブロック数(-1で自動)
		  eType		FacilityType
		  iLevel	建物のレベル
	戻値：生成したGameObject
	================================================
	*/
	public GameObject	CreateFacilityFromTablePos(int x, int y, int width, FacilityType eType, int iLevel) {
		return CreateFacilityFromTablePos(x, y, width, eType, iLevel, false);
	}

	/*
	================================================
	MoTo：施設を生成する
	引数：x			X座標
		  y			Y座標
		  width		横のブロック数(-1で自動)
		  eType		FacilityType
		  iLevel	建物のレベル
		  bFource	強制フラグ
	戻値：生成したGameObject
	================================================
	*/
	public GameObject	CreateFacilityFromTablePos(int x, int y, int width, FacilityType eType, int iLevel, bool bFource) {
		GameObject	obj;
		FacilityBaseClass	bClass;

		int		cnt;
		int		start;
		int		end;

		float	offsetx = 0;
		float	offsety = 0;
		
		if(eType == FacilityType.None) {
			return null;
		}

		// A width of -1 means the item's own size, with mirrored types borrowing their
		// counterpart's item as in IsCreateFacility.
		if(width == -1) {
			FacilityType	eCheckType = eType;
			if(eCheckType == FacilityType.BlockStaircaseL || eCheckType == FacilityType.BlockStaircaseR) {
				eCheckType = FacilityType.Block;
			}else
			if(eCheckType == FacilityType.StaircaseR) {
				eCheckType = FacilityType.FacilityStart;
			}else
			if(eCheckType == FacilityType.Wall_R) {
				eCheckType = FacilityType.Wall_L;
			}

			int	checkType = (int)eCheckType;
			FacilityItem	Item;
			Item = FacilityItemManager.Instance.GetItem(eCheckType);
			width = Item.GetBlockSize();
		}
		start = x;
		end = x + (width - 1);
		offsetx = ((start + end) * 0.5f * m_fBlockWidth) + m_fBlockHalfWidth - m_fMapHalfWidth;
		offsety = y * m_fBlockHeight;
		
		// Unforced creation refuses occupied cells and then repeats the placement rules. Forced
		// creation, used by CreateFacilityFromBlockPos, skips all of these checks.
		if(bFource == false) {
			// 建てるところにブロックがあったら建てない
			if(IsBlockType(eType)) {
				for(cnt = 0 ; cnt < width ; cnt++) {
					if(GetBlockPosToBlockType(x + cnt, y) != FacilityType.None) {
						return null;
					}
				}
			}else
			if(!IsFacilityTrapType(eType)) {
				for(cnt = 0 ; cnt < width ; cnt++) {
					if(m_iFacilityTable[y, x + cnt] != (int)FacilityType.None) {
						return null;
					}
				}
			}
			
			Vector3				vPos = new Vector3(offsetx, offsety, 0);
			Vector3				vOutOffset;
			FacilityBlockPos	blockPos;
			if(IsBlockType(eType)) {
				bool	bStairCheck = false;
				if(eType == FacilityType.BlockStaircaseL || eType == FacilityType.BlockStaircaseR) {
					bStairCheck = true;
				}
				vPos.x -= m_fBlockHalfWidth;
				vPos.y -= m_fBlockHalfHeight;
				if(GetBuildingBlockPos2(vPos, width, bStairCheck, false, out vOutOffset, out blockPos) == false) {
					return null;
				}
			}
			else
			if(!IsFacilityTrapType(eType)) {
				if(GetBuildingMapPos(eType, vPos, width, false, out vOutOffset, out blockPos) == false) {
					return null;
				}
			}
		}
		// Blocks go under GroundObject at z 20 and everything else under FacilityObject at z 10,
		// each inside a per-row Space{y} child at local z y. Both roots and the row child are
		// created on demand.
		string	groundName = "FacilityObject";
		
		if(IsBlockType(eType)) {
			groundName = "GroundObject";
		}
		GameObject ground = GameObject.Find(groundName);
		if(ground == null) {
			ground = new GameObject(groundName);
			ground.transform.localPosition = new Vector3(0, 0, 10);
			if(IsBlockType(eType)) {
				ground.transform.localPosition = new Vector3(0, 0, 20);
			}
		}
		GameObject space = GameObject.Find(groundName + "/Space"+y);
		if(space == null) {
			space = new GameObject("Space"+y);
			space.transform.parent = ground.transform;
			space.transform.localPosition = new Vector3(0, 0, y);
		}

		// The object is named by its two-digit column, for example 07, which GetBlockObject relies
		// on. Its local position is set again after parenting so that it is relative to the row
		// container.
		obj = _CreateFacility(offsetx, offsety, eType, iLevel, x.ToString("d2"));
		
		if(obj) {
			obj.transform.parent = space.transform;
			obj.transform.localPosition = new Vector3(offsetx, offsety, 0);
			DebugLog.Log(eType.ToString());
			// ブロック配置
			
			if(IsBlockType(eType)) {
				// The table is written here for every covered cell, even in forced mode, so a
				// forced item overwrites whatever those cells held. The object is not added to any
				// list; callers do that.
				for(cnt = 0 ; cnt < width ; cnt++) {
					m_iBlockTable[y, x+cnt] = (int)eType;
				}
			}else
			if(!IsFacilityTrapType(eType)) {
				for(cnt = 0 ; cnt < width ; cnt++) {
					m_iFacilityTable[y, x+cnt] = (int)eType;
				}
			}
			
			bClass = obj.GetComponent<FacilityBaseClass>();
			bClass.SetBlockPos(x, y);
			// Battle settings are applied here too, so objects created outside
			// CreateFacilityFromBlockPos still get mask 2 in battle.
			if(m_eSceneMode == SceneMode.Battle) {
				bClass.SetBattleMode();
				bClass.SetGroupMask(2);
			}
	
			return obj;
		}
		return null;
	}
	
	/*
	================================================
	MoTo：施設を生成する
	引数：x			X座標
		  y			Y座標
		  iLevel	建物のレベル
		  bForce	強制フラグ
		  eType		FacilityType
	戻値：GameObject	作成されたGameObject
	================================================
	*/
	public GameObject	CreateFacility(float x, float y, FacilityType eType, int iLevel, bool bForce=false, bool bVitaMonument=false) {
		GameObject	obj;
		string		name = "newObject";
		
		if(eType == FacilityType.None) {
			return null;
		}

		// Unforced creation refuses while any object named newObject exists, which keeps at most
		// one such object at a time. Forced copies are named newObject0, which this name check
		// does not match.
		if(GameObject.Find("newObject") && bForce == false) {
			return null;
		}
		if(bForce) {
			name = "newObject" + 0;
		}
		
		obj = _CreateFacility(x, y, eType, iLevel, name, bVitaMonument);
		 
		// できあがったフィールドをｚ移動（簡易）
		Vector3	vec = obj.transform.localPosition;
		vec.z = -2;
		obj.transform.localPosition = vec;
		
		return obj;
	}
		
	/*
	================================================
	MoTo：施設を生成する
	引数：newObject	元になる施設オブジェクト
		  bFource	強制フラグ
	戻値：作成した施設
	================================================
	*/
	public FacilityBaseClass	CreateFacility(GameObject newObject, bool bFource=false) {
		int	cnt;
		int	level;
		FacilityType		eFacilityType, eBlockType;
		FacilityBlockPos	blockPos;
		Vector3				pos, offsetPos = new Vector3(0, 0, 0);
		GameObject			obj;
		FacilityBaseClass	pBaseClass =null;
		
		// 施設データから情報取得
		FacilityBaseClass	pClass = newObject.GetComponent<FacilityBaseClass>();
		// Creates and registers a real item from the data held by another object's
		// FacilityBaseClass: type, block type, size, block position and level. The given object
		// itself is only read.
		eFacilityType = pClass.GetFacilityType();
		eBlockType = pClass.GetBlockType();
		pos = newObject.transform.localPosition;
		cnt = pClass.GetBlockSize();
		blockPos = pClass.GetBlockPos();
		level = pClass.GetLevel();
		int	iFacilityType = (int)eFacilityType;
		if(eFacilityType == FacilityType.None) {
			return null;
		}
		
		// ブロックだったら
		if(IsBlockType(eFacilityType)) {
			int	x, y;
			x = blockPos.x;
			y = blockPos.y;
			// Blocks are rebuilt from their block type, so a staircase variant survives; a block
			// with a negative row falls back to plain Block.
			eFacilityType = eBlockType;
			if(IsBlockType(eFacilityType) && y < 0) {
				eFacilityType = FacilityType.Block;
			}
			obj = CreateFacilityFromTablePos(x, y, cnt, eFacilityType, level, bFource);
			if(obj) {
				pBaseClass = obj.GetComponent<FacilityBaseClass>();
				pBaseClass.SetBlockPos(x, y);
				pBaseClass.InitFacility();
				pBaseClass.SetBlockType(eFacilityType);
				if(m_eSceneMode == SceneMode.MapEditor || m_eSceneMode == SceneMode.MapViewer) {
					pBaseClass.InitEditMode();
				}
				m_pBlockClassList.Add(pBaseClass);
				
				// A staircase block also gets a staircase facility, FacilityStart or StaircaseR
				// for the right variant, on row y - 1. Its level is level / splitLevel + 1, using
				// FacilityStart's split level.
				if(eFacilityType == FacilityType.BlockStaircaseL || eFacilityType == FacilityType.BlockStaircaseR) {
					// 最初にSetActiveしないとawake()が行われないので手動で
					FacilityBaseClass	pAdd;
					FacilityItem	Item = FacilityItemManager.Instance.GetItem(FacilityType.FacilityStart);
					FacilityType eChange = FacilityType.FacilityStart;
					if(eFacilityType == FacilityType.BlockStaircaseR) {
						eChange = FacilityType.StaircaseR; 
					}
					pAdd = CreateFacilityFromBlockPos(x, y - 1, eChange, level / Item.GetSplitLevel() + 1);
					pAdd.SetBlockPos(x, y - 1);
					pAdd.InitFacility();
				}
			}
			return pBaseClass;
		}
		
		int	posx, posy;
		// Non-blocks take their cell from the source object's world position, but a block position
		// that is already set (not 0xFFFF) wins, field by field.
		if(GetWorldPos2BlockPoint(pos, false, offsetPos, out posx, out posy) == false) {
			return null;
		}
		if(blockPos.x == 0xFFFF) {
			blockPos.x = posx;
		}
		if(blockPos.y == 0xFFFF) {
			blockPos.y = posy;
		}

		obj = CreateFacilityFromTablePos(blockPos.x, blockPos.y, cnt, eFacilityType, level, bFource);
		if(obj) {
			pBaseClass = obj.GetComponent<FacilityBaseClass>();
			pBaseClass.SetBlockPos(blockPos.x, blockPos.y);
			if(IsFacilityTrapType(eFacilityType)) {
				m_pTrapClassList.Add(pBaseClass);
			}
			else {
				m_pFacilityClassList.Add(pBaseClass);
			}
			if(m_eSceneMode == SceneMode.MapEditor || m_eSceneMode == SceneMode.MapViewer) {
				pBaseClass.InitEditMode();
			}
		}
		return pBaseClass;
	}
	
	/*
	================================================
	MoTo：施設を削除する
	引数：delObject		削除する施設オブジェクト
		  bDelGameObj	GameObjectも破棄する
	戻値：bool	削除できたらtrue
	================================================
	*/
	public bool	DeleteFacility(GameObject delObject, bool bDelGameObj=false) {
		if(delObject == null) {
			return false;
		}
		
		int				no, cnt, chk;
		FacilityType	eType;
		
		// 施設データから情報取得
		FacilityBlockPos		blockPos;
		FacilityBaseClass		pBaseClass = delObject.GetComponent<FacilityBaseClass>();
		
		if(pBaseClass == null) {
			return false;
		}

		chk = (int)pBaseClass.GetFacilityType();
		eType = pBaseClass.GetFacilityType();
		blockPos = pBaseClass.GetBlockPos();
		cnt = pBaseClass.GetBlockSize();
		// Removable obstacles always clear two cells, whatever size they report.
		if(IsRemovalObstacleType(eType)) {
			cnt = 2;
		}

		// A row of 0xFFFF marks an object that is already detached, so a second delete returns
		// false and leaves the tables alone.
		if(blockPos.y == 0xFFFF) {
			return false;
		}

		// ブロック配置
		if(pBaseClass.IsBlockObject()) {
			for(no = 0 ; no < cnt ; no++) {
				int		x;
				x = blockPos.x + no;
				// Columns past the grid are clamped to 39, so a wide item at the right edge clears
				// column 39 repeatedly instead of overrunning the table.
				if(x >= m_iMapBlockWidthNum) {
					x = m_iMapBlockWidthNum - 1;
				}
				m_iBlockTable[blockPos.y, x] = (int)FacilityType.None;
			}
			if(m_pBlockClassList.Contains(pBaseClass)) {
				m_pBlockClassList.Remove(pBaseClass);
			}
		}
		else if(!pBaseClass.IsTrapObject()) {
			for(no = 0 ; no < cnt ; no++) {
				int		x;
				x = blockPos.x + no;
				if(x >= m_iMapBlockWidthNum) {
					x = m_iMapBlockWidthNum - 1;
				}
				m_iFacilityTable[blockPos.y, x] = (int)FacilityType.None;
			}
			if(m_pFacilityClassList.Contains(pBaseClass)) {
				m_pFacilityClassList.Remove(pBaseClass);
			}
		}
		// 罠
		else {
			if(m_pTrapClassList.Contains(pBaseClass)) {
				m_pTrapClassList.Remove(pBaseClass);
			}
		}
		
		// The object is destroyed only when asked, after its position is set to 0xFFFF so that
		// UpdateTable and later deletes ignore it. Otherwise it stays in the scene, unlisted.
		if(bDelGameObj) {
			pBaseClass.SetBlockPos(0xFFFF, 0xFFFF);
			Destroy(delObject);
			delObject = null;
		}
		return true;
	}
	
	/*
	================================================
	MoTo：施設の数をカウント
	引数：eType	施設タイプ
	戻値：施設の数
	================================================
	*/
	// 数を数える
	public int	GetFacilityCount(FacilityType eType) {
		int				cnt, size;
		int				num = 0;
		FacilityBaseClass	pBase;
		
		size = m_pFacilityClassList.Count;
		for(cnt = 0 ; cnt < size ; cnt++) {
			pBase = m_pFacilityClassList[cnt];
			// Passing a type whose value is 0 counts every facility.
			if(pBase.GetFacilityType() == eType || (int)eType == 0) {
				num++;
			}
		}
		return num;
	}
	
	/*
	================================================
	MoTo：ウォールの数をカウント
	引数：なし
	戻値：ウォールの数
	================================================
	*/
	// 数を数える
	public int	GetFacilityWallCount() {
		int				cnt, size;
		int				num = 0;
		FacilityBaseClass	pBase;
		
		size = m_pFacilityClassList.Count;
		for(cnt = 0 ; cnt < size ; cnt++) {
			pBase = m_pFacilityClassList[cnt];
			if(pBase.GetFacilityType() == FacilityType.Wall_L || pBase.GetFacilityType() == FacilityType.Wall_R) {
				num++;
			}
		}
		return num;
	}
	
	/*
	================================================
	MoTo：階段が階層にあるかどうか
	引数：y	階層
	戻値：bool	あればtrue
	================================================
	*/
	public bool	CheckToBlockStaircase(int y) {
		int				cnt;
		int				num = 0;
		FacilityType	eType;
		
		// Row 0 always counts as having a staircase.
		if(y == 0) {
			return true;
		}

		for(cnt = 0 ; cnt < m_iMapBlockWidthNum ; cnt++) {
			eType = GetBlockPosToBlockType(cnt, y);
			if(eType == FacilityType.BlockStaircaseL || eType == FacilityType.BlockStaircaseR) {
				num++;
			}
		}
		return (num != 0);
	}
	
	/*
	================================================
	MoTo：ブロックがあるかどうか
	引数：y	階層
	戻値：bool	あればtrue
	================================================
	*/
	public bool	CheckToBlock(int y) {
		int				cnt;
		int				num = 0;
		FacilityType	eType;
		
		for(cnt = 0 ; cnt < m_iMapBlockWidthNum ; cnt++) {
			eType = GetBlockPosToBlockType(cnt, y);
			if(eType == FacilityType.Block) {
				num++;
			}
		}
		return (num != 0);
	}

	/*
	================================================
	MoTo：指定施設が階段かどうか
	引数：eType	施設タイプ
	戻値：bool	階段ならtrue
	================================================
	*/
	public bool	IsStaircaseFacility(FacilityType eType) {
		if(eType == FacilityType.FacilityStart || eType == FacilityType.StaircaseR) {
			return true;
		}
		return false;
	}

	/*
	================================================
	MoTo：指定ブロック座標のブロック階層に階段があるかどうか
	引数：ブロック座標
	戻値：bool	あればtrue
	================================================
	*/
	public bool	IsBlockSectionStaircase(FacilityBlockPos blockPos) {
		int cnt, pos2;
		FacilityType eType;
		int pos1;
		
		// Checks the row-y cells from the span's left end up to one before its right end for a
		// staircase facility.
		GetBlockEdgePos(blockPos, false, false, out pos1, out pos2);
		
		for(cnt = pos2 - pos1 - 1 ; 0 <= cnt ; cnt--) {
			eType = GetBlockPosToFacilityType(pos1 + cnt, blockPos.y);
			if (IsStaircaseFacility(eType)) {
				return true;
			}
		}
		return false;
	}
	
	public bool	IsBlockSectionFacility(FacilityBlockPos blockPos, int iMin, int iMax) {
		// Checks the inclusive range iMin to iMax on blockPos's row and returns true at the first
		// facility cell.
		for(int cnt = iMax - iMin ; 0 <= cnt ; cnt--) {
			if(GetBlockPosToFacilityType(cnt + iMin, blockPos.y) != FacilityType.None) {
				return true;
			}
		}
		return false;
	}
	
	public int GetFacilityLength(int x, int y) {
		int ret = 0;
		int				cnt, size;
		FacilityType	eType = GetBlockPosToFacilityType(x, y);
		if(eType == FacilityType.None) {
			return 0;
		}
		// Counts matching cells from x, checking at most five, and stops at the first cell of
		// another type or past the grid. If all five match, ret keeps its starting value of 0.
		for(cnt = 0, size = 5 ; cnt < size ; cnt++) {
			if(x + cnt >= m_iMapBlockWidthNum) {
				ret = cnt;
				break;
			}
			if(GetBlockPosToFacilityType(x + cnt, y) != eType) {
				ret = cnt;
				break;
			}
		}
		return ret;
	}

	public void GetSectionFacilityEdgePos(FacilityBlockPos blockPos, out int iMinPos, out int iMaxPos) {
		int cnt, size;
		int ret1 = 0, ret2 = 0;
		int length = 0;
		
		// Narrows the ground span to its facilities. The left end moves to the first cell holding
		// a facility on row y or a staircase facility on row y - 1. The right end moves to the
		// last such cell, scanning back from the span's right end and stopping early at the left
		// facility's end (left start plus its length).
		GetBlockEdgePos(blockPos, false, false, out ret1, out ret2);
		size = ret2 - ret1;
		
		for(cnt = 0 ; cnt < size ; cnt++) {
				if(GetBlockPosToFacilityType(cnt + ret1, blockPos.y) != FacilityType.None) {
					ret1 = cnt + ret1;
					length = GetFacilityLength(ret1, blockPos.y);
					break;
				}
				else if(GetBlockPosToFacilityType(cnt + ret1, blockPos.y - 1) == FacilityType.FacilityStart
				||      GetBlockPosToFacilityType(cnt + ret1, blockPos.y - 1) == FacilityType.StaircaseR) {
					ret1 = cnt + ret1;
					length = GetFacilityLength(ret1, blockPos.y - 1);
					break;
				}
		}
		for(cnt = ret2 ; cnt > ret1 ; cnt--) {
			if(cnt == ret1 + length) {
				break;
			}
			if(GetBlockPosToFacilityType(cnt, blockPos.y) != FacilityType.None) {
				ret2 = cnt;
				break;
			}
			else if(GetBlockPosToFacilityType(cnt, blockPos.y - 1) == FacilityType.FacilityStart
				    ||  GetBlockPosToFacilityType(cnt, blockPos.y - 1) == FacilityType.StaircaseR) {
				ret2 = cnt;
				break;
			}
		}
		iMinPos = ret1;
		iMaxPos = ret2;
	}

	public void GetBlockEdgePos(FacilityBlockPos blockPos, bool bWallCheck, bool bSkyMode, out int iMinPos, out int iMaxPos) {
		// Sky mode ignores the ground and reports the full width, 0 to 40, where 40 is one past
		// the last column.
		if(bSkyMode) {
			iMinPos = 0;
			iMaxPos = GetWorldBlockWidthNum();
			return;
		}
		
		int x = blockPos.x;
		int y = blockPos.y;
		
		int ret1 = x;
		int ret2 = x;
		// From an empty cell, the nearest occupied cell is sought, trying the right side first at
		// each distance; the left side is searched only for columns above 0.
		if(GetBlockPosToBlockType(x, y) == FacilityType.None) {
			for(int i = 0 ; i < GetWorldBlockWidthNum() ; i++) {
				if(GetWorldBlockWidthNum() < x + i) {
					continue;
				}
				if(x - i < 0) {
					continue;
				}
				if(x + i < GetWorldBlockWidthNum() && GetBlockPosToBlockType(x + i, y) != FacilityType.None) {
					x = x + i;
					ret1 = x;
					ret2 = x;
					break;
				}
				else if(0 < x - i && GetBlockPosToBlockType(x - i, y) != FacilityType.None) {
					x = x - i;
					ret1 = x;
					ret2 = x;
					break;
				}
			}
		}

		// With bWallCheck, starting on a live wall's first cell gives a one-cell span.
		if(bWallCheck && IsFacilityWallType(x, y)) {
			iMinPos = x;
			iMaxPos = x;
			return;
		}

		// Walks left, then right, while cells are occupied, stopping before the first empty cell,
		// live wall (when checked), obstacle or grid edge. The right walk starts from the left
		// stop, so it crosses the whole run again. Ground in columns 10 to 15, starting at 12,
		// gives 10 and 15.
		do {
			x--;
			if(x < 0) {
				x = -1;
				break;
			}
			if(bWallCheck && IsFacilityWallType(x, y)) {
				break;
			}
			if(IsFacilityObstacleType(x, y)) {
				break;
			}
		}while(GetBlockPosToBlockType(x, y) != FacilityType.None);

		ret1 = x + 1;
		do {
			x++;
			if(x >= m_iMapBlockWidthNum) {
				x = m_iMapBlockWidthNum;
				break;
			}
			if(bWallCheck && IsFacilityWallType(x, y)) {
				break;
			}
			if(IsFacilityObstacleType(x, y)) {
				break;
			}
		}while(GetBlockPosToBlockType(x, y) != FacilityType.None);

		ret2 = x - 1;

		// Guarantees iMinPos is not greater than iMaxPos.
		if(ret1 >= ret2) {
			int swap = ret1;
			ret1 = ret2;
			ret2 = swap;
		}
		iMinPos = ret1;
		iMaxPos = ret2;
	}
	
	// 指定階層で一番左にある施設のブロック座標を取得
	public bool	GetFacilityRightEdge(int y, out FacilityBlockPos outPos) {
		// Returns the facility on row y with the smallest starting column, ignoring the two fixed
		// obstacles; gives (-1, -1) and false when the row has none.
		int				cnt, size;
		int				index = -1;
		int				edge = m_iMapBlockWidthNum;
		FacilityBaseClass	pBase;
		
		size = GetFacilityDataCount();
		for(cnt = 0 ; cnt < size ; cnt++) {
			pBase = GetFacilityData(cnt);
			FacilityBlockPos	blockPos = pBase.GetBlockPos();
			if(pBase.GetFacilityType() == FacilityType.Obstacle01 || pBase.GetFacilityType() == FacilityType.Obstacle02) {
				continue;
			}
			if(blockPos.y != y) {
				continue;
			}
			if(edge > blockPos.x) {
				edge = blockPos.x;
				index = cnt;
			}
		}
		if(index != -1) {
			pBase = GetFacilityData(index);
			outPos = pBase.GetBlockPos();
			return true;
		}
		outPos = new FacilityBlockPos(-1, -1);
		return false;
	}

	/*
	================================================
	MoTo：施設をひっくり返す（特定施設）
	引数：baseClass	対象施設
	戻値：なし
	================================================
	*/
	public void	FacilityTurnOver(FacilityBaseClass baseClass) {
		int		no;
		int		cnt;
		FacilityBlockPos		blockPos;
		FacilityType	eTools = FacilityType.None;
		FacilityDirection		eDirection = FacilityDirection.Left;
		
		// 施設データから情報取得
		blockPos = baseClass.GetBlockPos();
		cnt = baseClass.GetBlockSize();

		// Swaps a mirrored item for its counterpart and sets the matching direction. A staircase
		// block flips its own block type and then applies the swap to its child named Staircase.
		// Any other type returns unchanged.
		if(baseClass.GetFacilityType() == FacilityType.FacilityStart) {
			eTools = FacilityType.StaircaseR;
			eDirection = FacilityDirection.Right;
		}
		else if(baseClass.GetFacilityType() == FacilityType.StaircaseR) {
			eTools = FacilityType.FacilityStart;
			eDirection = FacilityDirection.Left;
		}
		else if(baseClass.GetFacilityType() == FacilityType.Wall_L) {
			eTools = FacilityType.Wall_R;
			eDirection = FacilityDirection.Right;
		}
		else if(baseClass.GetFacilityType() == FacilityType.Wall_R) {
			eTools = FacilityType.Wall_L;
			eDirection = FacilityDirection.Left;
		}
		else if(baseClass.GetFacilityType() == FacilityType.BlockStaircaseL) {
			baseClass.SetFacilityType(FacilityType.BlockStaircaseR);
			baseClass.SetBlockType(FacilityType.BlockStaircaseR);
			baseClass = baseClass.transform.FindChild("Staircase").GetComponent<FacilityBaseClass>();
			eTools = FacilityType.StaircaseR;
			eDirection = FacilityDirection.Right;
		}
		else if(baseClass.GetFacilityType() == FacilityType.BlockStaircaseR) {
			baseClass.SetFacilityType(FacilityType.BlockStaircaseL);
			baseClass.SetBlockType(FacilityType.BlockStaircaseL);
			baseClass = baseClass.transform.FindChild("Staircase").GetComponent<FacilityBaseClass>();
			eTools = FacilityType.FacilityStart;
			eDirection = FacilityDirection.Left;
		}
		if((int)eTools == 0) {
			return;
		}

		if(blockPos.x != 0xFFFF && blockPos.y != 0xFFFF) {
			for(no = 0 ; no < cnt ; no++) {
				int		store = blockPos.x+no;
				if(store >= m_iMapBlockWidthNum) {
					store = m_iMapBlockWidthNum - 1;
				}
			}
		}
		baseClass.SetFacilityType(eTools);
		
		baseClass.SetDirection(eDirection);
	}

	/*
	================================================
	MoTo：でストロイ確認
	引数：なし
	戻値：bool	壊れた施設があればtrue
	================================================
	*/
	public bool	IsBrokenFacility() {
		int				cnt, size;
		int				num = 0;
		FacilityBaseClass	pBase;
		
		size = m_pFacilityClassList.Count;
		for(cnt = 0 ; cnt < size ; cnt++) {
			pBase = m_pFacilityClassList[cnt];
			if(pBase.IsBrokenMode()) {
				num++;
			}
		}
		return (num != 0);
	}

	/*
	================================================
	MoTo：施設回復
	引数：なし
	戻値：なし
	================================================
	*/
	public void	RecoveryFacility() {
		// Broadcasts to everything under FacilityObject; does nothing if that root is missing.
		GameObject	obj = GameObject.Find("FacilityObject");
		if(obj != null) {
			obj.BroadcastMessage("inuOnRecoveryFacility");
		}
	}

	/*
	================================================
	MoTo：ブロック崩壊判定(外部から呼ぶ)
	引数：y	階層
		  x	X座標
	戻値：なし
	================================================
	*/
	// 指定座標を壊す指示
	// 崩壊中のイベントを使用中は次に送る
	public void	BreakFacility(int y, int x) {
		// Requests a collapse of row y, hit at column x. A request arriving while an event is at
		// Waiting or later is deferred; otherwise the row joins the current event if
		// IsBreakSection allows it.
		bool	bStartSecondBuild = false;
		// 入ってたらなんかのクラッシュ防止
		if(m_pNextBreakLineList == null) {
			m_pNextBreakLineList = new List<int>();
		}
		if(m_pBreakLineList == null) {
			m_pBreakLineList = new List<int>();
		}

		// 崩壊イベント進行中は次の座標に送る
		if((int)BreakBlockEvent.Waiting <= (int)m_eBreakBlockEvent) {
			// The row is converted to its index after the current collapse: with rows 1 and 3
			// collapsing, a request for row 5 is stored as 3. Only the first deferred request sets
			// m_iNextBreakPointX.
			int	nextY = GetNextBreakLine(y);
			if(m_pNextBreakLineList.Contains(nextY) == false) {
				m_pNextBreakLineList.Add(nextY);
			}
			if(m_pNextBreakLineList.Count == 1) {
				m_iNextBreakPointX = x;
			}
			return;
		}

		// Each accepted row restarts the 120-frame shake count, so rows added during the shake
		// extend it. Only the event's first row sets m_iBreakPointX.
		if(IsBreakSection(y) == true && m_pBreakLineList.Contains(y) == false) {
			m_pBreakLineList.Add(y);
			if(m_eBreakBlockEvent == BreakBlockEvent.None) {
				m_eBreakBlockEvent = BreakBlockEvent.Start;
			}
			m_iBreakFrame = 0;
			m_iBreakEndFrame = 120;
			bStartSecondBuild = true;
			if(m_pBreakLineList.Count == 1) {
				m_iBreakPointX = x;
			}
		}

		// 他の棟も突っ込む 一棟のみ
		if(bStartSecondBuild && m_bFirstBreakRush) {
			for(int i = 0 ; i < m_iMapBlockHeightNum ; i++) {
				if(IsBreakSection(i) == true && m_pBreakLineList.Contains(i) == false) {
					m_pBreakLineList.Add(i);
				}
			}
			SetFirstBreakRush(false);
		}
	}

	// 一棟目の扉爆発フラグ
	public void	SetFirstBreakRush(bool bFlag) {
		m_bFirstBreakRush = bFlag;
	}

	/// <summary>
	/// Returns y minus the number of listed rows below it, or 0 when the list is missing.
	/// </summary>
	public int GetNextBreakLine(int y) {
		int	cnt = 0;
		int pos = 0;
		if(m_pBreakLineList == null) {
			return 0;
		}
		for(int i = 0 ; i < m_pBreakLineList.Count ; i++) {
			int	val = m_pBreakLineList[i];
			if(val < y) {
				cnt++;
			}
		}
		pos = y - cnt;
		return pos;
	}

	/*
	================================================
	MoTo：崩壊判定
	引数：y	階層
	戻値：bool	崩壊できるならtrue
	================================================
	*/
	public bool	IsBreakSection(int y) {
		// A row can collapse when every All-list facility on it, staircases aside, is in broken
		// mode and row y + 1 has at least one occupied cell. A row with no such facilities passes
		// the first test. Three broken facilities over occupied ground on y + 1 give true; one
		// still standing gives false.
		int					cnt, size;
		int					blockNum = 0;
		int					brokenNum = 0;
		int					lineNum = 0;
		FacilityBaseClass	pBase;
		
		if(m_pFacilityList == null) {
			return false;
		}
		if(m_pFacilityList[(int)FacilityTypeForCheck.All] == null) {
			return false;
		}

		size = m_pFacilityList[(int)FacilityTypeForCheck.All].Count;
		for(cnt = 0 ; cnt < size ; cnt++) {
			FacilityBlockPos	blockPos;
			pBase = m_pFacilityList[(int)FacilityTypeForCheck.All][cnt];
			if(pBase == null) {
				continue;
			}
			blockPos = pBase.GetBlockPos();
			if(y == blockPos.y) {
				if(IsStaircaseFacility(pBase.GetFacilityType())) {
					continue;
				}
				blockNum++;
				if(pBase.IsBrokenMode()) {
					brokenNum++;
				}
			}
		}
		lineNum = GetBlockLineCount(y + 1);
		if(blockNum == brokenNum && lineNum > 0) {
			return true;
		}
		return false;
	}

	/*
	================================================
	MoTo：地震出し入れ
	引数：bRet	true 開始 false 終了
	戻値：なし
	================================================
	*/
	public void	SetCameraShake(bool bRet) {
		// Starting saves the camera position and sets power to 0.5. Stopping resets ratio and
		// power and puts the camera back. A repeated call with the same value does nothing.
		if(bRet == true && m_bCameraShake== false) {
			m_bCameraShake = true;
			m_fCameraShakePower = 0.5f;
			m_vCameraShakeBak = Camera.main.transform.position;
		}
		else if(bRet == false && m_bCameraShake == true){
			m_bCameraShake = false;
			m_fCameraShakeRatio = 0.0f;
			m_fCameraShakePower = 0.0f;
			Camera.main.transform.position = m_vCameraShakeBak;
		}
	}

	/*
	================================================
	MoTo：カメラポジション更新
	引数：vCameraPos	カメラ座標
	戻値：なし
	================================================
	*/
	public void	UpdateCameraPos(Vector3 vCameraPos) {
		// Lets a camera move during a shake change both the centre the shake is applied around and
		// the position restored when it stops.
		m_vCameraShakeBak = vCameraPos;
	}

	/*
	================================================
	MoTo：施設を配置テーブルから消す
	引数：gOject	対象オブジェクト
	戻値：なし
	================================================
	*/
	public void	SetDeleteFacilityTable(GameObject gOject) {
		// Clears the item's cells from the block or facility table but, unlike DeleteFacility,
		// leaves it in its list and in the scene. Anything not of a block type, traps included,
		// clears facility cells.
		if(gOject == null) {
			return;
		}
		// 施設データから情報取得
		FacilityBaseClass		pBaseClass = gOject.GetComponent<FacilityBaseClass>();
		
		if(pBaseClass == null) {
			return;
		}

		int	no;
		int					cnt;
		FacilityType		eType;
		FacilityBlockPos	blockPos;
		cnt = pBaseClass.GetBlockSize();
		eType = pBaseClass.GetFacilityType();
		blockPos = pBaseClass.GetBlockPos();

		if(blockPos.y == 0xFFFF) {
			return;
		}
		if(IsBlockType(eType)) {
			for(no = 0 ; no < cnt ; no++) {
				int		x;
				x = blockPos.x + no;
				if(x >= m_iMapBlockWidthNum) {
					x = m_iMapBlockWidthNum - 1;
				}
				m_iBlockTable[blockPos.y, x] = (int)FacilityType.None;
			}
		}
		else {
			for(no = 0 ; no < cnt ; no++) {
				int		x;
				x = blockPos.x + no;
				if(x >= m_iMapBlockWidthNum) {
					x = m_iMapBlockWidthNum - 1;
				}
				m_iFacilityTable[blockPos.y, x] = (int)FacilityType.None;
			}
		}
	}

	/*
	================================================
	MoTo：崩壊イベントかどうか
	引数：なし
	戻値：bool	崩壊イベント中ならtrue
	================================================
	*/
	public bool	IsBreakEvent() {
		return (m_eBreakBlockEvent != BreakBlockEvent.None);
	}

	public bool	IsBreakEventWaiting() {
		return (m_eBreakBlockEvent == BreakBlockEvent.Waiting);
	}

	public void	ImmediatelyBreakEvent() {
		// Shortens the remaining shake. Frame 50 of 120 jumps to 90, so the drop starts 31 calls
		// later; from frame 90 on it jumps to 120, so the next UpdateBreakLine call passes the
		// limit.
		if(m_eBreakBlockEvent == BreakBlockEvent.Shake) {
			int	newFrame = m_iBreakEndFrame - 30;
			if(m_iBreakFrame >= m_iBreakEndFrame - 30) {
				newFrame = m_iBreakEndFrame;
			}
			m_iBreakFrame = newFrame;
		}
	}

	/// <summary>
	/// Restarts the current phase's count; during Shake this delays the drop by the full count
	/// again.
	/// </summary>
	public void	ResetBreakFrame() {
		m_iBreakFrame = 0;
	}

	/*
	================================================
	MoTo：崩壊まとめ
	引数：なし
	戻値：なし
	================================================
	*/
	// 処理を通す  UpdateFacilityの後に下に置く
	public void	UpdateBreakLine() {
		// 崩壊時に入ってきた連続崩し座標開始
		if(0 < m_pNextBreakLineList.Count
			&& (int)m_eBreakBlockEvent < (int)BreakBlockEvent.Waiting) {
			// Deferred rows are replayed once the state is below Waiting, for example after End
			// sets None. Since the state is then below Waiting, BreakFacility adds them to the
			// active list instead of deferring them again.
			for(int i = 0 ; i < m_pNextBreakLineList.Count ; i++) {
				BreakFacility(m_pNextBreakLineList[i], m_iNextBreakPointX);
			}
			m_pNextBreakLineList.Clear();
		}

		// 崩壊イベント
		switch(m_eBreakBlockEvent) {
			// Start lasts one call: it begins the shake, loops the shake sound and keeps the
			// background effect so that Shake can end it later.
			case BreakBlockEvent.Start:
				SetCameraShake(true);
				m_eBreakBlockEvent = BreakBlockEvent.Shake;
				SoundManager.Instance.PlaySE(SE_LIST.EFFECT_SHAKE, true);
				m_pEffBase = EffectManager.Instance.CreateEffect(EffectType.BreakDownBG_Front, 
																 new Vector3(0, 0, 29), 
																 false, false);
				
				break;
			
			case BreakBlockEvent.Shake:
				{
				// The shake lasts until the counter exceeds m_iBreakEndFrame, which is 121 calls
				// after the last accepted row.
				m_iBreakFrame++;
				if(m_iBreakFrame <= m_iBreakEndFrame) {
					break;
				}
				
				// 勇気のかけら表示用計算
				List<int>		pPointHalf = new List<int>();
				List<int>		pPointHalfNum = new List<int>();
				int				cnt;
				int				size;
				int				start;
				int				width;
				int				rnd;
				float			half;
				bool			bInLine;
				FacilityBlockPos	blockPos;
				FacilityBaseClass	pBase;
				CharaBaseClass		chr;
				CharacterManager	charManager = CharacterManager.Instance;
				Vector3				vec;

				half = 0.0f;
				start = 0;
				width = 0;
				bInLine = false;
				SoundManager.Instance.StopSE();
				// Characters are halted and their block positions are refreshed from their world
				// positions before anything moves, so the row tests below use current cells.
				CharacterManager.Instance.SendCharacterBreakDownAllStop(true);		// 停止

				// キャラクターの座標を更新
				size = charManager.GetCharaCount(CharacterType.All);
				for(int count = 0 ; count < size ; count++) {
					chr = charManager.GetChara(CharacterType.All, count);
					if(chr == null) {
						continue;
					}
					if(chr.IsDead()) {
						continue;
					}
					chr.CulcBlockPos(out blockPos);
					chr.SetBlockPos(blockPos);
				}

				// Sorted ascending and walked from the end, so higher rows are handled first.
				m_pBreakLineList.Sort();

				// 横の座標順ループ
				for(cnt = m_pBreakLineList.Count - 1 ; 0 <= cnt ; cnt--) {
					int	consY = m_pBreakLineList[cnt];
					if(consY < 0 || m_iMapBlockHeightNum <= consY) {
						continue;
					}

					// ------------------------------------
					// 階段とデコを先に壊す
					// ------------------------------------
					size = m_pFacilityClassList.Count;
					// Staircases and decorations on the collapsing row are destroyed by dealing
					// their full HP.
					for(int count = size-1 ; 0 <= count ; count--) {
						pBase = m_pFacilityClassList[count];
						if(pBase == null) {
							continue;
						}
						blockPos = pBase.GetBlockPos();
						if(blockPos.y == consY) {
							if(IsStaircaseFacility(pBase.GetFacilityType()) || IsFacilityDecoType(pBase.GetFacilityType())) {
								pBase.AddDamage(pBase.GetMaxHitPoint(), false, null, false);
							}
						}
					}

					// ------------------------------------
					// 一つ上の階層のブロックの並びを取得
					// ------------------------------------
					for(int count = 0 ; count < m_iMapBlockWidthNum ; count++) {
						// Runs of occupied cells on row consY + 1 are collected as start and
						// width, for placing the reward effects.
						if(m_iMapBlockHeightNum <= consY + 1) {
							continue;
						}
						if(m_iBlockTable[consY + 1, count] != 0) {
							if(bInLine == false) {
								start = count;
								width = 0;
								bInLine = true;
							}
							width++;
						}
						else if(bInLine == true) {
							bInLine = false;
							pPointHalf.Add(start);
							pPointHalfNum.Add(width);
						}
					}
					if(bInLine == true) {
						bInLine = false;
						pPointHalf.Add(start);
						pPointHalfNum.Add(width);
					}

					// ------------------------------------
					// 崩壊エフェクトと獲得エフェクト
					// ------------------------------------
					for(int count = 0 ; count < pPointHalf.Count ; count++) {
						// Effects go on every second cell of a run. An odd width is padded by one
						// and the effects shifted half a cell left, and rnd is forced odd so it
						// lands on an effect slot. Start 10 with width 3 gives width 4 and effects
						// at x -45 and -35 for columns 11 and 13, with rnd 1. That slot gets
						// GetGarnestone only when cnt > 0, meaning not the lowest collapsing row;
						// every other slot gets GetBravequoise.
						int	seed = System.DateTime.Now.Millisecond + 1;
						start = pPointHalf[count];
						width = pPointHalfNum[count];
						rnd = (width > 1) ? seed % (width - 1) : 0;
						half = 0.0f;
						if(width % 2 == 1) {
							half = m_fBlockHalfWidth;
							width++;
						}
						if(rnd % 2 == 0) {
							rnd++;
						}
						for(int no = 0 ; no < width ; no++) {
							if(no % 2 == 0) {
								continue;
							}
							vec = GetBlockPoint2WorldPos(no + start, consY);
							vec.x -= half;
							EffectManager.Instance.CreateEffect(EffectType.BreakStage, vec, true, false);
							if(cnt > 0 && no == rnd) {
								EffectManager.Instance.CreateEffect(EffectType.GetGarnestone, vec, true, false);
							}
							else {
								EffectManager.Instance.CreateEffect(EffectType.GetBravequoise, vec, true, false);
							}
						}
					}
				}
				// Shake ends by switching to a 15-frame drop with stronger shaking and destroying
				// the background effect.
				SoundManager.Instance.PlaySE(SE_LIST.EFFECT_WARCRY, false);
				m_iBreakFrame = 0;
				m_iBreakEndFrame = 15;
				m_eBreakBlockEvent = BreakBlockEvent.Waiting;
				m_fCameraShakePower = 1.25f;
				m_pEffBase.SetForceDestroy(true);
				}
				break;

			case BreakBlockEvent.Waiting:
				{
				FacilityBlockPos	blockPos;
				FacilityBaseClass	pBase;
				CharaBaseClass		chr;
				CharacterManager	charManager = CharacterManager.Instance;
				Vector3				vec;
				
				// Each call lowers everything above each collapsing row by 11.6 / 15, about 0.773
				// units. After 15 calls it has fallen one full row for each collapsing row beneath
				// it. This covers blocks, facilities, living grounded characters, living traps and
				// running magic. Only world positions change here; block positions are updated in
				// End.
				for(int count = m_pBreakLineList.Count - 1 ; 0 <= count ; count--) {
					// 横の座標順ループ
					int		consY = m_pBreakLineList[count];

					if(consY < 0 || m_iMapBlockHeightNum <= consY) {
						continue;
					}
					
					// 施設をブロックを一つぶん落とす
					if(m_pBlockClassList != null) {
						int	blockClassNum = m_pBlockClassList.Count;
						for(int i = blockClassNum - 1 ; 0 <= i ; i--) {
							pBase = m_pBlockClassList[i];
							if(pBase == null) {
								continue;
							}
							blockPos = pBase.GetBlockPos();
							if(blockPos.y > consY) {
								vec = pBase.GetPosition();
								vec.y -= (m_fBlockHeight / m_iBreakEndFrame);
								pBase.SetPosition(vec);
							}
						}
					}
					// 施設をブロックを一つぶん落とす
					if(m_pFacilityClassList != null) {
						int	facilityClassNum = m_pFacilityClassList.Count;
						for(int i = facilityClassNum - 1 ; 0 <= i ; i--) {
							pBase = m_pFacilityClassList[i];
							if(pBase == null) {
								continue;
							}
							blockPos = pBase.GetBlockPos();
							if(blockPos.y > consY) {
								vec = pBase.GetPosition();
								vec.y -= (m_fBlockHeight / m_iBreakEndFrame);
								pBase.SetPosition(vec);
							}
						}
					}

					// キャラクタ 空中を以外を落とす
					int	charaNum = charManager.GetCharaCount(CharacterType.All);
					for(int i = charaNum - 1 ; 0 <= i ; i--) {
						chr = charManager.GetChara(CharacterType.All, i);
						if(chr == null) {
							continue;
						}
						if(chr.IsDead()) {
							continue;
						}
						if(chr.IsFlying()) {
							continue;
						}
						blockPos = chr.GetBlockPos();

						if(blockPos.y > consY) {
							vec = chr.GetPosition();
							vec.y -= (m_fBlockHeight / m_iBreakEndFrame);
							chr.transform.localPosition = vec;
						}
					}
					
					// 罠を全部下げる
					if(m_pTrapClassList != null) {
						int	trapNum = m_pTrapClassList.Count;
						for(int i = trapNum - 1 ; 0 <= i ; i--) {
							pBase = m_pTrapClassList[i];
							if(pBase == null) {
								continue;
							}
							if(pBase.IsDead()) {
								continue;
							}
							blockPos = pBase.GetBlockPos();
							if(blockPos.y > consY) {
								vec = pBase.GetPosition();
								vec.y -= (m_fBlockHeight / m_iBreakEndFrame);
								pBase.transform.localPosition = vec;
							}
						}
					}

					// 魔法を下げる
					int	magicExecNum = MagicManager.Instance.GetMagicExecDataNum();
					for(int no = magicExecNum - 1 ; 0 <= no ; no--) {
						MagicExecInfo	execInfo = MagicManager.Instance.GetMagicExecData(no);
						if(execInfo == null) {
							continue;
						}

						MagicBaseClass	pBaseClass = execInfo.GetMagicBaseClass();
						if(pBaseClass == null) {
							continue;
						}
							
						blockPos = pBaseClass.GetBlockPos();
						if(blockPos.y > consY) {
							vec = pBaseClass.GetPosition();
							vec.y -= (m_fBlockHeight / m_iBreakEndFrame);
							pBaseClass.SetPosition(vec);
							pBaseClass.SetEffectPosition(vec);
						}
					}
				}
				m_iBreakFrame++;
				if(m_iBreakFrame >= m_iBreakEndFrame) {
					m_iBreakFrame = 0;
					m_eBreakBlockEvent = BreakBlockEvent.End;
					SoundManager.Instance.PlaySE(SE_LIST.EFFECT_DESTRUCTION, false);
				}
				// 破壊ラッシュ進行中
				if(m_iBreakFrame == 5) {
					// On the fifth drop frame the rush effect appears, BreakRush02 instead of
					// BreakRush01 when more than one row collapses.
					EffectType eEff = EffectType.BreakRush01;
					if(m_pBreakLineList.Count > 1) {
						eEff = EffectType.BreakRush02;
					}
					EffectBaseClass	pBaseClass = EffectManager.Instance.CreateEffect(eEff,
														 					 new Vector3(0, 0, 0),
																 		 	 true,
																 		 	 false);
			        pBaseClass.InitAttack(null);
				}
				}
				break;

			case BreakBlockEvent.End:
				{
				int				no, no2, no3;
				int				size;
				int				soul = 0;
				FacilityBlockPos	blockPos;
				float				worldPosY;
				
				Vector3				pos;
				FacilityBaseClass	pBase;
				CharaBaseClass		chr;
				CharacterManager	charManager = CharacterManager.Instance;

				// End handles the bookkeeping for each row, highest first, and then grants the
				// rewards once for the whole event.
				if(m_pBreakLineList.Count == 2) {
					EffectManager.Instance.CreateEffect(EffectType.BreakDownBG_02, 
													    new Vector3(0, 0, 29), 
														true);
				}else
				if(m_pBreakLineList.Count >= 3) {
					EffectManager.Instance.CreateEffect(EffectType.BreakDownBG_03, 
													    new Vector3(0, 0, 29), 
														true);
				}
				for(no3 = m_pBreakLineList.Count - 1 ; 0 <= no3 ; no3--) {
					// 横の座標順ループ
					int		consY = m_pBreakLineList[no3];
					if(consY < 0 || m_iMapBlockHeightNum <= consY) {
						continue;
					}

					// 勇気のかけら数取得
					if(m_pBlockClassList != null) {
						int	blockNum = m_pBlockClassList.Count;
						for(no = blockNum - 1 ; 0 <= no ; no--) {
							pBase = m_pBlockClassList[no];
							if(pBase == null) {
								continue;
							}
							blockPos = pBase.GetBlockPos();
							if(blockPos.y == consY + 1) {
								soul += (1 * (pBase.GetLevel() + 1));
							}
						}
					}
					if(m_pFacilityClassList != null) {
						int	facilityNum = m_pFacilityClassList.Count;
						for(no = facilityNum - 1 ; 0 <= no ; no--) {
							pBase = m_pFacilityClassList[no];
							if(pBase == null) {
								continue;
							}
							blockPos = pBase.GetBlockPos();
							if(blockPos.y == consY) {
								if(IsStaircaseFacility(pBase.GetFacilityType()) || IsFacilityDecoType(pBase.GetFacilityType())) {
									pBase.AddDamage(pBase.GetMaxHitPoint(), false, null, false);
								}
							}
						}
					}
				
					// ウォールを壊す
					if(m_pFacilityList[(int)FacilityTypeForCheck.Wall] != null) {
						// Walls on the row are destroyed with full-HP damage, passing true as the
						// second argument, unlike the staircase and decoration damage.
						size = m_pFacilityList[(int)FacilityTypeForCheck.Wall].Count;
						for(no = 0 ; no < size ; no++) {
							pBase = m_pFacilityList[(int)FacilityTypeForCheck.Wall][no];
							if(pBase == null) {
								continue;
							}

							blockPos = pBase.GetBlockPos();
							if(blockPos.y == consY) {
								pBase.AddDamage(pBase.GetMaxHitPoint(), true, null, false);
							}
						}
					}

					// 罠を全部止める
					if(m_pTrapClassList != null) {
						for(no = m_pTrapClassList.Count - 1 ; 0 <= no ; no--) {
							pBase = m_pTrapClassList[no];
							if(pBase == null) {
								continue;
							}
							blockPos = pBase.GetBlockPos();
							if(blockPos.y == consY) {
								pBase.AllStop(true);
							}
						}
					}
					// ブロックデータの位置を落とす
					if(m_pBlockClassList != null) {
						// Block positions above the row drop by one row to match the distance
						// moved during Waiting.
						for(no = m_pBlockClassList.Count - 1 ; 0 <= no ; no--) {
							pBase = m_pBlockClassList[no];
							if(pBase == null) {
								continue;
							}
							blockPos = pBase.GetBlockPos();
							if(blockPos.y > consY) {
								blockPos.y -= 1;
								pBase.SetBlockPos(blockPos);
							}
						}
					}

					// テーブルを一つ下にずらす
					for(no = consY ; no < m_iMapBlockHeightNum - 1; no++) {
						// In the block table, row consY stays and each row from consY + 1 upward
						// takes the row above it, which removes the old row consY + 1. In the
						// facility table, every row from consY upward takes the row above it,
						// which removes the old row consY. The top row of both tables is then
						// emptied.
						if(no < 0 || m_iMapBlockHeightNum <= no) {
							continue;
						}
						for(no2 = 0 ; no2 < m_iMapBlockWidthNum ; no2++) {
							if(no == consY) {
								if(IsBlockStaircaseType((FacilityType)m_iBlockTable[no + 1, no2])) {
									m_iBlockTable[no + 1, no2] = 0x01;
								}
								if(no + 2 < GetWorldBlockHeightNum() &&
									m_iBlockTable[no + 2, no2] != 0x00) {
									m_iBlockTable[no + 1, no2] = m_iBlockTable[no + 2, no2];
								}
							}
							else {
								m_iBlockTable[no, no2] = m_iBlockTable[no + 1, no2];
							}
							m_iFacilityTable[no, no2] = m_iFacilityTable[no + 1, no2];
						}
					}
					for(no2 = 0 ; no2 < m_iMapBlockWidthNum ; no2++) {
						m_iBlockTable[m_iMapBlockHeightNum - 1, no2] = (int)FacilityType.None;
						m_iFacilityTable[m_iMapBlockHeightNum - 1, no2] = (int)FacilityType.None;
					}
					
					// 施設データ位置をさげる
					size = m_pFacilityClassList.Count;
					for(no = 0 ; no < size ; no++) {
						pBase = m_pFacilityClassList[no];
						if(pBase == null) {
							continue;
						}
						blockPos = pBase.GetBlockPos();
						if(blockPos.y > consY) {
							blockPos.y -= 1;
							pBase.SetBlockPos(blockPos);
						}
					}

					// 同時に層を下げる
					for(no = consY ; no < m_iMapBlockWidthNum ; no++) {
						// The ZOC table shifts down the same way from consY. Each row's facility
						// HP is recomputed with breakLine set, so current HP keeps its ratio under
						// the new row's percentage.
						if(no < 0 || m_iMapBlockHeightNum <= no) {
							continue;
						}
						for(no2 = 0 ; no2 < m_iMapBlockWidthNum ; no2++) {
							if(no + 1 < m_iMapBlockHeightNum) {
								m_iZocOutTable[no, no2] = m_iZocOutTable[no + 1, no2];
							}
							else {
								m_iZocOutTable[no, no2] = 0;
							}
						}
						ChangeHP(no, true);
					}
					// All ZOC tiles are rebuilt from the shifted table.
					_CreateZocObject();
					
					// 下げたブロックで止まっていたキャラクターを落とす
					size = charManager.GetCharaCount(CharacterType.All);
					for(no = 0 ; no < size ; no++) {
						chr = charManager.GetChara(CharacterType.All, no);
						if(chr == null) {
							continue;
						}
						if(chr.IsDead()) {
							continue;
						}
						if(chr.IsOnGround() == false) {
							continue;
						}
						if(chr.IsStaircase()) {
							continue;
						}

						// Grounded characters that are not on stairs and are above the row get
						// their cell lowered and are snapped to the new row's top surface.
						blockPos = chr.GetBlockPos();
						if(blockPos.y > consY) {
							blockPos.y -= 1;
							worldPosY = GetBlockPoint2WorldPos(blockPos).y;
							chr.SetBlockPos(blockPos);
							pos = chr.GetPosition();
							pos.y = worldPosY;
							chr.SetPosition(pos);
						}
					}
					
					// 罠を全部下げる
					if(m_pTrapClassList != null) {
						size = m_pTrapClassList.Count;
						for(no = 0 ; no < size ; no++) {
							pBase = m_pTrapClassList[no];
							if(pBase.IsDead()) {
								continue;
							}
							blockPos = pBase.GetBlockPos();
							if(blockPos.y > consY) {
								blockPos.y -= 1;
								pBase.SetBlockPos(blockPos);
							}
						}
					}

					// 魔法を下げる
					size = MagicManager.Instance.GetMagicExecDataNum();
					for(no = 0 ; no < size ; no++) {
						MagicExecInfo	execInfo = MagicManager.Instance.GetMagicExecData(no);
						if(execInfo == null) {
							continue;
						}

						MagicBaseClass	pBaseClass = execInfo.GetMagicBaseClass();
						if(pBaseClass == null) {
							continue;
						}
							
						blockPos = pBaseClass.GetBlockPos();
						if(blockPos.y > consY) {
							blockPos.y -= 1;
							pBaseClass.SetBlockPos(blockPos);
						}
					}
				}

				// Reward: soul = brave point * 0.37 * rows / (m_iMapHeightLength - 1). Brave point
				// 1000, 2 rows and a height of 6 give 1000 * 0.37 * 0.4 = 148, before
				// _GetResourceValue adjusts it.
				soul = 0;
				float		progressRatio = (float)m_pBreakLineList.Count / (float)(this.m_iMapHeightLength - 1);
				soul = (int)(GetBravePoint() * (0.37f * progressRatio));
				soul = _GetResourceValue(soul);
				GlobalVariable.Instance.GetBattleMaterial().AddResource(soul);
				AddBreakLineCount(m_pBreakLineList.Count);
				// Crystals grow with the square of the extra rows. An average of 2.5, 3 rows and a
				// rate of 2 give ceil(2.5 * 4 * 2) = 20, while a single row gives 0.
				m_iGetGarnestone = Mathf.CeilToInt(m_fAllBlockLevelAverage
													* Mathf.Pow(m_pBreakLineList.Count-1, 2)
													* GlobalVariable.Instance.GetBreakRushGarnestone());
				GlobalVariable.Instance.GetBattleMaterial().AddCrystal(m_iGetGarnestone);
				CharacterManager.Instance.SendCharacterAiRenewal(false);			// 停止解除
				CharacterManager.Instance.SendCharacterBreakDownAllStop(false);		// 停止解除
				CharacterManager.Instance.CharacterCorrectionSetting();
				SoundManager.Instance.PlaySE(SE_LIST.EFFECT_STONE, false);
				SetCameraShake(false);
				// 実績の進行
				_SetBreakLineAchievementProgress(m_pBreakLineList.Count);
				// The random magic is placed on the row above the lowest collapsed row (index 0
				// after sorting), at the column of the first request.
				Vector3		pos_itm = GetBlockPoint2WorldPos(m_iBreakPointX, m_pBreakLineList[0] + 1);
				FallRandMagic(pos_itm, m_pBreakLineList.Count);
				

				m_pBreakLineList.Clear();
				m_eBreakBlockEvent = BreakBlockEvent.None;
				}
				break;
		}
	}
	
	/*
	================================================
	MoTo：勇気のかけらを補正する
	引数：iValue 勇気のかけら
	戻値：勇気のかけら
	================================================
	*/
	// 勇気のかけら
	private int	_GetResourceValue(int iValue) {
		int		cnt;
		int		num = 0;
		bool	bRet = false;

		// If the Fortress exists and is dead, and rows 1 to 9 have no occupied cells, the reward
		// becomes whatever fills the resource to its maximum, for example 350 when holding 650 of
		// 1000. Otherwise the value passes through unchanged.
		FacilityBaseClass	pBase = GetFacilityData(FacilityType.Fortress);
		if(pBase != null) {
			bRet = pBase.IsDead();
		}
		if(bRet) {
			for(cnt = 1 ; cnt < GetWorldBlockHeightNum() ; cnt++) {
				num += GetBlockLineCount(cnt);
			}
			if(num == 0) {
				// 勇気のかけら最大値をとる
				int value = (int)GlobalVariable.Instance.GetBattleMaterial().GetResource();
				int	max = (int)GlobalVariable.Instance.GetBattleMaterialMax().GetResource();
				iValue = max - value;
			}
		}

		return iValue;
	}
	
	/*
	================================================
	MoTo：すべてのIUpdate要求
	引数：なし
	戻値：なし
	================================================
	*/
	public void	UpdateAll() {
		// Order: camera, blocks, facilities, then the collapse, so any BreakFacility call made
		// during this frame's facility processing is acted on in the same call.
		UpdateCamera();
		UpdateBlock();
		UpdateFacility();
		UpdateBreakLine();
	}

	/*
	================================================
	MoTo：カメラの処理
	引数：なし
	戻値：なし
	================================================
	*/
	public void	UpdateCamera() {
		if(m_bCameraShake) {
			System.DateTime	nowTime = GlobalVariable.Instance.GetNowTime();
			Vector3 retVec = new Vector3(0, 0, 0);
			// The offset comes from the current millisecond. At 100 ms, anyVal is 400 and 400 *
			// 100 = 40000, so x gets 40000 % 4 = 0 and y gets 40000 % 3 = 1, positive because 100
			// is even; each is then multiplied by ratio and power. Past 500 ms anyVal is negative,
			// and so are the remainders.
			int		anyVal = 500 - nowTime.Millisecond;
			int		anyValReverse = ((nowTime.Millisecond % 2) == 0)?1:-1;
			retVec.x += ((((anyVal * nowTime.Millisecond) % 4) * m_fCameraShakeRatio) * m_fCameraShakePower);
			retVec.y += (((((anyVal * nowTime.Millisecond) % 3) * anyValReverse) * m_fCameraShakeRatio) * m_fCameraShakePower);
			
			m_fCameraShakeRatio += (1.0f / 210.0f);
			if(m_fCameraShakeRatio > 1.5f) {
				m_fCameraShakeRatio = 1.5f;
			}
			// Offsets are applied to the saved base position each call, not accumulated on the
			// current camera position.
			Camera.main.transform.position = m_vCameraShakeBak + retVec;
		}
	}
	
	/*
	================================================
	MoTo：ブロックの処理
	引数：なし
	戻値：なし
	================================================
	*/
	// ブロック更新
	public void	UpdateBlock() {
		if(m_pBlockClassList == null) {
			return;
		}
		for(int cnt = 0 ; cnt < m_pBlockClassList.Count ; cnt++) {
			FacilityBaseClass	pBase = m_pBlockClassList[cnt];
			pBase.Process();
		}
	}

	/*
	================================================
	MoTo：施設の処理
	引数：なし
	戻値：なし
	================================================
	*/
	public void	UpdateFacility() {
		if(m_pFacilityClassList != null) {
			for(int cnt = 0 ; cnt < m_pFacilityClassList.Count ; cnt++) {
				FacilityBaseClass	pBase = m_pFacilityClassList[cnt];
				pBase.Process();
			}
		}
		if(m_pTrapClassList != null) {
			for(int cnt = 0 ; cnt < m_pTrapClassList.Count ; cnt++) {
				FacilityBaseClass	pBase = m_pTrapClassList[cnt];
				pBase.Process();
			}
		}
	}

	/*
	================================================
	MoTo：施設の強化マークを更新
	引数：なし
	戻値：なし
	================================================
	*/
	public void	UpdateFacilityUpgradeIcon() {
		// Refreshes the upgrade and max icons on every facility; traps are not included.
		if(m_pFacilityClassList != null) {
			for(int cnt = 0 ; cnt < m_pFacilityClassList.Count ; cnt++) {
				FacilityBaseClass	pBase = m_pFacilityClassList[cnt];
				pBase.UpdateUpgradeIconObj();
				pBase.UpdateMaxIcon();
			}
		}
	}

	/// <summary>
	/// Applies the speed to facilities only; blocks and traps keep theirs.
	/// </summary>
	public void	SetFacilityAnimSpeed(float fValue) {
		if(m_pFacilityClassList != null) {
			for(int cnt = 0 ; cnt < m_pFacilityClassList.Count ; cnt++) {
				FacilityBaseClass	pBase = m_pFacilityClassList[cnt];
				pBase.SetAnimSpeed(fValue);
			}
		}
	}

	/*
	================================================
	MoTo：施設行動する指示
	引数：bVal		true 停止
	戻値：なし
	================================================
	*/
	public void	SendFacilityAllStop(bool bVal) {
		GameObject	obj;
		string		method;

		// Broadcasts to the FacilityObject root and its children; that root must exist.
		obj = GameObject.Find("FacilityObject");
		method = "inuOnResetAllStop";
		if(bVal == true) {
			method = "inuOnAllStop";
		}
		obj.BroadcastMessage(method);
	}

	/*
	================================================
	MoTo：施設をアップグレード
	引数：oldObject	元の施設
	戻値：なし
	================================================
	*/
	public void	UpgradeFacility(FacilityBaseClass oldObject) {
		// Unregisters the old facility without destroying it, creates and registers a new one from
		// its data, then calls DataTransfer on the new one with the old one. The old object is not
		// destroyed here.
		DeleteFacility(oldObject.gameObject, false);
		FacilityBaseClass	newObject = CreateFacility(oldObject.gameObject);
		newObject.SetGroupMask(1);
		newObject.DataTransfer(oldObject);
	}

	/*
	================================================
	MoTo：建設中の施設情報リストを取得
	引数：なし
	戻値：施設リスト
	================================================
	*/
	public List<FacilityBaseClass>	GetConstructionFacilityList() {
		List<FacilityBaseClass>	faclityBaseList = new List<FacilityBaseClass>();
		// Collects every facility whose IsConstruction() returns false.
		for(int cnt = 0 ; cnt < m_pFacilityClassList.Count ; cnt++) {
			if(m_pFacilityClassList[cnt].IsConstruction() == false) {
				faclityBaseList.Add(m_pFacilityClassList[cnt]);
			}
		}
		return faclityBaseList;
	}

	/*
	================================================
	MoTo：設置対象からZOC
	引数：baseClass	対象施設
	戻値：なし
	================================================
	*/
	public void	CreateAttackZoneZoc(FacilityBaseClass baseClass) {
		// Shows one facility's zone. The facility fills a fresh table, and clones of the ZOC
		// prefab and material form a semi-transparent yellow template. Each marked cell then gets
		// a clone of that template, parented to the facility.
		m_pAttackZoneZocObjectList = new GameObject[m_iMapBlockHeightNum, m_iMapBlockWidthNum];

		int[,]	zocTable = new int[m_iMapBlockHeightNum, m_iMapBlockWidthNum];
		baseClass.CreateAttackZoneZoc(ref zocTable);
		m_pAttackZoneZocSetup.SetZocArea(zocTable);

		// Cloning leaves the main ZOC material's colour unchanged, and the template is kept
		// inactive so it serves only as a source for copies.
		m_pAttackZoneZocPrefabObject = Instantiate(m_pZocPrefabObject) as GameObject;
		m_pAttackZoneZocMaterialObject = Instantiate(m_pZocMaterialObject) as Material;
		m_pAttackZoneZocMaterialObject.color = new Color(1.0f, 1.0f, 0.0f, 0.5125f);
		m_pAttackZoneZocPrefabObject.SetActive(false);
		m_pAttackZoneZocPrefabObject.renderer.material = m_pAttackZoneZocMaterialObject;

		for(int hi = 0 ; hi < m_iMapBlockHeightNum ; hi++) {
			for(int wi = 0 ; wi < m_iMapBlockWidthNum ; wi++) {
				if(m_pAttackZoneZocObjectList[hi, wi] != null) {
					Destroy(m_pAttackZoneZocObjectList[hi, wi].GetComponent<MeshFilter>().mesh);
					Destroy(m_pAttackZoneZocObjectList[hi, wi]);
					m_pAttackZoneZocObjectList[hi, wi] = null;
				}
			}
		}
		// 実際の設置
		for(int hi = 0 ; hi < m_iMapBlockHeightNum ; hi++) {
			for(int wi = 0 ; wi < m_iMapBlockWidthNum ; wi++) {
				if(zocTable[hi, wi] != 0) {
					Vector3	pos = GetBlockPoint2WorldZocPos(wi, hi);
					m_pAttackZoneZocObjectList[hi, wi] =
						Instantiate(m_pAttackZoneZocPrefabObject) as GameObject;
					// The position is set before parenting, so it is taken as a world position and
					// kept when the parent changes.
					m_pAttackZoneZocObjectList[hi, wi].transform.localPosition = pos;
					m_pAttackZoneZocObjectList[hi, wi].transform.parent = baseClass.transform;
					m_pAttackZoneZocObjectList[hi, wi].name = hi.ToString() + "/" + wi.ToString();
					m_pAttackZoneZocObjectList[hi, wi].SetActive(true);
					m_pAttackZoneZocSetup.CreateZOC(wi, hi, m_pAttackZoneZocObjectList[hi, wi]);
				}
			}
		}
	}

	/*
	================================================
	MoTo：設置対象からのZOCを解放
	引数：なし
	戻値：なし
	================================================
	*/
	public void	ReleaseAttackZoneZoc() {
		// Destroys the tiles with their mesh instances, then the cloned template and material. A
		// second call returns early because the array has been set to null.
		if(m_pAttackZoneZocObjectList == null) {
			return;
		}

		for(int hi = 0 ; hi < m_iMapBlockHeightNum ; hi++) {
			for(int wi = 0 ; wi < m_iMapBlockWidthNum ; wi++) {
				if(m_pAttackZoneZocObjectList[hi, wi] != null) {
					Destroy(m_pAttackZoneZocObjectList[hi, wi].GetComponent<MeshFilter>().mesh);
					Destroy(m_pAttackZoneZocObjectList[hi, wi]);
					m_pAttackZoneZocObjectList[hi, wi] = null;
				}
			}
		}
		m_pAttackZoneZocObjectList = null;
		Destroy(m_pAttackZoneZocPrefabObject);
		Destroy(m_pAttackZoneZocMaterialObject);
		m_pAttackZoneZocPrefabObject = null;
		m_pAttackZoneZocMaterialObject = null;
	}

	/*
	================================================
	MoTo：テクスチャーマネージャーを返す
	引数：なし
	戻値：TextureManager
	================================================
	*/
	public TextureManager	GetTextureManager() {
		return m_pTextureManager;
	}

	/*
	================================================
	MoTo：デフォルトのシェーダーを返す
	引数：なし
	戻値：Shader
	================================================
	*/
	public Shader	GetDefaultShader() {
		return m_pDefaultShader;
	}

	/*
	================================================
	MoTo：インフォメーションシェーダーを返す
	引数：なし
	戻値：Shader
	================================================
	*/
	public Shader	GetInfomationShader() {
		return m_pInfomationShader;
	}
	
	/*
	================================================
	MoTo：実績の小隊による階層崩壊：進行を設定する
	引数：iBreakLineMax	崩した階層数
	戻値：なし
	================================================
	*/
	void		_SetBreakLineAchievementProgress(int iBreakLineMax) {
		int	cnt;
		// Progress for the three achievement ids is only ever raised, to the number of rows
		// collapsed in this event.
		for(int type = 42 ; type <= 44 ; type++) {
			cnt = GlobalVariable.Instance.GetPlayerInfo().GetAchievementProgress(type);
			if(cnt < iBreakLineMax) {
				GlobalVariable.Instance.GetPlayerInfo().SetAchievementProgress(type, iBreakLineMax);
			}
		}
	}

	/*
	================================================
	MoTo：集め終わったボタンのタッチ判定
	================================================
	*/
	public void	SetCollectButtonTouch(bool bTouch) {
		if(m_pFacilityClassList == null) {
			return;
		}

		for(int i = 0 ; i < m_pFacilityClassList.Count ; i++) {
			m_pFacilityClassList[i].SetCollectButtonTouch(bTouch);
		}
	}

	public SceneMode	GetSceneMode() {
		return m_eSceneMode;
	}

	public void	AddCacheFacility(FacilityBaseClass pFacilityBase) {
		m_pFacilityCacheList.Add(pFacilityBase);

		// The template is renamed to its type plus two-digit level + 1, for example Fortress03 for
		// level 2, and moved under the cache root.
		pFacilityBase.name = pFacilityBase.GetFacilityType().ToString() + (pFacilityBase.GetLevel() + 1).ToString("d2");
		pFacilityBase.transform.parent = m_pFacilityCacheBaseObj.transform;
	}

	public GameObject	GetCacheFacility(FacilityType eFacilityType, int level) {
		// Matches type and stored level exactly and returns the first match.
		for(int i = 0 ; i < m_pFacilityCacheList.Count ; i++) {
			if(m_pFacilityCacheList[i].GetFacilityType() == eFacilityType
				&& m_pFacilityCacheList[i].GetLevel() == level) {
				return m_pFacilityCacheList[i].gameObject;
			}
		}
		return null;
	}

	/*
	================================================
	Dev：汎用キャッシュ
	================================================
	*/
	public void	AddCacheFacilityItem(string name, GameObject newObject) {
		CacheItem pItem = new CacheItem();
		pItem.Initialize(name, newObject);

		m_pFacilityCacheItemList.Add(pItem);
	}

	public GameObject	GetCacheFacilityItem(string name) {
		GameObject	obj = null;
		// Returns the first object any CacheItem gives back for the name.
		for(int i = 0 ; i < m_pFacilityCacheItemList.Count ; i++) {
			obj = m_pFacilityCacheItemList[i].GetData(name);
			if(obj != null) {
				return obj;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Bands: levels up to 2 give 1, 3 to 5 give 2, 6 and 7 give 3, and 8 to 10 give 4; anything
	/// above 10 keeps the starting value of 1.
	/// </summary>
	private int _GetRainbowBlockID(int iLevel) {
		int		level = 1;
		if(iLevel <= 2) {
			level = 1;
		}else
		if(iLevel <= 5) {
			level = 2;
		}else
		if(iLevel <= 7) {
			level = 3;
		}
		else if(iLevel <= m_iMapBlockHeightNum) {
			level = 4;
		}
		return level;
	}

	/*
	================================================
	MoTo：フォントオブジェクト
	================================================
	*/
	public GameObject GetTimeFontObject() {
		return m_pTimeFontCache;
	}

	public Texture	GetCorrectionIconTexture(int index) {
		// The index is the position in load order; see LoadCorrectionIcon.
		return m_pCorrectionIconTexList[index];
	}

	/*
	================================================
	МоТо：デコエフェクト見る
	================================================
	*/
	public void SetDecoEffect() {
			// Calls SetDecoEffect on every ordinary decoration whose IsDecoEffect is true; special
			// decorations are skipped.
			int	size = GetFacilityDataCount();
			for(int no = 0 ; no < size ; no++) {
				FacilityBaseClass	pBase = GetFacilityData(no);
				if(pBase == null) {
					continue;
				}

				if(IsFacilityDecoType(pBase.GetFacilityType()) == false) {
					continue;
				}

				// スペシャルデコだったらスルー
				if(IsSpDeco(pBase.GetFacilityType())) {
					continue;
				}
	
				if(pBase.IsDecoEffect() == false) {
					continue;
				}

				pBase.SetDecoEffect();
			}
	}
	
	// 初期化時のエフェクト化回避る
	public void InitDecoEffect() {
		{
			// Resets every facility's stats from its level table: maximum and old HP, attack power
			// for attack types, and production value for the two pump types. Every facility type
			// must have an item and level info, since these lookups are used without null checks.
			int	size = GetFacilityDataCount();
			for(int no = 0 ; no < size ; no++) {
				FacilityBaseClass	pBase = GetFacilityData(no);
				if(pBase == null) {
					continue;
				}
				FacilityItem	pItem = FacilityItemManager.Instance.GetItem(pBase.GetFacilityType());
				FacilityLevelInfo	pInfo = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());
				FacilityLevelItem	pLvItem = pInfo.GetItem(pBase.GetLevel());

				pBase.SetMaxHitPoint(pLvItem.GetHP());
				pBase.UpdateOldHp(pLvItem.GetHP());

				if(GetCheckTypeAttackFacility(pBase.GetFacilityType())) {
					pBase.SetAttackPower(pLvItem.GetAttackPoint());
				}

				if(pBase.GetFacilityType() == FacilityType.GoldPomp
					|| pBase.GetFacilityType() == FacilityType.ManaPomp) {
					pBase.SetProductValue(pLvItem.GetPramA());
				}

			}
		}
	}

	/*
	================================================
	MoTo：偶にランダム魔法が機能する
	================================================
	*/
	public void		FallRandMagic(Vector3 vPos, int iBreakNum) {
		MagicType	eType = MagicType.None;

		MagicInfo	pInfo;
		// Magic appears unless GetRandom(0, val) returns 0, with val 5 for one row and 2 for two
		// or more. GetRandom(0, 2) then picks ClockUp on 0 and FreshFlash otherwise. The magic is
		// created only if GetEmployMagic returns info for that type, 5 units below the given point
		// at z 1, and the ZOC display is then hidden.
		int		val = 5;
		if(2 <= iBreakNum) {
			val = 2;
		}
		if(GlobalVariable.Instance.GetRandom(0, val) != 0) {
			int		ret = GlobalVariable.Instance.GetRandom(0, 2);
			if(ret == 0) {
				eType = MagicType.ClockUp;
			}
			else {
				eType = MagicType.FreshFlash;
			}
		}
		if(eType == MagicType.None) {
			return;
		}

		pInfo = MagicManager.Instance.GetEmployMagic(eType);
		if(pInfo != null) {
			vPos.z = 1;
			vPos.y -= 5.0f;
			MagicBaseClass	pBase = MagicManager.Instance.CreateMagic(eType, vPos, -1);
			pBase.InitAttack(null);

			// ZOCを消す
			DispZoc(false);
		}
	}

	// 撤去可能な障害物がちゃんと出来たか（右端の施設がある場合）
	public bool IsRemovalObstacleEnd(FacilityBaseClass pBase, bool bDelete=false) {
		int		no;
		int		posx;
		int		num = 0;
		FacilityType eType;
		// Obstacles at column 20 or less look right (x + 2 and x + 3), others look left (x - 1 and
		// x - 2). With bDelete the result is true unless both of those cells hold removable
		// obstacles; without it, the result is true when the nearer cell does not hold one.
		FacilityBlockPos	blockPos = pBase.GetBlockPos();

		if(bDelete) {
			for(no = 0 ; no < 2 ; no++) {
				posx = blockPos.x + 2 + no;
				if(20 < blockPos.x) {
					posx = blockPos.x - 1 - no;
				}

				eType = GetBlockPosToFacilityType(posx, blockPos.y);
				if(IsRemovalObstacleType(eType)) {
					num++;
				}
			}
			return (num != 2);
		}

		posx = blockPos.x + 2;
		if(20 < blockPos.x) {
			posx = blockPos.x - 1;
		}
		eType = GetBlockPosToFacilityType(posx, blockPos.y);
		if(IsRemovalObstacleType(eType) == false) {
			return true;
		}
		return false;
	}

	// 撤去される移動障害物再作成
	public void ReCreateRemovalObstacle() {
		int				no;
		int				size;
		FacilityBaseClass	pBase;

		size = GetFacilityDataCount();
		// Each removable obstacle with no removable neighbour on its outward side gets the end
		// mesh, and its side's background piece is shown.
		for(no = 0 ; no < size ; no++) {
			pBase = GetFacilityData(no);
			if(IsRemovalObstacleType(pBase.GetFacilityType()) == false) {
				continue;
			}
			if(IsRemovalObstacleEnd(pBase) == false) {
				continue;
			}
			FacilityBlockPos	blockPos = pBase.GetBlockPos();
			CreateRemovalObstacleEnd(pBase);
			RemovalObstacleBg(true, blockPos);
		}
	}

	// 撤去される移動障害物再作成
	public void ReCreateRemovalObstacle(FacilityBaseClass pBase) {
		int				no;
		int				size;
		FacilityBaseClass	pCheckBase;
		FacilityDirection	eDirection = pBase.GetDirection();
		
		// Below level 4, the end mesh goes to the first obstacle of the same direction that passes
		// the two-cell check; at level 4 or above, the side's background piece is hidden instead.
		if(pBase.GetLevel() < 4) {
			size = GetFacilityDataCount();
			for(no = 0 ; no < size ; no++) {
				pCheckBase = GetFacilityData(no);
				if(IsRemovalObstacleType(pCheckBase.GetFacilityType()) == false) {
					continue;
				}
				if(eDirection != pCheckBase.GetDirection()) {
					continue;
				}
				if(IsRemovalObstacleEnd(pCheckBase, true) == false) {
					continue;
				}
				CreateRemovalObstacleEnd(pCheckBase);
				break;
			}
		}
		else {
			RemovalObstacleBg(false, pBase.GetBlockPos());
		}
	}

	// 撤去オブジェクトを描画
	public void CreateRemovalObstacleEnd(FacilityBaseClass pBase) {
		GameObject	leftObj = pBase.gameObject;
		// Swaps the chr_skin child's mesh and hides the children tree00, tree01 and so on up to
		// the first missing number.
		Mesh		leftMesh = Resources.Load("design/bg/facilities/bdg_syougaibutu_01_1", typeof(Mesh)) as Mesh;
		leftObj.transform.FindChild("chr_skin").GetComponent<MeshFilter>().mesh = leftMesh;
		for(int i = 0 ; ; i++) {
			if(leftObj.transform.FindChild("chr_skin/tree" + i.ToString("d2"))) {
				leftObj.transform.FindChild("chr_skin/tree" + i.ToString("d2")).gameObject.SetActive(false);
			}
			else {
				break;
			}
		}

	}

	// 撤去障害物倒れてる背景表示
	private void RemovalObstacleBg(bool bFlag, FacilityBlockPos pBlock) {
		string	paceName = string.Empty;

		// Columns above 20 use the right side's piece and the others the left side's; nothing
		// happens if no bg object exists.
		if(20 < pBlock.x) {
			paceName = "SideR";
		}else {
			paceName = "SideL";
		}
		GameObject bgObj = GameObject.Find("bg");
		if(bgObj) {
			bgObj.transform.FindChild(paceName + "/bdg_RemovalObstacle_01").gameObject.SetActive(bFlag);
		}
	}

	// 撤去の障害物があるブロックの映像変える
	public void BlockOnRemovalObstacle() {
		int				no;
		int				size;
		FacilityType	eType;
		FacilityBlockPos	blockPos;
		FacilityBaseClass	pBase;

		// Row-0 blocks with an obstacle-type facility over any of their cells get the ground0x_01
		// material.
		size = GetBlockDataCount();
		for(no = 0 ; no < size ; no++) {
			pBase = GetBlockData(no);
			blockPos = pBase.GetBlockPos();

			if(pBase == null) {
				continue;
			}
			if(blockPos.y != 0x00) {
				continue;
			}

			for(int i = 0 ; i < pBase.GetBlockSize() ; i++) {
				eType = GetBlockPosToFacilityType(blockPos.x + i, blockPos.y);
				if(IsFacilityObstacleType(eType)) {
					Material	material = Resources.Load("design/bg/block/Materials/ground0x_01", typeof(Material)) as Material;
					pBase.transform.FindChild("chr_skin").gameObject.GetComponent<MeshRenderer>().renderer.material = material;
					break;
				}
			}
		}
	}

	// 撤去の障害物があるブロックの映像変える
	public void BlockOnRemovalObstacle(FacilityBaseClass pRemovalBase) {
		int				no;
		int				size;
		FacilityBlockPos	blockPos;
		FacilityBaseClass	pBase;

		// Gives the ground01_01 material to the row-0 block starting at the obstacle's column;
		// only the first such block is changed.
		size = GetBlockDataCount();
		for(no = 0 ; no < size ; no++) {
			pBase = GetBlockData(no);
			blockPos = pBase.GetBlockPos();
			if(pBase == null) {
				continue;
			}
			if(blockPos.y != 0x00) {
				continue;
			}

			if(blockPos.x != pRemovalBase.GetBlockPos().x) {
				continue;
			}
			
			Material	material;
			material = Resources.Load("design/bg/block/Materials/ground01_01", typeof(Material)) as Material;
			pBase.transform.FindChild("chr_skin").gameObject.GetComponent<MeshRenderer>().renderer.material = material;
			break;
		}
	}
	
	/*
	================================================
	МоТо：崩した階層情報
	================================================
	*/
	public	void	InitBreakLineCount() {
		m_iBreakLineCount = 0;
	}
	/// <summary>
	/// Called from the collapse End step with that event's row count.
	/// </summary>
	public	void	AddBreakLineCount(int iValue) {
		m_iBreakLineCount += iValue;
	}
	public	int		GetBreakLineCount() {
		return m_iBreakLineCount;
	}
}
