/*
 * Base component for map models that holds level, hit points, collision data, group mask, block
 * position and character mode, each with simple get and set calls. Hit points live in one
 * NumberInfo that keeps a current and a maximum value. Damage handling and the reaction to a mode
 * change are virtual hooks for subclasses to fill in. Position and rotation go straight through
 * the transform's local values. Random numbers come from the GlobalVariable singleton, which is
 * fetched on first use and then kept.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModelBase : MonoBehaviour 
{
	//=----------------------------
	//変数のメンバ
	//=----------------------------
	protected GlobalVariable			m_pGlobalVariable;
	protected List<Renderer>			m_pRenderer;

	//=-----------------
	//ステータス
	//=-----------------
	[SerializeField]
	protected int                   	m_iLevel                    = 0;            //レベル

	protected ObjType					m_eObjType;
	protected Vector3					m_vCenterPos;							//モデルの中枢点
	protected Vector3					m_vSize;								//モデルのサイズ

	protected float						m_fRadius;								//あたりの半径

	[SerializeField]
	protected NumberInfo        		m_iHitPoint;							//ヒットポイント
	protected bool						m_bIsDeadInit;							//死亡時初期化に使う

	protected int						m_iGroupMask;							//グループマスク

	[SerializeField]
	protected FacilityBlockPos			m_sBlockPos	= new FacilityBlockPos( 65535,65535 );				//モデルの座標
	protected CharacterMode             m_eCharaMode;                  			//現在のモード

	protected int						m_iInvincibleTime;						//無敵の時間
	protected int						m_iInvincibleMaxTime	= 7;


	//=----------------------------
	//レベル関係の設定
	//=----------------------------
	public void AddLevel()
	{
		// Neither this nor DownLevel checks a range, so the level can go below zero or above any
		// cap.
		m_iLevel ++;
	}

	public void DownLevel()
	{
		m_iLevel --;
	}

	public void SetLevel( int iVal )
	{
		m_iLevel = iVal;
	}

	public int GetLevel()
	{
		return m_iLevel;
	}

	//=----------------------------
	//体力の設定
	//=----------------------------
	public void InitHitPoint( int iVal )
	{
		// Replaces the whole NumberInfo so the current and maximum values both start at iVal, e.g.
		// InitHitPoint(100) gives 100 of 100.
		m_iHitPoint = new NumberInfo( iVal , iVal );
	}

	public int GetHitPoint()
	{
		return m_iHitPoint.GetValue();
	}

	public int GetMaxHitPoint()
	{
		return m_iHitPoint.GetMaxValue();
	}

	//体力
	public void SetHitPoint( int iVal )
	{
		m_iHitPoint.SetValue( iVal );
	}

	public void SetHitPoint( int iVal , int iMaxVal  )
	{
		m_iHitPoint.SetMaxValue( iMaxVal );
		m_iHitPoint.SetValue( iVal );
	}

	public virtual void SetMaxHitPoint( int iVal )
	{
		// Changing the maximum also refills the current value to it, so SetMaxHitPoint(50) on 20
		// of 40 leaves 50 of 50.
		m_iHitPoint.SetMaxValue( iVal );

		m_iHitPoint.SetValue( iVal );
	}

	//ダメージ
	public virtual void AddDamage( int iVal , bool bDamageWait, ModelBase pAttackPlayer = null , bool bSettlement = false)
	{
	}

	//回復
	public virtual void RecoveryHitPoint( int iVal )
	{
		// Adds iVal through NumberInfo.AddValue; any capping at the maximum is left to NumberInfo.
		m_iHitPoint.AddValue( iVal );
	}

	//体力が0の場合
	public bool IsDead()
	{
		// Zero and any negative value both count as dead.
		if( m_iHitPoint.GetValue() <= 0 )
		{
			return true;
		}
		else
		{
			return false;
		}
	}
	
	//=----------------------------
	//あたり関係
	//=----------------------------
	//あたりのオブジェクトタイプ
	public ObjType GetObjType()
	{
		return m_eObjType;
	}

	public void SetObjType( ObjType eType )
	{
		m_eObjType = eType;
	}

	//グループマスク
	public int GetGroupMask()
	{
		return m_iGroupMask;
	}

	public void SetGroupMask( int mask )
	{
		m_iGroupMask = mask;
	}

	public CharacterMode GetCharacterMode()
	{
		return m_eCharaMode;
	}

	public void SetCharacterMode( CharacterMode eMode )
	{
		// The field is stored before the hook runs, so an override of _SetCharacterMode already
		// sees the new mode through GetCharacterMode.
		m_eCharaMode = eMode;
		_SetCharacterMode( eMode );
	}
	
	/// <summary>
	/// Empty here; subclasses override it to react to a mode change.
	/// </summary>
	protected virtual void _SetCharacterMode( CharacterMode eMode )
	{

	}

	public Vector3 GetModelCenterPos()
	{
		return m_vCenterPos;
	}

	public Vector3 GetModelSize()
	{
		return m_vSize;
	}

	public float GetRadius()
	{
		return m_fRadius;
	}

	//=----------------------------
	//ブロックの設定関数
	//=----------------------------
	public FacilityBlockPos GetBlockPos()
	{
		return m_sBlockPos;
	}
	
	public void SetBlockPos( int x , int y )
	{
		m_sBlockPos = new FacilityBlockPos( );
		m_sBlockPos.x = x;
		m_sBlockPos.y = y;
	}

	public void SetBlockPos( FacilityBlockPos sVal )
	{
		m_sBlockPos = sVal;
	}

	public virtual void CulcBlockPos( out FacilityBlockPos pos)
	{
		// The base version hands back the stored block position unchanged.
		pos = m_sBlockPos;
	}

	//=----------------
	//ポジション
	//=----------------
	public virtual Vector3 GetPosition()
	{
		// Uses the local position, so the value is relative to the parent transform rather than
		// world space.
		return this.transform.localPosition;
	}

	public virtual void SetPosition( Vector3 pos )
	{
		this.transform.localPosition = pos;
	}

	public virtual void SetRotation(Vector3 rot)
	{
		// rot is a set of Euler angles in degrees, converted to a quaternion for the local
		// rotation.
		this.transform.localRotation = Quaternion.Euler( rot );
	}


	//=-----------------------
	//乱数
	//=-----------------------
	public virtual int GetRandom(int min, int max)
	{
		int iVal;

		// GlobalVariable is looked up only on the first call and reused after that.
		if( m_pGlobalVariable == null )
		{
			m_pGlobalVariable = GlobalVariable.Instance;
		}

		iVal = m_pGlobalVariable.GetRandom( min , max , "154" );

		return iVal;
	}

	//デバック用
	public void DebugOutput( string text )
	{
		if( m_pGlobalVariable == null )
		{
			m_pGlobalVariable = GlobalVariable.Instance;
		}
	}
}
