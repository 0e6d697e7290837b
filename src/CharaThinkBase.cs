//==========================================================================
// NAME: CharaThinkBase.cs
//
// DESC: キャラクター思考処理のベース処理.
//==========================================================================
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Plans a character's movement on the block grid as a queue of actions whose front entry is the
/// one being carried out. InitThinkStatus with arguments must run first, since it caches the
/// manager singletons and the priority tables that every other method reads. The parameterless
/// InitThinkStatus refills the queue. In wander-around mode it idles near a centre block. In worker
/// mode it goes to the attack object or roams. Otherwise it scans up to five priority slots for the
/// nearest reachable target. _CreateWaliLine builds routes across floors through stairs, and the
/// random walkers fill the queue when no target is reachable.
/// </summary>
public class CharaThinkBase : MonoBehaviour
{
	//=============================================================
	// プライベート変数
	//=============================================================
	private		CharacterManager		m_pCharaMng = null;			// キャラクター管理クラス
	private		MapManager				m_pMapMng = null;			// マップ管理クラス
	private		GlobalVariable			m_pGlobalValMng = null;		// グローバル管理クラス
	/// <summary>
	/// Index of the priority slot whose target was adopted; IsTargetFacility treats AI_Priority.Max
	/// as having no target plan.
	/// </summary>
	private		AI_Priority				m_eAiPriority;
	private		CharaBaseClass			m_pCharaBaseClass = null;
	/// <summary>
	/// Pending actions, with entry 0 the one being carried out. GetAction reads it, SetNextAction
	/// drops it, and each planner clears and refills it.
	/// </summary>
	private		List<_ACTION_VALUE_>	m_pActionList = null;
	/// <summary>
	/// Copy of the queue taken around each rebuild; the methods here only write it.
	/// </summary>
	private		List<_ACTION_VALUE_>	m_pActionListBack = null;
	private		ModelBase				m_pSelectObject = null;			// ターゲットのオブジェクト
	/// <summary>
	/// Facility kind per priority slot, read as FacilityTypeForCheck. The slot loop reads indices 0
	/// to 4, so this table and the C table need at least five entries. A slot whose entry here is
	/// not None is a facility slot even if its C entry is set.
	/// </summary>
	private		int[]					m_iAiParam_F = null;
	/// <summary>
	/// Character kind per priority slot, consulted only when that slot's F entry is None.
	/// </summary>
	private		int[]					m_iAiParam_C = null;
	/// <summary>
	/// Facility kind of the last adopted plan; when the plan targets a character this is None. The
	/// IsTarget methods match against it.
	/// </summary>
	private		FacilityTypeForCheck	m_eNowAiParam_F;
	/// <summary>
	/// Character kind of the last adopted plan; CHR_NONE when the plan targets a facility.
	/// </summary>
	private		CharacterType			m_eNowAiParam_C;
	/// <summary>
	/// Set after a route toward a fixed block is built. In wander mode the next think uses it to
	/// check arrival at the centre block, and it is cleared once the character stands there.
	/// </summary>
	private		bool					m_bRePosition = false;
	private		bool					m_bWalkAroundMode = false;		// 移動範囲の狭制モード
	/// <summary>
	/// Centre block of wander-around mode; moves are picked one or two cells from its x, on its
	/// row.
	/// </summary>
	private		FacilityBlockPos		m_sWalkAroundPos;
	/// <summary>
	/// Set by InitWorkerMode. While set, each think goes to the attack object or roams, and
	/// _CreateWaliLine lets wall facilities be walked through.
	/// </summary>
	private		bool					m_bWorkerMode = false;
	/// <summary>
	/// Counts consecutive thinks whose best route ends where a non-recovery character already
	/// stands. Once it reaches 3, such routes are no longer adopted. It is reset when a route leads
	/// elsewhere and by _CreateRandomWalk.
	/// </summary>
	private		int						m_iSameCount = 0;


	//=============================================================
	// AI決済用enum
	//=============================================================
	private		enum AiKaidanModeType : int
	{
		/// <summary>
		/// Route modes of _CreateWaliLine: same floor, climbing, descending, and a final descent
		/// that ends the search after one more stair.
		/// </summary>
		AI_KAIDAN_NONE = 0,
		AI_KAIDAN_UP,
		AI_KAIDAN_DOWN,
		AI_KAIDAN_DOWN_END,
	};


	//=============================================================
	/**
	 * @fn		InitThinkStatus()
	 * 
	 *			引数:
	 *			戻値:
	 * 
	 * @breaf	コンポーネントの初期化.
	 */
	//=============================================================
	public	void	InitThinkStatus( CharaBaseClass baseClass, int[] iAiParam_F, int[] iAiParam_C )
	{
		// 初期化
		m_pCharaMng		= CharacterManager.Instance;
		m_pMapMng		= MapManager.Instance;
		m_pGlobalValMng	= GlobalVariable.Instance;
		m_pCharaBaseClass = baseClass;
		m_iAiParam_F	= iAiParam_F;
		m_iAiParam_C	= iAiParam_C;
		// A fresh empty list drops any queued actions, so the first GetAction runs a think.
		m_pActionList = null;
		m_pActionList = new List<_ACTION_VALUE_>();
		m_pActionListBack = null;
		// Only wander mode is reset here; worker mode and the repositioning flag keep their
		// values.
		m_bWalkAroundMode = false;
	}


	//=============================================================
	/**
	 * @fn		InitWalkAroundStatus()
	 * 
	 *			引数:
	 *			    FacilityBlockPos pos			移動範囲の中心位置
	 * 
	 *			戻値:
	 * 
	 * @breaf	移動範囲の狭制モードの初期化.
	 */
	//=============================================================
	public	void	InitWalkAroundStatus( FacilityBlockPos pos )
	{
		// The first call only switches wander mode on and stores the centre, so the next think
		// starts wandering around it from wherever the character is. A later call, made with the
		// mode already on, also routes the character to the new centre.
		int	iCount = 0;
		FacilityBlockPos sPos;
		Vector3 vMin = new Vector3( 0, 0, 0 );

		// 移動範囲の狭制モードのセット
		if( m_bWalkAroundMode == true )
		{
			// 自身の位置の取得
			if( m_pMapMng.GetWorldPos2BlockPoint( m_pCharaBaseClass.GetPosition(), false, vMin, out sPos ) == false )
			{
				return;
			}
			// Same one-row adjustment that InitThinkStatus applies to the converted position, so
			// the route starts on the row the planner works with.
			sPos.y--;

			// 現在の経路のバックアップを行う.
			m_pActionListBack = new List<_ACTION_VALUE_>( m_pActionList );

			// パスのクリアーを行い、新しく作成する.
			_ACTION_VALUE_ nowAction = m_pActionList[0];
			// Needs at least one queued action. A Walk or Wait is dropped. Any other current
			// action, such as a stair move, is kept as entry 0 with the rest removed, so the move
			// under way finishes before the new route.
			if( nowAction.m_eParam == CharaThinkState.Wait ||
				nowAction.m_eParam == CharaThinkState.Walk )
			{
				m_pActionList.Clear();
			}
			else
			{
				iCount = m_pActionList.Count;
				if( 1 < iCount )
				{
					m_pActionList.RemoveRange( 1, iCount - 1 );
				}
			}
			// Appends the route with stairs allowed and the target not treated as a wall. On
			// success the repositioning flag makes the next think confirm arrival at the centre.
			if( _CreateWaliLine( sPos, pos, true, false, ref iCount, ref m_pActionList) == true )
			{
				m_bRePosition = true;
			}
		}

		m_bWalkAroundMode = true;
		m_sWalkAroundPos = pos;
	}


