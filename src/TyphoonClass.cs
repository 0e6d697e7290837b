/*
 * Typhoon spell that throws walking characters near its position onto a nearby block. InitAttack
 * sets the duration, lift row and rise speed from the spell's level power. Each Process call
 * advances a frame count. The first call also snaps the spell onto solid ground and creates the
 * effect. Every call throws eligible characters toward a landing block found by CheckBlock. When
 * the duration runs out, the spell marks itself finished and destroys its effect. If the main
 * camera started smaller than size 30, Process widens it back to 30.
 */
using UnityEngine;
using System.Collections.Generic;


public class TyphoonClass : MagicBaseClass
{
	//-------------------------------
	//メンバ変数
	//-------------------------------
	MapManager m_pMapManager;
	EffectBaseClass m_pEffectBaseClass;
	CharacterManager m_pCharacterManager;
	
	int m_iFrame;					//時間
	int m_iEndFrame;				//終了
	
	int m_iHeight;					//吹き飛ばす高さ
	int m_iHeightMax;				//最大
	
	bool m_bEffect;					//エフェクト
	float m_fSpeed;					//浮く速さ
	
	FacilityBlockPos m_pBlockPos;
	List<CharaBaseClass> m_pFleCharaList;
	
	//カメラ
	bool        m_bCameraInit;					//もどす
	int         m_iCameraSize = 30;				//カメラのsize

	public TyphoonClass()
	{

	}

	//=-------------------
	//攻撃の初期化
	//=-------------------
	public override void InitAttack( MonoBehaviour obj )
	{
		m_pMapManager = MapManager.Instance;

		int iNumber;							//魔法の強さ
		int iIndex;								//魔法の番号
		MagicType eMagicType;					//魔法のタイプ

		MagicManager pManager = MagicManager.Instance;
		m_pCharacterManager = CharacterManager.Instance;

		//魔法の読み込み
		eMagicType = MagicType.Typhoon;
		iIndex = pManager.GetMagicLevel( eMagicType );
		MagicTypeInfo pTypeInfo = pManager.GetMagicTypeInfo( eMagicType );
		MagicTypeLevelInfo pTypeLevelInfo = pTypeInfo.GetMagicTypeLevelInfo( iIndex );

		m_pFleCharaList = new List<CharaBaseClass>();

		//魔法の適応値
		iNumber = 30;
		// The duration is power times 30 frames, e.g. power 5 lasts 150 Process calls.
		m_iEndFrame = pTypeLevelInfo.GetPower() * iNumber;
		m_iHeightMax = 2;
		// The lift row is two rows above the block position set before InitAttack. UpdateEffect
		// later moves the spell's block down to the ground but leaves this row unchanged.
		m_iHeight = this.m_sBlockPos.y + m_iHeightMax;
		// With the two-row lift this gives 3.0 + 0.4 × 2 = 3.8.
		m_fSpeed = 3.0f + ( 0.4f * m_iHeightMax );

		if( Camera.main.orthographicSize < m_iCameraSize )
		{
			m_bCameraInit = true;
		}
	}

