/*
 * Runs a timed area attack of up to nine strikes laid out around the skill's block position.
 * InitSkill turns a fixed offset table into EventInfo entries, each holding a target cell and the
 * frame it becomes due. Process is then called once per frame. It creates the main effect on the
 * first call and fires each due event once, damaging enemy characters and facilities within one
 * block of that event's cell. Once its frame counter reaches 150 it flags the skill as ended.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillCascadeClass : SkillBaseClass {

	/// <summary>
	/// One scheduled strike: the cell it hits, the frame it becomes due and whether it has fired,
	/// so Process deals its damage at most once.
	/// </summary>
	private class EventInfo
	{
		private int					m_iEventFrame;	// 発動するタイミング.
		private bool				m_bEvent;		// 発動済みかどうか.
		private FacilityBlockPos	m_vBlockPos;	// 発動する座標.

		//constructor.
		public EventInfo(){}

		/// <summary>
		/// 初期化処理.
		/// </summary>
		public void Initialize( int iFrame, FacilityBlockPos vBlockPos )
		{
			m_bEvent	= false;
			m_iEventFrame = iFrame;
			m_vBlockPos	= vBlockPos;
		}

		/// <summary>
		/// イベントフレーム取得.
		/// </summary>
		public int GetEventFrame()
		{
			return m_iEventFrame;
		}

		/// <summary>
		/// フラグ設定.
		/// </summary>
		public void SetEventFlag( bool bFlag )
		{
			m_bEvent = bFlag;
		}

		/// <summary>
		/// フラグ取得.
		/// </summary>
		public bool GetEventFlag()
		{
			return m_bEvent;
		}

		/// <summary>
		/// ブロックポス情報取得.
		/// </summary>
		public FacilityBlockPos GetBlockPos()
		{
			return m_vBlockPos;
		}
	}

	private MapManager				m_pMapManager;		/// マップマネージャ.
	private CharaBaseClass			m_pCharaBaseClass;	/// Chara基底.
	private CharacterManager		m_pCharacterManager;/// キャラマネージャ.

	private EffectBaseClass			m_pEffect;			///エフェクト.

	private SkillInfo				m_pSkillInfo;		/// スキルInfo.
	private SkillLevelItem			m_pSkillLevelItem;	/// スキルInfoLevel.

	/// <summary>
	/// Counts Process calls and is incremented before events are checked, so an event due at frame
	/// 5 fires on the fifth call.
	/// </summary>
	private int						m_iFrame;			/// フレーム.
	private int						m_iEffectCount;		/// エフェクトの表示数.

	/// <summary>
	/// Number of strike indices tried; it must not exceed the length of the offset arrays, which
	/// GetEffectCreatePos indexes directly.
	/// </summary>
	private int						m_iEffectMax = 9;	/// エフェクトの最大発動数.

	/// <summary>
	/// Paired offsets per strike index. Index 0 is the centre, 1 to 4 are two blocks to either side
	/// on the same row and one row lower, 5 and 6 are four blocks out, and 7 and 8 are five blocks
	/// out two rows lower.
	/// </summary>
	private int[]					m_iBlockX;			/// x ブロック座標.
	private int[]					m_iBlockY;			/// y ブロック座標.

	private List<EventInfo>			m_pEventList;		/// イベント情報.

	private bool					m_bEffect;			/// エフェクト表示フラグ.

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public SkillCascadeClass()
	{	//初期化.
	}
	
	/// <summary>
	/// SkillBase初期化.
	/// </summary>
	public override void InitSkill( MonoBehaviour obj )
	{	//各Manager取得.
		// Reads m_sBlockPos and the skill level, so both must be set before this runs. Power comes
		// from the level data stored under SkillType.Grand and passes through SetAttackPoint,
		// which adds its bonus only if the hero mode is already Player.
		m_pMapManager		= MapManager.Instance;
		//スキル発動者.
		m_pCharaBaseClass	= (CharaBaseClass)obj;
		m_pCharacterManager	= CharacterManager.Instance;

		//Skill情報取得.
		m_pSkillInfo		= SkillManager.Instance.GetSkillInfo( SkillType.Grand );
		//Level情報取得.
		m_pSkillLevelItem	= m_pSkillInfo.GetSkillLevelItem( GetSkillLevel() );
		//攻撃力設定.
		SetAttackPoint( m_pSkillLevelItem.GetPower() );

		//カスケードエフェクト発動位置.
		m_iBlockX = new int[] { 0, 2, -2, 2, -2, 4, -4, 5, -5 };
		m_iBlockY = new int[] { 0, 0, 0,-1,-1, 0, 0,-2,-2 };

		//イベント生成.
		m_pEventList	= new List<EventInfo>();
		// Offsets that would put the row below zero are dropped, so near the bottom edge the list
		// holds fewer than nine events. For example, at block (10,1) index 3 gives (12,0) and is
		// kept, while index 7 gives (15,-1) and is skipped.
		for ( int i = 0; i < m_iEffectMax; i++ )
		{	//エフェクト生成位置.
			FacilityBlockPos sBlockPos;
			if ( GetEffectCreatePos( i, out sBlockPos ) == true )
			{	//発動フレーム決定.
				int iFrame		= 0;
				// The centre fires at frame 5, indices 1 to 4 together at 15, and the outer four
				// at 25.
				if ( i == 0 )
				{	//開始時間.
					iFrame		= 5;
				}
				else if ( i < 5 )
				{
					iFrame		= 15;
				}
				else
				{
					iFrame		= 25;
				}
				EventInfo sInfo	= new EventInfo();
				sInfo.Initialize( iFrame, sBlockPos );

				m_pEventList.Add( sInfo );
			}
		}

		//カスケードの座標そのものに範囲エフェクト発生.
		Vector3 vPos = m_pMapManager.GetBlockPoint2WorldPos( m_sBlockPos );
		vPos.y -= 7f;
		EffectManager.Instance.CreateEffect( EffectType.Skill_Range, vPos, true, false, "07" );
	}

	/// <summary>
	/// 処理.
	/// </summary>
	public override void Process()
	{
		// The end check sits in the else branch, so it cannot trigger on the call that creates the
		// effect.
		if ( m_bEffect == false )
		{	//座標取得.
			Vector3 vPos = m_pMapManager.GetBlockPoint2WorldPos( m_sBlockPos );
			vPos.y += 5f;
			m_bEffect = true;
			//エフェクトを取得.
			m_pEffect	= EffectManager.Instance.CreateEffect( EffectType.SkillCascade, vPos, false, false, string.Empty );
		}
		else if ( m_iFrame >= 150 )
		{	//エフェクトを破棄してスキル終了.
			// Only the flag is set here; the rest of this call still runs, and SkillExecInfo
			// destroys the object after Process returns.
			m_pEffect.SetForceDestroy( true );
			m_bSkillEnd	= true;
		}

		m_iFrame++;

		// Events sharing a frame fire in the same call, and an overdue event still fires because
		// the test is <= rather than ==.
		for ( int i = 0; i < m_pEventList.Count; i++ )
		{
			EventInfo sInfo	= m_pEventList[i];

			//指定されたフレームチェック.
			if ( sInfo.GetEventFlag() == true )
			{	//フラグ立っていたらスルー.
				continue;
			}

			//時間経過していたら.
			if ( sInfo.GetEventFrame() <= m_iFrame )
			{
				//キャラ情報取得.
				int iCount		= m_pCharacterManager.GetCharaCount( CharacterType.CHR_NONE );
				// Characters are skipped when dead, when they are the caster, or when their mode
				// matches the skill's hero mode.
				for ( int j = 0; j < iCount; j++ )
				{
					CharaBaseClass	pBase	= m_pCharacterManager.GetChara( CharacterType.CHR_NONE, j );
					//ブロック座標.
					FacilityBlockPos	sBlockPos = pBase.GetBlockPos();
					//死亡中.
					if ( pBase.IsDead() == true )
					{
						continue;
					}
					//生成者なら飛ばす.
					if ( pBase == m_pCharaBaseClass )
					{
						continue;
					}
					//敵ではない.
					if ( pBase.GetCharacterMode() == GetHeroMode() )
					{
						continue;
					}
					//スキル範囲内確認.
					if ( CheckPos( sInfo.GetBlockPos(), sBlockPos ) == false )
					{
						continue;
					}
					
					pBase.AddDamage( GetAttackPoint(), true, null, false );
				}
				//ファシリティ情報取得.
				iCount				= MapManager.Instance.GetFacilityCount( FacilityType.None );
				// Facilities use the same filters except the caster check, and each hit also calls
				// GetResource with the damage amount.
				for ( int j = 0; j < iCount; j++ )
				{
					FacilityBaseClass	pBase	= MapManager.Instance.GetFacilityData( j );
					//ブロック座標.
					FacilityBlockPos	sBlockPos = pBase.GetBlockPos();
					//死亡中.
					if ( pBase.IsDead() == true )
					{
						continue;
					}
					//敵ではない.
					if ( pBase.GetCharacterMode() == GetHeroMode() )
					{
						continue;
					}
					//スキル範囲内確認.
					if ( CheckPos( sInfo.GetBlockPos(), sBlockPos ) == false )
					{
						continue;
					}
					pBase.AddDamage( GetAttackPoint(), true, null, false );
					pBase.GetResource( GetAttackPoint() );
				}

				// Only the first strike to fire plays the sound effect.
				if ( m_iEffectCount == 0 )
				{	//SE再生.
					SoundManager.Instance.PlaySE( SE_LIST.EFFECT_SKILL_R, false );
				}

				sInfo.SetEventFlag( true );
				m_iEffectCount++;
			}
		}

		_Update();
	}

	/// <summary>
	/// エフェクトを出す場所と座標取得.
	/// 何回目の定数取得.
	/// </summary>
	public bool GetEffectCreatePos( int iIndex, out FacilityBlockPos blockPos )
	{
		// The out value is always assigned, as (0,0) when false is returned, so the result must be
		// tested before the value is used.
		blockPos = new FacilityBlockPos( 0, 0 );

		//現在位置を中央に設定.
		int iPosX		= GetBlockPos().x + m_iBlockX[iIndex];
		int iPosY		= GetBlockPos().y + m_iBlockY[iIndex];

		if ( iPosY < 0 )
		{	//発生範囲外.
			return false;
		}
		//カスケードの位置決め.
		blockPos.x		= iPosX;
		blockPos.y		= iPosY;

		return true;
	}

	/// <summary>
	/// 引数から発動範囲に入っているか確認.
	/// </summary>
	public bool CheckPos( FacilityBlockPos effBlockPos, FacilityBlockPos charaBlockPos )
	{
		int iX;
		//範囲内の確認.
		int iMin		= effBlockPos.x - 1;
		// The hit zone is three cells on the event's own row. An event at (12,0) reaches (11,0),
		// (12,0) and (13,0) but nothing on row 1.
		for ( int j = 0; j < 3; j++ )
		{	//エフェクトから前後１ブロックずつ.
			iX			= iMin + j;
			FacilityBlockPos sBlockPos = new FacilityBlockPos( iX, effBlockPos.y );
			if ( sBlockPos == charaBlockPos )
			{	//スキル範囲内.
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// エフェクト生成.
	/// </summary>
	public void EffectCreate( FacilityBlockPos effBlockPos )
	{
		// Places two SkillCascade effects near the given cell. Start points and rotation are
		// chosen from where the cell lies relative to the skill's block position, after the world
		// x has been shifted by 3.
		float fX, fY;
		Vector3 vWorldPos,vDirection;
		Vector3[] vPos = new Vector3[2];

		EffectManager pManager = EffectManager.Instance;
		//角度.
		vDirection	 = new Vector3( 0f, 0f, 0f );
		//エフェクトの発生源の情報をとる.
		vWorldPos = m_pMapManager.GetBlockPoint2WorldPos( effBlockPos );
		vWorldPos.x += 3f;
		// On the same row, the rotation is -90 when the cell is to the right and 90 when it is to
		// the left; at equal x it stays zero until the loop below sets it.
		if( GetBlockPos().y == effBlockPos.y )
		{	//同じ列にいる場合.
			fX = vWorldPos.x - 10f;
			fY = vWorldPos.y + 2f;
			vPos[0] = new Vector3( fX, fY );
			fX = vWorldPos.x - 2f;
			fY = vWorldPos.y + 2f;
			vPos[1] = new Vector3( fX, fY );
			if( GetBlockPos().x < effBlockPos.x )
			{	//自身のキャラより後ろ.
				vDirection = new Vector3( 0f, 0f, -90f );
			}
			else if( GetBlockPos().x > effBlockPos.x )
			{	//自身のキャラより前.
				vDirection = new Vector3( 0f, 0f, 90f );
			}
		}
		else if( GetBlockPos().x < effBlockPos.x )
		{	//キャラよりひとつ後ろの行.
			// On a different row, the cell right of the skill uses -135. The remaining case, cell
			// at or left of the skill's x, swaps the x offsets and uses 135.
			fX = vWorldPos.x - 10f;
			fY = vWorldPos.y + 7f;
			vPos[0] = new Vector3( fX, fY );
			fX = vWorldPos.x - 2f;
			fY = vWorldPos.y + 1f;
			vPos[1] = new Vector3( fX, fY );
			vDirection = new Vector3( 0f, 0f, -135f );
		}
		else
		{	//キャラよりひとつ前の行.
			fX = vWorldPos.x - 2f;
			fY = vWorldPos.y + +7f;
			vPos[0] = new Vector3( fX, fY );
			fX = vWorldPos.x - 10f;
			fY = vWorldPos.y + 1f;
			vPos[1] = new Vector3( fX, fY );
			vDirection = new Vector3( 0f, 0f, 135f );
		}
		//エフェクトを生成する
		for( int i = 0; i < 2; i++ )
		{	//自キャラと同じ場所に生成した場合.
			// When the cell shares the skill's x, the first effect turns 90 and the second -90,
			// overriding any rotation chosen above.
			if( GetBlockPos().x == effBlockPos.x )
			{	//生成するEffecを左右移動に分ける
				if( i == 0 ){ //左右に行くように生成.
					vDirection = new Vector3( 0f, 0f, 90f );
				}
				else
				{
					vDirection = new Vector3( 0f, 0f, -90f );
				}
			}
			//エフェクト生成.
			EffectBaseClass effect = pManager.CreateEffect( EffectType.SkillCascade, vPos[i], true, false, string.Empty );
			effect.SetRotation( vDirection );
		}
	}

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