	//=============================================================
	/**
	 * @fn		InitWorkerMode()
	 * 
	 *			引数:
	 * 
	 *			戻値:
	 * 
	 * @breaf	設置施設モードをセットします。
	 */
	//=============================================================
	public	void	InitWorkerMode( FacilityBaseClass facilityBase )
	{
		int	iCount = 0;

		// パスのクリアーを行い、新しく作成する.
		m_pActionList.Clear();
		// Set before planning because _CreateWaliLine reads worker mode and then ignores wall
		// facilities on the way.
		m_bWorkerMode = true;
		// The && stops a null facility before GetBlockPos is called; a null or unreachable
		// facility falls through to random roaming.
		if( facilityBase != null && _CreateWaliLine( m_pCharaBaseClass.GetBlockPos(), facilityBase.GetBlockPos(), true, false, ref iCount, ref m_pActionList ) == true )
		{
			m_bRePosition = true;
			m_pSelectObject = facilityBase;
		}
		else
		{
			// 正しい位置を指定していないので、ランダムで行動を決定する。
			m_pActionList.Clear();
			_CreateRandomWalk( m_pCharaBaseClass.GetBlockPos(), ref m_pActionList );
		}
	}


	//=============================================================
	/**
	 * @fn		InitThinkStatus()
	 * 
	 *			引数:
	 *			戻値:
	 * 
	 * @breaf	次の行動決定.
	 */
	//=============================================================
	public	bool	InitThinkStatus()
	{
		// 位置取得用ワールド座標情報
		Vector3 vMin = new Vector3( 0, 0, 0 );
		// Replaces the queue with the next plan. Returns true whenever worker mode is on and
		// whenever a target route is adopted. Returns false after a wander move or a fallback
		// random walk. It also returns false when the character's block can't be found, leaving
		// the queue unchanged.
		FacilityBlockPos sPos;
		int		i, j;
		int		iNum;
		int		iTempCount;
		int		iLastNum = 0;
		int		iLeftEdge;
		int		iRightEdge;
		List<ModelBase>			sTempList = new List<ModelBase>();
		List<_ACTION_VALUE_>	sTempActionList = new List<_ACTION_VALUE_>();
		List<_ACTION_VALUE_>	sKeepActionList = null;
		FacilityTypeForCheck	eFType	= new FacilityTypeForCheck();
		CharacterType			eMode	= new CharacterType();
		// 施設情報があるか
		FacilityBlockPos		sAiPos;
		FacilityBaseClass		pFacilityBase;
		CharaBaseClass			pCharaBase;
		ModelBase				pTempObject;

		eFType	= FacilityTypeForCheck.None;
		eMode	= CharacterType.CHR_NONE;

		// 初期化処理.
		m_pGlobalValMng.DebugOutput( "SetNextAction - " + m_pCharaBaseClass.gameObject.name );
		m_pGlobalValMng.DebugOutput( UnityEngine.StackTraceUtility.ExtractStackTrace() );

		// 自身の位置の取得
		if( m_pMapMng.GetWorldPos2BlockPoint( m_pCharaBaseClass.GetPosition(), false, vMin, out sPos ) == false )
		{
			return false;
		}
		// Guarded so that row 0 stays 0.
		if( 0 < sPos.y )
		{
			sPos.y--;
		}

		// 自身の行動可能範囲の取得
		m_pMapMng.GetBlockEdgePos( sPos, false, m_pCharaBaseClass.IsSkyMode(), out iLeftEdge, out iRightEdge );

		// The edges just read bound the stretch of this row the character can walk; without stair
		// priority, only targets inside it become candidates. j is the first slot scanned, and the
		// second pass starts at 1.
		j = 0;

		// 移動範囲の狭制モード時の行動指針決定.
		if( m_bWalkAroundMode == true )
		{
			// マップの高さが変わっていたら再計算
			if( m_bRePosition == true )
			{
				// 地形が変わっているので再計算を行う。
				if( sPos.x != m_sWalkAroundPos.x ||
					sPos.y != m_sWalkAroundPos.y )
				{
					// パスのクリアーを行い、新しく作成する.
					m_pActionListBack = new List<_ACTION_VALUE_>( m_pActionList );
					// Not yet on the centre block, so the route is rebuilt from here and the think
					// ends. The flag stays set, so the arrival check repeats on the next think.
					m_pActionList.Clear();
					if( _CreateWaliLine( sPos, m_sWalkAroundPos, true, false, ref iLastNum, ref m_pActionList) == true )
					{
						m_bRePosition = true;
					}
					return false;
				}
				else
				{
					m_bRePosition = false;
				}
			}

			// 現在の位置からランダムで行動を決定する.
			_CreateAraoundWalk( sPos, ref m_pActionList );
			// On the centre block, or with no route pending, a short wander move or a pause is
			// queued.
			m_pActionListBack = new List<_ACTION_VALUE_>( m_pActionList );
			return false;
		}


		// Whether candidates on other floors count; false limits the scan to the reachable stretch
		// of the current row.
		bool bStairsPriority = m_pCharaBaseClass.IsStairsPriority();

	TagRetryAI:;

		// Number of priority slots scanned.
		iTempCount = 5;

		// 設置施設モードの場合には、特別処理を行う。
		// 戻り位置指示できるのも、設置施設モードだったら認められる。
		if( m_bWorkerMode == true )
		{
			// 攻撃できるターゲットがいたら、そこに向かう
			if( m_pCharaBaseClass.GetAttackObj() != null )
			{
				// 現在の経路のバックアップを行う.
				m_pActionListBack = new List<_ACTION_VALUE_>( m_pActionList );

				// パスのクリアー
				m_pActionList.Clear();
				// The attack object is routed to with stairs allowed. If no route exists, the code
				// falls through to roaming, which also runs when there is no attack object.
				if( _CreateWaliLine( m_pCharaBaseClass.GetBlockPos(), m_pCharaBaseClass.GetAttackObj().GetBlockPos(), true, false, ref iLastNum, ref m_pActionList ) == true )
				{
					// 再計算要請フラグを立てる
					m_bRePosition = true;
					m_pSelectObject = m_pCharaBaseClass.GetAttackObj();
					return true;
				}
			}

			// 無かったら、ランダムで徘徊する
			m_pActionList.Clear();
			// Worker mode never reaches the slot scan.
			_CreateRandomWalk( m_pCharaBaseClass.GetBlockPos(), ref m_pActionList );
			return true;
		}

		// Up to five priority slots are checked in order, and the first slot with a reachable
		// target wins. A slot is a facility when its F entry is not None; otherwise it
		// is a character when its C entry is not CHR_NONE. The index i becomes m_eAiPriority.
		for( i = j; i < iTempCount; i++ )
		{
			iNum = 0;

			// 検索対象を見つけ出す.
			if( m_iAiParam_F[ i ] != (int)FacilityTypeForCheck.None )
			{
				// 施設
				iNum = m_pMapMng.GetFacilityNum( (FacilityTypeForCheck)m_iAiParam_F[ i ] );
			}
			else if( m_iAiParam_C[ i ] != (int)CharacterType.CHR_NONE )
			{
				// キャラ
				iNum = m_pCharaMng.GetCharaCount( (CharacterType)m_iAiParam_C[ i ] );
			}

			// Slots with no instances of their kind, or with both table entries unset, are
			// skipped.
			if( 0 < iNum )
			{
			// Re-entered once for slot 0 when the same-floor filter left nothing.
			TagRetry:;

				// 検索対象の有無計算を行う.
				int		iNear = 65535;
				int		iNearCount = 65535;

				sTempList.Clear();

				for( int n = 0; n < iNum; n++ )
				{
					if( m_iAiParam_F[ i ] != (int)FacilityTypeForCheck.None )
					{
						// 施設処理.
						pFacilityBase = m_pMapMng.GetFacilityItem( (FacilityTypeForCheck)m_iAiParam_F[ i ], n );

						// 生きているかのチェック
						if( pFacilityBase.IsDead() == true )
						{
							continue;
						}

						// Facilities with the character's own group mask are never targets.
						if( m_pCharaBaseClass.GetGroupMask() == pFacilityBase.GetGroupMask() )
						{
							continue;
						}

						sAiPos = pFacilityBase.GetBlockPos();
						pTempObject = pFacilityBase;
					}
					else
					{
						// キャラ処理.
						pCharaBase = m_pCharaMng.GetChara( (CharacterType)m_iAiParam_C[ i ], n );

						if( m_pCharaBaseClass == pCharaBase )
						{
							continue;
						}

						// 生きているかのチェック
						if( pCharaBase.IsDead() == true )
						{
							continue;
						}

						// Attackers skip characters of their own group. Recovery types take only
						// same-group characters that are not recovery types themselves.
						if( m_pCharaBaseClass.IsRecoveryType() == false )
						{
							// 攻撃型なんだから、グループの違いをみないといかん
							if( m_pCharaBaseClass.GetGroupMask() == pCharaBase.GetGroupMask() )
							{
								continue;
							}
						}
						else
						{
							// 回復型なんだから、グループの違いをみないといかん
							if( m_pCharaBaseClass.GetGroupMask() != pCharaBase.GetGroupMask() )
							{
								continue;
							}

							// 回復型同士では、回復出来ないのでチェックが要る
							if( pCharaBase.IsRecoveryType() == true )
							{
								continue;
							}
						}

						pCharaBase.CulcBlockPos( out sAiPos );
						pTempObject = pCharaBase;
					}

					// A block coordinate of 65535 means the target has no grid position, so it is
					// skipped.
					if( sAiPos.x == 65535 ||
						sAiPos.y == 65535 )
					{
						continue;
					}

					// Candidates are collected with CulcBlockPos for characters, but routes below
					// use GetBlockPos.
					if( bStairsPriority == false )
					{
						if( sAiPos.y == sPos.y &&
							iLeftEdge <= sAiPos.x && sAiPos.x <= iRightEdge )
						{
							sTempList.Add( pTempObject );
						}
					}
					else
					{
						sTempList.Add( pTempObject );
					}
				}

				// 同じ階層ブロックにターゲットがなければ、bStairsPriority = true で再検査をしてみる.
				if( bStairsPriority == false && i == 0 && sTempList.Count == 0 )
				{
					// Only slot 0 gets this retry, so a first-choice target on another floor can
					// still be found when the character prefers its own floor.
					bStairsPriority = true;
					goto TagRetry;
				}

				// From here iNum counts the filtered candidates, not all instances.
				iNum = sTempList.Count;

				for( int n = 0; n < iNum; n++ )
				{
					bool bEndPositionWall = false;
					// 思考用型.
					iLastNum = 0;
					sTempActionList.Clear();
					sAiPos.x = 65535;
					sAiPos.y = 65535;
					if( m_iAiParam_F[ i ] != (int)FacilityTypeForCheck.None )
					{
						// 施設経路探索.
						pFacilityBase = (FacilityBaseClass)sTempList[ n ];
						sAiPos = pFacilityBase.GetBlockPos();
						// A wall target lets the route's last cell be a wall facility.
						bEndPositionWall = pFacilityBase.IsWallObject();
					}
					else
					{
						// キャラ経路探索.
						pCharaBase = (CharaBaseClass)sTempList[ n ];
						sAiPos = pCharaBase.GetBlockPos();
					}

					// 目的物に到着できるか.
					if( true == _CreateWaliLine( sPos, sAiPos, bStairsPriority, bEndPositionWall, ref iLastNum, ref sTempActionList) )
					{
						// The strict comparison keeps the earlier candidate on ties. For example,
						// step counts 7, 5, 5 pick the second candidate, with iNearCount 5.
						if( iNearCount > iLastNum )
						{
							iNear = n;
							iNearCount = iLastNum;

							// 行動も記録しておく
							sKeepActionList = new List<_ACTION_VALUE_>( sTempActionList );

							// 状態も格納しておく.
							if( m_iAiParam_F[ i ] != (int)FacilityTypeForCheck.None )
							{
								eFType = (FacilityTypeForCheck)m_iAiParam_F[ i ];
								eMode = CharacterType.CHR_NONE;
							}
							else
							{
								eFType = FacilityTypeForCheck.None;
								eMode = (CharacterType)m_iAiParam_C[ i ];
							}
						}
					}
				}
				
				// ゴールしてしまったら処理修正を行う.
				if( iNear != 65535 )
				{
					_ACTION_VALUE_ actValue;
					FacilityBlockPos startPos = new FacilityBlockPos( 65535, 65535 );
					// 自分の座標ゲット.
					m_pCharaBaseClass.CulcBlockPos( out startPos );

					// 目的地の座標ゲット。
					actValue = sKeepActionList[ sKeepActionList.Count - 1 ];
					// The goal is the position of the last action in the best route, compared with
					// the character's own block just computed.
					FacilityBlockPos addPos = actValue.m_sPos;
					
					// After three thinks in a row whose route ended at the start, a route is no
					// longer adopted and the scan moves on to the next slot.
					if( m_iSameCount < 3 )
					{
						m_pActionList.Clear();
						m_pActionList = new List<_ACTION_VALUE_>( sKeepActionList );
						m_pActionListBack = new List<_ACTION_VALUE_>( m_pActionList );
						sKeepActionList.Clear();
						sKeepActionList = null;
						m_eAiPriority = (AI_Priority)i;
						m_eNowAiParam_F = eFType;
						m_eNowAiParam_C = eMode;

						// 出発点と目的地が同じだった場合に処理.
						if( startPos == addPos )
						{
							// The character is already at the goal. A recovery type waits in place
							// for GetRandom(1, 3) times 30. Any other character keeps the route,
							// counts the repeat and calls WalkCheckThink.
							if( m_pCharaBaseClass.IsRecoveryType() == true )
							{
								actValue = new _ACTION_VALUE_();
								actValue.m_eParam = CharaThinkState.Wait;
								actValue.m_iTime = m_pGlobalValMng.GetRandom( 1, 3, "318" ) * 30;
								sKeepActionList = new List<_ACTION_VALUE_>();
								sKeepActionList.Add( actValue );
								m_pActionList.Clear();
								m_pActionList = new List<_ACTION_VALUE_>( sKeepActionList );
								m_pActionListBack = new List<_ACTION_VALUE_>( m_pActionList );
								sKeepActionList.Clear();
								sKeepActionList = null;
								m_eAiPriority = (AI_Priority)i;
								m_eNowAiParam_F = eFType;
								m_eNowAiParam_C = eMode;
								return true;
							}
							else
							{
								m_iSameCount++;
								m_pCharaBaseClass.WalkCheckThink();
							}
						}
						else
						{
							m_iSameCount = 0;
						}
						return true;
					}
				}

				// Undoes the slot-0 retry's promotion when the character itself doesn't prefer
				// stairs, so later slots filter to the current floor again.
				if( i == 0 && m_pCharaBaseClass.IsStairsPriority() == false )
				{
					bStairsPriority = m_pCharaBaseClass.IsStairsPriority();
				}
			}
		}

		// 経路探索が出来なかった場所が、迷路行為を拒否する場所だったら、拒否を解除する。
		if( bStairsPriority == false )
		{
			// No slot gave an adopted route under the floor filter, so every slot from 1 is
			// scanned again with all candidates allowed. Characters that prefer stairs go straight
			// to roaming.
			bStairsPriority = true;
			j = 1;
			goto TagRetryAI;
		}

		// チェック処理が終わっても、ターゲットが見つからない場合には、ランダムで経路を移動する.
		// パスのクリアーを行い、新しく作成する.
		m_pActionList.Clear();
		// As a last resort, a random walk from the character's block is queued and false is
		// returned.
		_CreateRandomWalk( sPos, ref m_pActionList );
		m_pActionListBack = new List<_ACTION_VALUE_>( m_pActionList );
		return false;
	}