	//=-------------------
	//処理
	//=-------------------
	public override void Process()
	{
		CharaBaseClass pChara;
		FacilityBlockPos pBlockPos;
		FacilityBlockPos pPosition;
		float fX;

		m_iFrame++;

		// This must run before anything that uses m_pEffectBaseClass, because the effect is
		// created only on the first call here.
		UpdateEffect();

		int iNum = m_pCharacterManager.GetCharaCount( CharacterType.CHR_NONE );

		for( int i = 0; i < iNum; i++ )
		{
			pChara = m_pCharacterManager.GetChara( CharacterType.CHR_NONE, i );
			pBlockPos = pChara.GetBlockPos();
			pPosition = new FacilityBlockPos( pChara.GetBlockPos().x, m_iHeight );

			if( pChara.IsDead()							== true)						{	continue;	}
			if( pChara.GetCharacterMode()				!= m_eCharaMode )				{	continue;	}
			// Only characters in the spell's row and one column to either side are hit; dead
			// characters and those in another mode are skipped.
			if( CheckPos( pBlockPos, pChara.GetPosition() ) == false )					{	continue;	}

			// Characters already flying are skipped, so a thrown character is not thrown again.
			if( pChara.IsFlying() == false )
			{
				CheckBlock( pBlockPos, out pPosition );

				fX = 1.0f;

				// A landing column equal to the character's own counts as the left side; this
				// happens when there is no neighbour column or no solid block.
				if(	pPosition.x <= pBlockPos.x )	//左側
				{
					if( 0.0f < pChara.GetWalkVector().x )	//キャラが反対方向に進んでいると…はじかれる
					{
						// Gives -1 when the walk direction points away from the landing side, e.g.
						// landing on the left while walking right; otherwise 1.
						fX = -1.0f;
					}
				}
				else									//右側
				{
					if( pChara.GetWalkVector().x < 0.0f )	//キャラが反対方向に進んでいると…はじかれる
					{
						fX = -1.0f;
					}
				}

				pChara.SetWalkVector( fX );
				pChara.SetFlyingDamage( 0, false );
				pChara.InitCharaFly( -m_fSpeed, pPosition, 0.18f, true );
			}
		}

		//終了
		if( m_iEndFrame <= m_iFrame )
		{
			// From here the spell reports itself finished and asks the effect to destroy itself.
			m_bAllEnd = true;
			m_pEffectBaseClass.SetForceDestroy( true );

			if( 0 < m_pFleCharaList.Count )
			{
				for( int i = 0; i < m_pFleCharaList.Count; i++ )
				{
					pChara = m_pFleCharaList[i];
					pChara.SetThinkState( CharaThinkState.Fall );
					pChara.inuOnAiRenewal();
					pChara.AllStop( false );
					m_pMapManager.GetWorldPos2BlockPoint( pChara.GetPosition(), false, new Vector3(), out pPosition );
					pChara.SetBlockPos( pPosition );
				}
			}
		}

		if( m_bCameraInit == true )
		{
			Camera.main.orthographicSize += 2;

			// Example: size 25 grows to 27, 29, then 31, which is clamped to 30, and the growth
			// stops.
			if( m_iCameraSize <= Camera.main.orthographicSize )
			{
				Camera.main.orthographicSize = m_iCameraSize;
				m_bCameraInit = false;
			}
		}
		_Update();
	}
//========================================================================================
//ProcessInternalFucntion
//========================================================================================
	public void UpdateEffect()
	{
		Vector3 vPos;
		FacilityBlockPos pPosition;

		//最初に位置合わせ
		if( !m_bEffect )
		{
			MapManager.Instance.GetWorldPos2BlockPoint( this.GetPosition() , false , new Vector3( 0.0f , 0.0f , 0.0f ) , out pPosition );
			// The search starts one row below the spell and walks down until it meets a non-empty
			// block. With no solid block below, it stops at the lowest row.
			pPosition.y--;

			while( 0 < pPosition.y && m_pMapManager.GetBlockPosToBlockType( pPosition.x , pPosition.y ) == FacilityType.None )
			{
				pPosition.y--;
			}

			vPos = MapManager.Instance.GetBlockPoint2WorldPos( pPosition );

			// Only the height snaps to the ground block; the horizontal position is kept.
			vPos.x = this.GetPosition().x;

			this.SetPosition( vPos );
			// From here m_sBlockPos is the ground block, which CheckPos uses as the centre of the
			// hit columns.
			this.SetBlockPos( pPosition );

			m_bEffect = true;
			m_pEffectBaseClass = EffectManager.Instance.CreateEffect( EffectType.MagicTyphoon , vPos , false, false, string.Empty );
		}
	}

