/*
 * Shows one production slot in a UI list: it holds a ProductionUnitInfo, copies its count and time
 * text into child labels and sprites, and hides them when the slot is empty. Initialize must run
 * first, because it looks up the child widgets that every other method writes to. SetCharacter,
 * AddCharaNum, SubCharaNum, DeleteChara and SwapItem change the slot's unit info and redraw it.
 * Update polls the count each frame, refreshes the time text and raises the complete flag when the
 * count falls to zero. SetPosition and ResetPos move only the "base" child, so the window sprite
 * stays in place.
 */
using UnityEngine;
using System;

public class UnitProductionItem : MonoBehaviour {
	
	ProductionUnitInfo	m_sUnitInfo;					// 製造キャラ情報
	int					m_iIndex;						// 何番目の枠か

	CharaInfo			m_pCharaInfo;					// キャラクター情報

	/// <summary>
	/// Set by Update when the count reaches zero while the time window is still shown; cleared only
	/// by Initialize and ResetCompleteFlag.
	/// </summary>
	bool				m_bComplete;					// 量産が完了したか

	// 画像関連
	GameObject	m_pBaseObj;
	UITexture	m_pTexture;	
	UILabel		m_pUnitNumString;
	UILabel		m_pTimeString;
	UISprite	m_pTimeWindow;	
	UISprite	m_pWindow;
	UISprite	m_pEraseBtn;

	Vector3		m_vOldPos;

	void Start ()
	{
	}
	
	void Update ()
	{
		// m_iNumBak starts at -1, so the first frame always takes this branch, even for an empty
		// slot.
		if (m_iNumBak != GetCharaNum())
		{
			if (GetCharaNum() > 0)
			{
				m_pTimeString.text = m_sUnitInfo.GetLastUpdateTimeString();

				// Slot 0 shows the last update time; every other slot shows the creation time
				// computed with the current boost value.
				if (m_iIndex != 0)
				{
					m_pTimeString.text = m_sUnitInfo.GetCreateTimeString(m_iBoost);
				}
				m_pTimeWindow.enabled = true;

			}
			else if (m_pTimeWindow != null && m_pTimeWindow.enabled == true)
			{
				m_pTimeString.text = "";
				m_pTimeWindow.enabled = false;
				m_bComplete = true;
			}


			if (m_pUnitNumString != null && m_sUnitInfo != null)
			{
				m_pUnitNumString.text = m_sUnitInfo.GetCapacityNum().ToString();
			}

			m_iNumBak = GetCharaNum();
		}

		// Rewritten every frame while units remain, so the time text stays current even when the
		// count does not change.
		if (GetCharaNum() > 0)
		{
			m_pTimeString.text = m_sUnitInfo.GetLastUpdateTimeString();
			
			if (m_iIndex != 0)
			{
				m_pTimeString.text = m_sUnitInfo.GetCreateTimeString(m_iBoost);
			}
		}
	}

	// 初期化
	public void Initialize ( int index )
	{		
		// Index 0 selects last-update-time display across the class, and SwapItem writes this
		// index into the unit info.
		m_iIndex = index;		
		m_pWindow		= transform.FindChild( "window" ).GetComponent<UISprite>();
		m_pBaseObj		= transform.FindChild( "base" ).gameObject;
		m_pTexture		= m_pBaseObj.transform.FindChild( "image" ).GetComponent<UITexture>();
		m_pUnitNumString= m_pBaseObj.transform.FindChild( "Num" ).GetComponent<UILabel>();
		m_pTimeString	= m_pBaseObj.transform.FindChild( "time" ).GetComponent<UILabel>();
		m_pTimeWindow	= m_pBaseObj.transform.FindChild( "timeWindow" ).GetComponent<UISprite>();
		m_pEraseBtn		= m_pBaseObj.transform.FindChild( "EraseBtn" ).GetComponent<UISprite>();
		
		m_vOldPos = transform.position;

		m_bComplete = false;
	}


	// キャラクターをセット
	public void SetCharacter( CharacterType eCharaType, int iLevel )
	{		
		m_pCharaInfo = CharacterManager.Instance.GetCharaInfo( eCharaType );
		string filePath;
		filePath = CharacterManager.Instance.CreateIconFileName( eCharaType, iLevel );
		Texture2D tex = (Texture2D)(Resources.Load("design/UI/CharaIcon/" + filePath));
		m_pTexture.mainTexture = tex;


		// Builds new unit info, and the labels stay blank with the erase button hidden until the
		// count changes.
		m_sUnitInfo = new ProductionUnitInfo();
		m_sUnitInfo.Initialize( eCharaType );

		m_pUnitNumString.text = "";
		m_pTimeString.text = "";
		m_pTimeWindow.enabled = false;
		m_pEraseBtn.enabled = false;
	}

	// キャラクターをセット
	public void SetCharacter( ProductionUnitInfo unitInfo, int iLevel )
	{
		// Adopts the caller's unit info object by reference and shows its count and time at once.
		m_sUnitInfo = unitInfo;
		m_pCharaInfo = CharacterManager.Instance.GetCharaInfo( m_sUnitInfo.GetCharacterType() );
		string filePath;
		filePath = CharacterManager.Instance.CreateIconFileName( m_sUnitInfo.GetCharacterType(), iLevel );
		Texture2D tex = (Texture2D)(Resources.Load("design/UI/CharaIcon/" + filePath));
		m_pTexture.mainTexture = tex;
		m_pUnitNumString.text = "";
		m_pTimeString.text = "";
		m_pTimeWindow.enabled = false;
		m_pEraseBtn.enabled = false;


		m_pUnitNumString.text = m_sUnitInfo.GetCapacityNum().ToString();
		m_pTimeString.text = m_sUnitInfo.GetLastUpdateTimeString();

		if (m_iIndex != 0)
		{
			m_pTimeString.text = m_sUnitInfo.GetCreateTimeString(m_iBoost);

		}
		m_pTimeWindow.enabled = true;
		m_pEraseBtn.enabled = true;
	}