	//=============================================================
	/**
	 * @fn		CreateWalk()
	 * 
	 *			引数:
	 * 
	 *			戻値:
	 * 
	 * @breaf	ウォーク行動を作成する
	 */
	//=============================================================
	public	void	CreateWalk( FacilityBlockPos pos )
	{
		// Backs up the queue and replaces it with a single Walk to the given block, with no route
		// check.
		m_pActionListBack = new List<_ACTION_VALUE_>( m_pActionList );
		m_pActionList.Clear();
		_ACTION_VALUE_ addPos;

		addPos = new _ACTION_VALUE_();
		addPos.m_eParam = CharaThinkState.Walk;
		addPos.m_sPos = pos;
		m_pActionList.Add( addPos );
	}




	//----------------------------------------------------------------------------------
	// プライベート関数
	//----------------------------------------------------------------------------------
	//=============================================================
	/**
	 * @fn		_CreateWaliLine()
	 *			引数:
	 *			    FacilityBlockPos nowPos					現在の位置
	 *			    FacilityBlockPos targetPos				目的地
	 *			    bool bStairsPriority					優先順位があれば登ることを優先する
	 *			    bool bTargetWall						目的地が壁か
	 *			    int& iCount								何順かかったか
	 *			    List<_ACTION_VALUE_>& pActionList		行動結果
	 * 
	 *			戻値:
	 *			    bool									到着できるか
	 * 
	 * @breaf	経路探索用計算ラインを計算する
	 */
	//=============================================================
	private	bool	_CreateWaliLine( FacilityBlockPos nowPos, FacilityBlockPos targetPos, bool bStairsPriority, bool bTargetWall, ref int iCount, ref List<_ACTION_VALUE_> pActionList )
	{
		// Appends a route from nowPos to targetPos to pActionList, adds its cost to iCount, and
		// returns true when a route was built. Descents take the nearest down-stair on the current
		// walkable stretch and repeat from its landing. A climb is searched from the target
		// downward, then reversed, and each down-stair becomes an up-stair. Entries already in the
		// list stay in front.
		int i;
		int iDataCount;
		int iLeftEdge;
		int iRightEdge;
		int iPointX;
		int iPointY;
		bool bGoal;

		AiKaidanModeType	eRoute = new AiKaidanModeType();	// 登り
		FacilityBlockPos	sTempPos = nowPos;
		FacilityBlockPos	sTempTargetPos = targetPos;

		bGoal = false;
		// bGoal is true only for non-flying characters that are neither in worker mode nor
		// enemies. It makes wall facilities block the same-floor walk and is passed to
		// GetBlockEdgePos.
		if( m_pCharaBaseClass.GetSkyMode() != CharaGaitType.Fly )
		{
			bGoal = true;
		}

		// どうせ何処でも行進できるので、構造物はすり抜ける
		if( m_bWorkerMode == true )
		{
			bGoal = false;
		}

		if( m_pCharaBaseClass.GetCharacterMode() == CharacterMode.Enemy )
		{
			bGoal = false;
		}

		eRoute = AiKaidanModeType.AI_KAIDAN_NONE;

		// 現在の位置、目的の位置探索.
		if( nowPos.y < targetPos.y )
		{
			// 登る必要がある為、登れるかを確認.
			bool	bMoveAbove = false;		// 少しでも動けるか.

			// 登る処理.
			eRoute = AiKaidanModeType.AI_KAIDAN_UP;
			// まずは上に行くかどうかのチェックを行う。
			for( i = nowPos.x; i < targetPos.x; i++ )
			{
				// チェック.
				int iBlockKind	= (int)m_pMapMng.GetBlockPosToBlockType( i, nowPos.y );
				// A smaller start y means climbing. This loop looks for an open block with nothing
				// to stand on in the start row, from nowPos.x up to one before targetPos.x; when
				// nowPos.x is not below targetPos.x, it doesn't run.
				bool bStand		= m_pMapMng.IsBlockPosToStandBlock( i, nowPos.y );
				if( iBlockKind == 0 &&
					bStand == false )
				{
					// 下が空いている場合にはチェックは抜ける.
					bMoveAbove = true;
					break;
				}
			}
			// Without such a gap the ends are swapped, so the climb is searched as a descent from
			// the target; sTempPos and sTempTargetPos keep the real ends.
			if( bMoveAbove == false )
			{
				FacilityBlockPos sTemp = nowPos;
				nowPos = targetPos;
				targetPos = sTemp;
			}
		}
		else if( nowPos.y > targetPos.y )
		{
			// 降りる処理.
			eRoute = AiKaidanModeType.AI_KAIDAN_DOWN;
		}

	// Each pass either finishes on the target row or takes one more stair down.
	TagRetry:;

		if( targetPos.y == nowPos.y )
		{
			// 現在の階層と目的地の階層が、同じ階層になった.
			// X座標を確認し、通路がつながっているかを見ていく.
			bool bWalk = true;
			// Both ends are counted: walking from x 3 to x 7 checks 5 cells, which is also the
			// cost added on success.
			iDataCount = (int)Mathf.Abs( targetPos.x - nowPos.x ) + 1;

			// 空を飛ぶ場合には、マップ上の問題は無い.
			if( m_pCharaBaseClass.IsSkyMode() == false )
			{
				// 通路がつながっているかを見る.
				for( i = 0; i < iDataCount; i++ )
				{
					// Characters with IsSkyMode true skip this check.
					iPointX = Mathf.Min( targetPos.x, nowPos.x ) + i;
					iPointY = nowPos.y;
					// A block type of 0 blocks the walk. So does a wall facility, when bGoal is
					// set and the target isn't itself a wall.
					if( (int)m_pMapMng.GetBlockPosToBlockType( iPointX, iPointY ) == 0 ||
						(bGoal == true && bTargetWall == false && m_pMapMng.IsFacilityWallType( iPointX, iPointY ) == true ) )
					{
						// 壁があるので移動失敗.
						bWalk = false;
						break;
					}
				}
			}
			if( bWalk == true )
			{
				// A swapped climb has to be turned back into climbing order before the final walk
				// is appended.
				if( eRoute == AiKaidanModeType.AI_KAIDAN_UP )
				{
					_ACTION_VALUE_ sActionValue;
					FacilityBlockPos sKeepPos;
					List<_ACTION_VALUE_> sWorkList;
					
					// リストを逆転させる。
					pActionList.Reverse();
					// Reversal puts the stairs found from the target into climbing order; the real
					// ends are restored below.
					sWorkList = new List<_ACTION_VALUE_>( pActionList );
					pActionList.Clear();

					nowPos = sTempPos;
					targetPos = sTempTargetPos;

					// 目的位置をタッチした場合の補正計算を正しく行う.
					for( i = 0; i < sWorkList.Count - 1; i++ )
					{
						_ACTION_VALUE_ saveActionValue = new _ACTION_VALUE_();
						// Each down-stair entry holds its landing, and it becomes a Walk to that
						// landing plus the matching up-stair back to the stair's top. For example,
						// a left-down stair starting at (5,3) lands at (4,2), so it becomes Walk
						// to (4,2) then StaircaseLeftUp to (5,3). Walk entries are dropped, and
						// the last entry isn't visited.
						sActionValue = sWorkList[ i ];
						sKeepPos = sActionValue.m_sPos;

						// 左下の場合
						if( sActionValue.m_eParam == CharaThinkState.Walk )
						{
							// 歩いてくるだけだったら、何も行わない。
							continue;
						}
						else if( sActionValue.m_eParam == CharaThinkState.StaircaseLeftDown )
						{
							saveActionValue.m_eParam = CharaThinkState.StaircaseLeftUp;
							saveActionValue.m_sPos.x = sActionValue.m_sPos.x + 1;
							saveActionValue.m_sPos.y = sActionValue.m_sPos.y + 1;
						}
						else if( sActionValue.m_eParam == CharaThinkState.StaircaseRightDown )
						{
							saveActionValue.m_eParam = CharaThinkState.StaircaseRightUp;
							saveActionValue.m_sPos.x = sActionValue.m_sPos.x - 1;
							saveActionValue.m_sPos.y = sActionValue.m_sPos.y + 1;
						}

						sActionValue = new _ACTION_VALUE_();
						sActionValue.m_eParam = CharaThinkState.Walk;
						sActionValue.m_sPos = sKeepPos;
						pActionList.Add( sActionValue );
						sActionValue = new _ACTION_VALUE_();
						sActionValue.m_eParam = saveActionValue.m_eParam;
						sActionValue.m_sPos = saveActionValue.m_sPos;
						pActionList.Add( sActionValue );
					}
				}

				// A floating character stops one cell short of a wall facility target, on the side
				// it comes from: from x 2 toward a wall at x 7, it walks to x 6.
				if( m_pCharaBaseClass.GetSkyMode() == CharaGaitType.Floating )
				{
					if( m_pMapMng.IsFacilityWallType( targetPos.x, targetPos.y ) == true )
					{
						if( nowPos.x < targetPos.x )
						{
							targetPos.x--;
						}
						else if( nowPos.x > targetPos.x )
						{
							targetPos.x++;
						}
					}
				}

				// 階段も無い平行移動ならば、指定された場所に行くだけである。
				_ACTION_VALUE_ addPos = new _ACTION_VALUE_();
				addPos.m_eParam = CharaThinkState.Walk;
				addPos.m_sPos = targetPos;
				pActionList.Add( addPos );
				// Only the cells of this last flat leg are added here; each stair leg added its
				// cost when taken.
				iCount += iDataCount;
				return true;
			}
			else
			{
				// With stair priority, a blocked row still yields a route. A climb is converted as
				// above, and the mode becomes a final descent that returns after one more stair.
				if( bStairsPriority == true )
				{
					if( eRoute == AiKaidanModeType.AI_KAIDAN_UP )
					{
						_ACTION_VALUE_ sActionValue;
						FacilityBlockPos sKeepPos;
						List<_ACTION_VALUE_> sWorkList;
					
						// リストを逆転させる。
						pActionList.Reverse();
						sWorkList = new List<_ACTION_VALUE_>( pActionList );
						pActionList.Clear();

						nowPos = sTempPos;
						targetPos = sTempTargetPos;

						// 目的位置をタッチした場合の補正計算を正しく行う.
						for( i = 0; i < sWorkList.Count - 1; i++ )
						{
							_ACTION_VALUE_ saveActionValue = new _ACTION_VALUE_();
							sActionValue = sWorkList[ i ];
							sKeepPos = sActionValue.m_sPos;

							// 左下の場合
							if( sActionValue.m_eParam == CharaThinkState.Walk )
							{
								// 歩いてくるだけだったら、何も行わない。
								continue;
							}
							else if( sActionValue.m_eParam == CharaThinkState.StaircaseLeftDown )
							{
								saveActionValue.m_eParam = CharaThinkState.StaircaseLeftUp;
								saveActionValue.m_sPos.x = sActionValue.m_sPos.x + 1;
								saveActionValue.m_sPos.y = sActionValue.m_sPos.y + 1;
							}
							else if( sActionValue.m_eParam == CharaThinkState.StaircaseRightDown )
							{
								saveActionValue.m_eParam = CharaThinkState.StaircaseRightUp;
								saveActionValue.m_sPos.x = sActionValue.m_sPos.x - 1;
								saveActionValue.m_sPos.y = sActionValue.m_sPos.y + 1;
							}

							sActionValue = new _ACTION_VALUE_();
							sActionValue.m_eParam = CharaThinkState.Walk;
							sActionValue.m_sPos = sKeepPos;
							pActionList.Add( sActionValue );
							sActionValue = new _ACTION_VALUE_();
							sActionValue.m_eParam = saveActionValue.m_eParam;
							sActionValue.m_sPos = saveActionValue.m_sPos;
							pActionList.Add( sActionValue );
						}
					}
					// The final descent starts from nowPos, which a converted climb has just reset
					// to the real start.
					eRoute = AiKaidanModeType.AI_KAIDAN_DOWN_END;
				}
			}
		}
		// Reached when not yet on the target row, or when the row is blocked under stair priority:
		// a down-stair is looked for on the walkable stretch around nowPos.
		if( eRoute != AiKaidanModeType.AI_KAIDAN_NONE )
		{
			FacilityBlockPos sTempPoint;
			_ACTION_VALUE_ sActionValue;
			_ACTION_VALUE_ sAddActionValue;

			List<_ACTION_VALUE_> pStartList = new List<_ACTION_VALUE_>();

			// 移動する1Pの範囲の取得
			m_pMapMng.GetBlockEdgePos( nowPos, bGoal, m_pCharaBaseClass.IsSkyMode(), out iLeftEdge, out iRightEdge );

			// 階段なのだろうか.
			iDataCount = iRightEdge - iLeftEdge + 1;

			// Every cell of the stretch is tested, from the left edge.
			for( i = 0; i < iDataCount; i++ )
			{
				ulong	ulType = 0;
				sTempPoint.x = iLeftEdge + i;
				sTempPoint.y = nowPos.y;
				if( m_pMapMng.IsStartStaircase( sTempPoint , StairsType.None, out ulType ) == true )
				{
					// 使用できる箇所があるかどうか.
					if( ( ulType & 8ul ) != 0 )
					{
						// Only down-stair starts count: bit 8 adds a left-down candidate and bit
						// 16 a right-down one, so a cell with both bits adds two.
						sAddActionValue = new _ACTION_VALUE_();
						sAddActionValue.m_sPos = sTempPoint;
						sAddActionValue.m_eParam = CharaThinkState.StaircaseLeftDown;
						pStartList.Add( sAddActionValue );
					}
					if( ( ulType & 16ul ) != 0 )
					{
						sAddActionValue = new _ACTION_VALUE_();
						sAddActionValue.m_sPos = sTempPoint;
						sAddActionValue.m_eParam = CharaThinkState.StaircaseRightDown;
						pStartList.Add( sAddActionValue );
					}
				}
			}

			// データが一つより多いときには、距離の近さを取得する.
			iPointY = 0;
			// With several candidates, the smallest x distance from nowPos wins, the first one on
			// ties; with a single candidate, index 0 is used.
			if( pStartList.Count > 1 )
			{
				iPointY = 65535;
				iPointX = 65535;
				for( i = 0; i < pStartList.Count; i++ )
				{
					sActionValue = pStartList[ i ];

					iLeftEdge = Mathf.Min( nowPos.x, sActionValue.m_sPos.x );
					iRightEdge = Mathf.Max( nowPos.x, sActionValue.m_sPos.x );
					if( iPointX > ( iRightEdge - iLeftEdge ) )
					{
						iPointY = i;
						iPointX = iRightEdge - iLeftEdge;
					}
				}
			}
			
			if( pStartList.Count >= 1 )
			{
				// 登れるので本格的なパス列記録を行う.
				sActionValue = pStartList[ iPointY ];
				// Landing of the chosen stair: from (5,3), a left-down stair lands at (4,2) and a
				// right-down one at (6,2).
				if( sActionValue.m_eParam == CharaThinkState.StaircaseLeftDown )
				{
					nowPos.x = sActionValue.m_sPos.x - 1;
					nowPos.y = sActionValue.m_sPos.y - 1;
				}
				else if( sActionValue.m_eParam == CharaThinkState.StaircaseRightDown )
				{
					nowPos.x = sActionValue.m_sPos.x + 1;
					nowPos.y = sActionValue.m_sPos.y - 1;
				}

				// 上がる方向にデータを設定する.
				iCount += (int)Mathf.Abs( sTempPos.x - nowPos.x ) + 3;
				// The cost is the x distance from the route's original start to the landing, plus
				// 3: from x 2 to a landing at x 6, it adds 7.
				sAddActionValue = new _ACTION_VALUE_();
				sAddActionValue.m_eParam = CharaThinkState.Walk;
				sAddActionValue.m_sPos = sActionValue.m_sPos;

				// パス列に追加
				pActionList.Add( sAddActionValue );
				sAddActionValue = new _ACTION_VALUE_();
				sAddActionValue.m_eParam = sActionValue.m_eParam;
				sAddActionValue.m_sPos = nowPos;
				pActionList.Add( sAddActionValue );

				// 登る前提が違うので、一つ下に降りてチェックを行う
				if( eRoute == AiKaidanModeType.AI_KAIDAN_DOWN_END )
				{
					// A final descent ends here; otherwise the search repeats from the landing.
					return true;
				}
				goto TagRetry;
			}
		}

		// No down-stair on the stretch means the target can't be reached from here.
		return false;
	}