	public override void SetEffectPosition( Vector3 pos )
	{
		m_pEffectBaseClass.SetPosition( pos );
	}
	public void UpDateFlyChara()
	{
		if( m_pFleCharaList.Count <= 0 )
		{
			return;
		}

		Vector3 vPos;
		Vector3 vCharaPos;
		CharaBaseClass pChara;

		FacilityBlockPos pPosition = new FacilityBlockPos( m_sBlockPos.x , m_iHeight );

		vPos = m_pMapManager.GetBlockPoint2WorldPos( pPosition );
		vPos.y += 4.0f;

		for( int i = 0; i < m_pFleCharaList.Count; i++ )
		{
			pChara = m_pFleCharaList[i];
			vCharaPos = pChara.GetPosition();
			
			if( vPos.y <= vCharaPos.y )
			{
				// A character that reaches the target height, four units above the lift row's
				// block, is pinned there plus its own offset and switched to falling. Below that
				// height it rises by m_fSpeed each call.
				vCharaPos.y = (vPos.y + pChara.GetOffsetY() );
				pChara.AllStop( false );
				pChara.SetThinkState( CharaThinkState.Fall );
				pChara.inuOnAiRenewal();
				m_pFleCharaList.RemoveAt(i);
			}
			else
			{
				vCharaPos.y += m_fSpeed;
			}

			pChara.SetPosition( vCharaPos );
			pChara.SetBlockPos( pPosition );
		}
	}

	//=-------------------
	//関数
	//=-------------------
	public bool CheckPos( FacilityBlockPos vBlockPos , Vector3 vPos )
	{
		int iX;
		int iStartX;
		FacilityBlockPos pBlockPos;

		// Checks the three columns from one left to one right of the spell, in the spell's own
		// row; for example, a spell at column 5 checks 4, 5 and 6.
		iStartX = m_sBlockPos.x - 1;

		for( int i = 0; i < 3; i++ )
		{
			iX = iStartX + i;
			pBlockPos = new FacilityBlockPos( iX, m_sBlockPos.y );

			if( pBlockPos == vBlockPos )
			{
				return true;
			}
		}

		return false;
	}

	
	//=--------------
	//対象のブロック特定
	//=--------------
	public void CheckBlock( FacilityBlockPos blockPos, out FacilityBlockPos fallBlock )
	{
		int idNum;
		int[,] pBlockTable;

		int iNum = m_pMapManager.GetWorldBlockWidthNum();

		pBlockTable = m_pMapManager.GetBlockTable();
		// If no solid block is found, the character lands back on its own block.
		fallBlock = new FacilityBlockPos( blockPos.x, blockPos.y );

		//中心より左か右か
		if( ( iNum / 2 ) <= blockPos.x )
		{
			// In the right half the search looks one column left, otherwise one column right, so
			// characters are thrown toward the map centre. With width 20, column 10 looks at 9 and
			// column 3 looks at 4.
			idNum = -1;
		}
		else
		{
			idNum = 1;
		}

		if( ( blockPos.x + idNum ) < 0 || ( m_pMapManager.GetWorldBlockWidthNum() <= ( blockPos.x + idNum ) ) )
		{
			// If the neighbour column would be outside the map, the character's own column is
			// searched instead.
			idNum = 0;
		}

		//地面から調新
		for( int i = m_iHeight; 0 <= i; i-- )
		{
			//高さを超えたら
			if( m_pMapManager.GetWorldBlockHeightNum() <= i )
			{
				// Rows at or above the map height are skipped, so a lift row beyond the map starts
				// the search at the top row.
				continue;
			}

			// i is the row itself: the landing block is the highest solid block of the column at or
			// below the lift height.
			if( pBlockTable[ i , blockPos.x + idNum ] != (int)FacilityType.None )
			{
				fallBlock.x = blockPos.x + idNum;
				fallBlock.y = i;
				break;
			}
		}
	}



	void Start ()
	{
	}
	
	void Update ()
	{
	}
}