	// キャラクターの数を取得
	public int GetCharaNum()
	{
		// A null unit info means an empty slot, which counts as zero.
		if (m_sUnitInfo == null)
		{
			return 0;
		}
		return m_sUnitInfo.GetCapacityNum();
	}

	// キャラクターを追加
	public void AddCharaNum()
	{
		m_sUnitInfo.AddCapacityNum( 1 );
		
		// The count label is left blank here; Update fills it next frame, because the new count
		// differs from m_iNumBak.
		m_pUnitNumString.text = "";
		m_pTimeString.text = "";
		m_pTimeWindow.enabled = true;
		m_pEraseBtn.enabled = true;
	}

	// キャラクター１減らす
	public void SubCharaNum()
	{
		m_sUnitInfo.SubCapacityNum( 1 );

		if (m_sUnitInfo.GetCapacityNum() > 0)
		{
			m_pUnitNumString.text = m_sUnitInfo.GetCapacityNum().ToString();
			m_pTimeString.text = m_sUnitInfo.GetLastUpdateTimeString();

			m_pTimeWindow.enabled = true;
			m_pEraseBtn.enabled = true;


		}
		else
		{
			m_pUnitNumString.text = "";
			m_pTimeString.text = "";
			m_pTimeWindow.enabled = false;
			m_pEraseBtn.enabled = false;
		}		
	}

	// キャラクターを削除
	public void DeleteChara()
	{
		m_sUnitInfo = null;

		// Unity's bool conversion is also false for a destroyed component.
		if ((bool)m_pTexture)
		{
			m_pTexture.mainTexture = null;
		}

		m_pUnitNumString.text = "";
		m_pTimeString.text = "";
		m_pTimeWindow.enabled = false;
		m_pEraseBtn.enabled = false;
	}

	// 製造が完了したか
	public bool IsComplete()
	{
		return m_bComplete;
	}

	// 製造完了フラグをリセット
	public void ResetCompleteFlag()
	{
		m_bComplete = false;
	}

	// キャラタイプを取得
	public CharacterType GetCharaType()
	{
		if ( m_sUnitInfo == null )
		{
			// An empty slot reports CHR_NONE.
			return CharacterType.CHR_NONE;
		}
		return m_sUnitInfo.GetCharacterType();
	}

	// テクスチャを取得
	public Texture2D GetTexture()
	{
		if ( m_pTexture == null )
		{
			return null;
		}
		if( m_pTexture.mainTexture == null )
		{
			return null;
		}
		return (Texture2D)m_pTexture.mainTexture;
	}

	// 作成開始時間を取得
	public DateTime GetCreateTime()
	{
		// Unlike GetCharaType, this reads the unit info without checking for an empty slot.
		return m_sUnitInfo.GetLastUpdateTime();
	}

	// 製造ユニット情報を取得
	public ProductionUnitInfo GetUnitInfo()
	{
		return m_sUnitInfo;
	}

	// 消去用ボタンを取得
	public GameObject GetEraseBtn()
	{
		return m_pEraseBtn.gameObject;
	}

	// 位置を直接指定
	public void SetPosition( Vector3 vPos )
	{
		// Offsets by half the screen size, then by the slot's own local position. Example: on a
		// 1280x720 screen, point (800,400) gives (160,40), and a slot at (100,0) gives (60,40).
		Vector3 vAdd = new Vector3( (Screen.width / 2f), (Screen.height / 2f), 0.0f);
		vPos -= vAdd;

		vPos -= transform.localPosition;
		vPos.z = -10.0f;
		
		m_pBaseObj.transform.localPosition = vPos;
	}

	// 位置を初期化
	public void ResetPos()
	{
		m_pBaseObj.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
	}

	// アイテムを交換
	public void SwapItem( UnitProductionItem item )
	{
		// Takes the other item's unit info object itself, not a copy, and renumbers it to this
		// slot's index; the other item is not changed here.
		m_sUnitInfo = item.GetUnitInfo();
		if (m_sUnitInfo != null)
		{
			m_sUnitInfo.SetIndex(m_iIndex);
		}
		m_pTexture.mainTexture = item.GetTexture();
		m_pUnitNumString.text = "";
		m_pTimeString.text = "";
		m_pTimeWindow.enabled = false;
		m_pEraseBtn.enabled = false;

		if (m_sUnitInfo != null)
		{
			m_pUnitNumString.text = m_sUnitInfo.GetCapacityNum().ToString();
			m_pTimeString.text = m_sUnitInfo.GetLastUpdateTimeString();
			if (m_iIndex != 0)
			{
				m_pTimeString.text = m_sUnitInfo.GetCreateTimeString(m_iBoost);
				
			}
			m_pTimeWindow.enabled = true;
			m_pEraseBtn.enabled = true;
		}
	}

	/// <summary>
	/// -1 makes the first Update refresh the labels.
	/// </summary>
	int		m_iNumBak = -1;
	int		m_iBoost = 1;
	
	// ブースト係数を更新
	public void SetBoostValue( int iBoost )
	{
		// Takes effect in the time text on the next Update.
		m_iBoost = iBoost;
	}

}