	//=============================================================
	/**
	 * @fn		_CreateRandomWalk()
	 *			引数:
	 *			    FacilityBlockPos nowPos
	 *			    List<_ACTION_VALUE_>& pActionList
	 * 
	 *			戻値:
	 * 
	 * @breaf	場所が指定されていない場合には、ランダムで歩くことにする.
	 */
	//=============================================================
	private	void	_CreateRandomWalk( FacilityBlockPos nowPos, ref List<_ACTION_VALUE_> pActionList )
	{
		// Fills pActionList with a short random walk along the current row. Sometimes it takes the
		// first stair met on the way and then walks one or two cells from its landing. It also
		// resets the target search's same-position counter.
		int i, j;
		int step;
		int right;
		int left;
		int iPointX;
		int iStairsType = 0;

		FacilityBlockPos sTemp;
		_ACTION_VALUE_ addPos;
		List<StairsType> pStairsList = new List<StairsType>();
		// 無限ループ防止変数
		int iLoop = 0;

		m_iSameCount = 0;

		// Unlike in _CreateWaliLine, maid and slime characters also get bGoal false here, and
		// worker mode has no effect on it.
		bool bGoal = false;
		if( m_pCharaBaseClass.GetSkyMode() != CharaGaitType.Fly )
		{
			bGoal = true;
		}

		if( m_pCharaBaseClass.GetCharaType() == CharacterType.PC_MAID )
		{
			bGoal = false;
		}

		if( m_pCharaBaseClass.GetCharaType() == CharacterType.PC_SLIME )
		{
			bGoal = false;
		}

		if( m_pCharaBaseClass.GetCharacterMode() == CharacterMode.Enemy )
		{
			bGoal = false;
		}

		// 初期計算値のセットを行う
		m_pMapMng.GetBlockEdgePos( nowPos, bGoal, m_pCharaBaseClass.IsSkyMode(), out left, out right );

	// Retry point; both lists are cleared so nothing from a previous try remains.
	TagRetry:;

		// 登録先リストを初期化する.
		pActionList.Clear();
		pStairsList.Clear();

		// 内部計算変数をセット
		addPos = new _ACTION_VALUE_();
		// The walk length is drawn from GetRandom(2, 8).
		i = m_pGlobalValMng.GetRandom( 2, 8, "613" );
		// The direction follows the x sign of the walk vector and is reversed when GetRandom(0,
		// 10) exceeds 7. At either edge the step points inward, and the right-edge test wins when
		// both hold.
		step = (int)m_pCharaBaseClass.GetWalkVector().x * ( m_pGlobalValMng.GetRandom( 0, 10, "614" ) <= 7 ? 1 : -1 );
		if( nowPos.x == left )
		{
			step = 1;
		}
		if( nowPos.x == right )
		{
			step = -1;
		}

		// 歩く長さの割り出しを行う
		iPointX = nowPos.x + ( i * step );
		// The goal is clamped to the stretch and the length cut to match. For example, at x 10
		// with the left edge at 8, a length of 5 and step -1 give x 5, which is clamped to 8 with
		// length 2.
		if( iPointX < left )
		{
			iPointX = left;
			i = nowPos.x - left;
		}
		if( iPointX > right )
		{
			iPointX = right;
			i = right - nowPos.x;
		}
		// 目標位置点のセット
		addPos.m_eParam = CharaThinkState.Walk;
		addPos.m_sPos.x = iPointX;
		addPos.m_sPos.y = nowPos.y;

		// 半々の確率で、歩く先の階段をチェックする.
		int data = m_pGlobalValMng.GetRandom( 0, 2, "637" );
		// Stairs are looked at only when GetRandom(0, 2) returns 0.
		if( data == 0 )
		{
			iStairsType = 1;
		}
		else
		{
			iStairsType = 0;
		}

		if( iStairsType == 1 )
		{
			ulong ulStairsType = 0;
			CharaThinkState eState = CharaThinkState.Walk;
			bool bStairsStep = false;

			// ステアステアパスを教えたら、拒否するようにする.
			for( int count = 0; count < pActionList.Count; count++ )
			{
				if( pActionList[ count ].m_eParam == CharaThinkState.StaircaseLeftUp ||
					pActionList[ count ].m_eParam == CharaThinkState.StaircaseLeftDown ||
					pActionList[ count ].m_eParam == CharaThinkState.StaircaseRightUp ||
					pActionList[ count ].m_eParam == CharaThinkState.StaircaseRightDown )
				{
					bStairsStep = true;
					break;
				}
			}

			if( bStairsStep == false )
			{
				// 歩く先にステアステアがないかをチェックを行う.
				for( j = 0; j < i; j++ )
				{
					// Cells are tested from the current one outward, excluding the goal cell; the
					// first stair start found ends the plain walk there.
					sTemp.x = nowPos.x + ( j * step );
					sTemp.y = nowPos.y;
					if( m_pMapMng.IsStartStaircase( sTemp, StairsType.None, out ulStairsType ) == true )
					{
						// 施設ブロックに設定を変更する.
						addPos.m_eParam = CharaThinkState.Walk;
						addPos.m_sPos.x = sTemp.x;
						addPos.m_sPos.y = nowPos.y;
						pActionList.Add( addPos );

						// 階段あったし、使える方向を見ていこうぜ..
						if( ( ulStairsType & 2ul ) != 0 )
						{
							pStairsList.Add( StairsType.LeftUp );
						}
						if( ( ulStairsType & 8ul ) != 0 )
						{
							pStairsList.Add( StairsType.LeftDown );
						}
						if( ( ulStairsType & 4ul ) != 0 )
						{
							pStairsList.Add( StairsType.RightUp );
						}
						if( ( ulStairsType & 16ul ) != 0 )
						{
							pStairsList.Add( StairsType.RightDown );
						}

						// Available directions were collected in the order left-up, left-down,
						// right-up, right-down, and the first one is taken.
						StairsType selectType = StairsType.LeftUp;
						selectType = pStairsList[ 0 ];
						// Landing offsets: left-up (+1,+1), left-down (-1,-1), right-up (-1,+1),
						// right-down (+1,-1).
						switch ( selectType )
						{
						case StairsType.LeftUp:
							sTemp.x = sTemp.x + 1;
							sTemp.y = sTemp.y + 1;
							eState = CharaThinkState.StaircaseLeftUp;
							break;
						case StairsType.LeftDown:
							sTemp.x = sTemp.x - 1;
							sTemp.y = sTemp.y - 1;
							eState = CharaThinkState.StaircaseLeftDown;
							break;
						case StairsType.RightUp:
							sTemp.x = sTemp.x - 1;
							sTemp.y = sTemp.y + 1;
							eState = CharaThinkState.StaircaseRightUp;
							break;
						case StairsType.RightDown:
							sTemp.x = sTemp.x + 1;
							sTemp.y = sTemp.y - 1;
							eState = CharaThinkState.StaircaseRightDown;
							break;
						}
						// 施設ブロックに設定を変更する.
						addPos = new _ACTION_VALUE_();
						addPos.m_eParam = eState;
						addPos.m_sPos.x = sTemp.x;
						addPos.m_sPos.y = sTemp.y;
						pActionList.Add( addPos );

						// 登場した地点から、移動範囲を取り直す.
						m_pMapMng.GetBlockEdgePos( sTemp, bGoal, m_pCharaBaseClass.IsSkyMode(), out left, out right );
		
						// もう一度歩くサイズを変更する。
						i = m_pGlobalValMng.GetRandom( 1, 2, "715" );
						// The stretch was re-read on the landing's row, and a second walk of
						// GetRandom(1, 2) cells is drawn from there, with the same edge and
						// clamping rules.
						step = (int)m_pCharaBaseClass.GetWalkVector().x * ( m_pGlobalValMng.GetRandom( 0, 10, "716" ) <= 7 ? 1 : -1 );
						if( sTemp.x == left )
						{
							step = 1;
						}
						if( sTemp.x == right )
						{
							step = -1;
						}

						iPointX = sTemp.x + ( i * step );
						if( iPointX < left )
						{
							iPointX = left;
							i = sTemp.x - left;
						}
						if( iPointX > right )
						{
							iPointX = right;
							i = right - sTemp.x;
						}
						// 目標位置点のセット
						addPos.m_eParam = CharaThinkState.Walk;
						addPos.m_sPos.x = iPointX;
						addPos.m_sPos.y = sTemp.y;
						break;
					}
				}
			}
		}

		// 移動しないで、パス行動を行ったら、ひたすら待機するようにする.
		if( pActionList.Count == 1 )
		{
			if( m_pCharaBaseClass.GetBlockPos().x == addPos.m_sPos.x )
			{
				if( iLoop++ >= 3 )
				{
					addPos.m_eParam = CharaThinkState.Wait;
					addPos.m_iTime = 10;
				}
				else
				{
					pActionList.Clear();
					goto TagRetry;
				}
			}
		}
		// 目標位置点の登録
		pActionList.Add( addPos );
	}


	//=============================================================
	/**
	 * @fn		_CreateAraoundWalk()
	 *			引数:
	 * 
	 * 
	 *			戻値:
	 * 
	 * @breaf	周回のセットをおこなう.
	 *			完全に指定したブロック位置にいくのではない.
	 *			指定したブロックに向かうのだが、確率で立ち止まってくれるし、途中で方向転換もしてくれるし、指定したブロックにいくかも知れない。
	 */
	//=============================================================
	private	void	_CreateAraoundWalk( FacilityBlockPos nowPos, ref List<_ACTION_VALUE_> pActionList )
	{
		// Replaces pActionList with one action near the wander centre: either a pause, or a walk
		// one or two cells to either side of m_sWalkAroundPos, on its row.
		int iLeftEdge;
		int iRightEdge;
		int i;
		int step;
		int iPointX;

		// 登録先リストを初期化する.
		pActionList.Clear();
		_ACTION_VALUE_ addPos;

		addPos = new _ACTION_VALUE_();

		// 10分の3の確率で、その場で停止する
		int iWait = m_pGlobalValMng.GetRandom( 0, 10, "758" ) < 3 ? 1 : 0;

		// The pause branch runs when GetRandom(0, 10) is below 3, and the wait lasts GetRandom(1,
		// 3) times 30.
		if( iWait == 1 )
		{
			addPos.m_eParam = CharaThinkState.Wait;
			addPos.m_sPos.x = nowPos.x;
			addPos.m_sPos.y = nowPos.y;
			addPos.m_iTime = m_pGlobalValMng.GetRandom( 1, 3, "764" ) * 30;
			pActionList.Add( addPos );
			return;
		}

		// 目標位置を遵守するか、それとも、微妙に動くだけで良いか.
		m_pMapMng.GetBlockEdgePos( nowPos, true, m_pCharaBaseClass.IsSkyMode(), out iLeftEdge, out iRightEdge );

		// 内部計算変数をセット
		i = m_pGlobalValMng.GetRandom( 1, 2, "775" );
		// The offset is measured from the centre's x, while the edges come from nowPos's row; the
		// direction flips when GetRandom(0, 10) is above 5.
		step = (int)m_pCharaBaseClass.GetWalkVector().x * ( m_pGlobalValMng.GetRandom( 0, 10, "776" ) <= 5 ? 1 : -1 );
		if( m_sWalkAroundPos.x == iLeftEdge )
		{
			step = 1;
		}
		if( m_sWalkAroundPos.x == iRightEdge )
		{
			step = -1;
		}

		// 歩く長さの割り出しを行う
		iPointX = m_sWalkAroundPos.x + ( i * step );
		// For example, with centre x 10, edges 8 to 11 and an offset of 2 to the right, the goal
		// is 12, which is clamped to 11.
		if( iPointX < iLeftEdge )
		{
			iPointX = iLeftEdge;
			i = m_sWalkAroundPos.x - iLeftEdge;
		}
		if( iPointX > iRightEdge )
		{
			iPointX = iRightEdge;
			i = iRightEdge - m_sWalkAroundPos.x;
		}
		// A goal equal to the current x would be a zero-length walk, so a pause is queued instead.
		if( nowPos.x == iPointX )
		{
			addPos.m_eParam = CharaThinkState.Wait;
			addPos.m_sPos.x = nowPos.x;
			addPos.m_sPos.y = nowPos.y;
			addPos.m_iTime = m_pGlobalValMng.GetRandom( 1, 3, "764" ) * 30;
			pActionList.Add( addPos );
			return;
		}
		else
		{
			// 目標位置点のセット
			addPos.m_eParam = CharaThinkState.Walk;
			addPos.m_sPos.x = iPointX;
			addPos.m_sPos.y = m_sWalkAroundPos.y;
			pActionList.Add( addPos );
		}
	}




	//----------------------------------------------------------------------------------
	// GET / SET 関数
	//----------------------------------------------------------------------------------
	//=============================================================
	/**
	 * @fn		IsTargetToCharacter()
	 *			引数:
	 *			戻値:
	 * @breaf	ターゲットは人か
	 */
	//=============================================================
	public	bool		IsTargetToCharacter()
	{
		// True when the last adopted plan targeted a character kind.
		return !( m_eNowAiParam_C == CharacterType.CHR_NONE );
	}

	//=============================================================
	/**
	 * @fn		IsTargetToFacility()
	 *			引数:
	 *			戻値:
	 * @breaf	ターゲットは施設か
	 */
	//=============================================================
	public	bool		IsTargetToFacility()
	{
		// True when the last adopted plan targeted a facility kind.
		return !( m_eNowAiParam_F == FacilityTypeForCheck.None );
	}

	//=============================================================
	/**
	 * @fn		GetNowAiParamC()
	 *			引数:
	 *			戻値:
	 * @breaf	現在のAIパラメータ(キャラ版)を取得する。
	 */
	//=============================================================
	public	CharacterType	GetNowAiParamC()
	{
		return m_eNowAiParam_C;
	}

	//=============================================================
	/**
	 * @fn		GetNowAiParamF()
	 *			引数:
	 *			戻値:
	 * @breaf	現在のAIパラメータ(施設版)を取得する。
	 */
	//=============================================================
	public	FacilityTypeForCheck	GetNowAiParamF()
	{
		return m_eNowAiParam_F;
	}

	//=============================================================
	/**
	 * @fn		IsTargetChara
	 *			引数:
	 * 
	 * 
	 *			戻値:
	 * 
	 * @breaf	ターゲット対象のキャラか
	 */
	//=============================================================
	public	bool	IsTargetChara( CharacterType eType )
	{
		// CHR_NONE and Max never match; All matches every other kind.
		if( eType == CharacterType.CHR_NONE ||
			eType == CharacterType.Max )
		{
			return false;
		}

		if( m_eNowAiParam_C == CharacterType.All )
		{
			return true;
		}

		if( m_eNowAiParam_C == eType )
		{
			return true;
		}

		// ヒーローを選択しているが、ボスがターゲットの対象だったら、ヒーロー扱いとする
		if( m_eNowAiParam_C == CharacterType.HeroAll )
		{
			// With HeroAll, the hero kinds listed here and the boss kinds listed below count as
			// heroes.
			if( eType == CharacterType.HERO_MASTERKNIGHT	||
				eType == CharacterType.HERO_BARUKYURIA		||
				eType == CharacterType.HERO_MASTERMAHO		||
				eType == CharacterType.HERO_MASTERMICHAEL	||
				eType == CharacterType.HERO_NIGUGURATOFU_1	||
				eType == CharacterType.HERO_REDDRAGON		||
				eType == CharacterType.HERO_LEVIATHAN		||
				eType == CharacterType.HERO_ECHIDNA			||
				eType == CharacterType.HERO_VALKYRIE		||
				eType == CharacterType.HERO_NIGUGURATOFU_2 )
			{
				return true;
			}

			if( eType == CharacterType.CHR_REDDRAGON	||
				eType == CharacterType.CHR_LEVIATHAN	||
				eType == CharacterType.CHR_ECHIDNA		||
				eType == CharacterType.CHR_VALKYRIE		||
				eType == CharacterType.CHR_NIGGURATH )
			{
				return true;
			}
		}

		return false;
	}

	public	bool	IsTargetFacility( FacilityType eType )
	{
		// Converted once, so the group checks below compare FacilityTypeForCheck values.
		FacilityTypeForCheck eFact = m_pMapMng.ChangeFacilityTypeTable( eType );

		// Max means no target plan was adopted, so nothing matches.
		if( m_eAiPriority == AI_Priority.Max )
		{
			return false;
		}

		// Any facility (the All table) is anything except walls and traps.
		if( m_eNowAiParam_F == FacilityTypeForCheck.All )
		{
			if( eType == FacilityType.Wall_L ||
				eType == FacilityType.Wall_R )
			{
				return false;
			}
			if( m_pMapMng.IsFacilityTrapType( eType ) == true )
			{
				return false;
			}
			return true;
		}
		if( m_eNowAiParam_F == eFact )
		{
			return true;
		}

		// The group kinds PompTankAll, AttackFacility and Wall each match only their listed
		// members.
		if( m_eNowAiParam_F == FacilityTypeForCheck.PompTankAll	)
		{
			if( eFact == FacilityTypeForCheck.ManaPomp	||
				eFact == FacilityTypeForCheck.ManaTank	||
				eFact == FacilityTypeForCheck.GoldPomp	||
				eFact == FacilityTypeForCheck.GoldTank	||
				eFact == FacilityTypeForCheck.Fortress )
			{
				return true;
			}
		}

		if( m_eNowAiParam_F == FacilityTypeForCheck.AttackFacility )
		{
			if( eFact == FacilityTypeForCheck.ArrowTower	||
				eFact == FacilityTypeForCheck.CannonTower	||
				eFact == FacilityTypeForCheck.SniperTrent	||
				eFact == FacilityTypeForCheck.Mortar		||
				eFact == FacilityTypeForCheck.MagicShooter )
			{
				return true;
			}
		}

		if( m_eNowAiParam_F == FacilityTypeForCheck.Wall )
		{
			if( eFact == FacilityTypeForCheck.Wall_L	||
				eFact == FacilityTypeForCheck.Wall_R )
			{
				return true;
			}
		}

		// Full matches everything except traps; unlike All, it includes walls.
		if( m_eNowAiParam_F == FacilityTypeForCheck.Full )
		{
			if( m_pMapMng.IsFacilityTrapType( eType ) == true )
			{
				return false;
			}
			return true;
		}

		return false;
	}

	//=============================================================
	/**
	 * @fn		IsEndAction()
	 *			引数:
	 *				x			ｘ座標
	 * 
	 *			戻値:
	 *				true		目的座標
	 * 
	 * @breaf	移動パターンが終了したかの判定を行う.
	 */
	//=============================================================
	public	bool	IsEndAction( int x )
	{
		// GetAction may run a think first when the queue is empty, so this check can replan. Only
		// x is compared, so the row is ignored.
		_ACTION_VALUE_ sTemp = GetAction();
		return sTemp.m_sPos.x == x;
	}

	//=============================================================
	/**
	 * @fn		IsEndAction()
	 *			引数:
	 *				sBlockPos	ブロック単位の座標
	 * 
	 *			戻値:
	 *				true		目的座標
	 * 
	 * @breaf	移動パターンが終了したかの判定を行う.
	 */
	//=============================================================
	public	bool	IsEndAction( FacilityBlockPos pos )
	{
		// Compares the whole block position of the current action.
		_ACTION_VALUE_ sTemp = GetAction();
		return sTemp.m_sPos == pos;
	}

	/**
	 * @fn		GetAction()
	 *			引数:
	 *			戻値:
	 * 
	 * @breaf	現在の行動を取得
	 *			経路が探索できていないときには、経路を探し出す処理を行う.
	 */
	public	_ACTION_VALUE_	GetAction()
	{
		// Thinks until the queue has an entry. After the fourth think without one, a Wait with
		// m_iTime 30 is queued, so an action can be returned.
		int count = 0;
		while( m_pActionList == null || m_pActionList.Count == 0 )
		{
			InitThinkStatus();
			count++;
			if( 3 < count )
			{
				// パスのクリアーを行い、新しく作成する.
				m_pActionList.Clear();
				_ACTION_VALUE_ addPos = new _ACTION_VALUE_();
				addPos.m_eParam = CharaThinkState.Wait;
				addPos.m_iTime = 30;
				m_pActionList.Add( addPos );
				break;
			}
		}
		return m_pActionList[ 0 ];
	}

	//=============================================================
	/**
	 * @fn		GetNextAction()
	 *			引数:
	 *			戻値:
	 * 
	 * @breaf	次の行動を取得.
	 */
	//=============================================================
	public	_ACTION_VALUE_	GetNextAction()
	{
		// Advances first, so the returned action is the new front.
		SetNextAction();

		return GetAction();
	}

	/**
	 * @fn		SetNextAction()
	 *			引数:
	 * 
	 *			戻値:
	 * 
	 * @breaf	次の行動に進める.
	 */
	public	void	SetNextAction()
	{
		// The last remaining action isn't removed; instead a think builds the next plan, which
		// replaces it. When the think can't find the character's block, the queue is left as it
		// was, so the same action repeats.
		if( m_pActionList.Count <= 1 )
		{
			InitThinkStatus();
		}
		else
		{
			m_pActionList.RemoveAt( 0 );
		}
	}

	//=============================================================
	/**
	 * @fn		DeleteAction()
	 *			引数:
	 * 
	 * 
	 *			戻値:
	 * 
	 * @breaf	バグなどで使用時に誤動作しない対策として消える命令を組み込む
	 */
	//=============================================================
	public	void	DeleteAction()
	{
		// The next GetAction finds the queue empty and thinks again.
		m_pActionList.Clear();
	}
}
