/*
 * Holds one map node button. Initialize reads a row of string fields, stores the ID, localized
 * name, page, coordinates and rewards, and sets the child "Label" text. It also picks the button
 * sprite and whether the button is selectable from the global NPC table entry for its index.
 * SetPosition is called afterwards to place the button from the stored coordinates. The getters
 * return the stored row values. DebugRelease changes only the sprite and the selectable flag,
 * never the table.
 */
using UnityEngine;

/// <summary>
/// マップ情報ボタンクラス
/// </summary>
public class NpcInfoButton : MonoBehaviour
{
	private UILabel					m_pTitle = null;
	private UITexture				m_pSprite = null;

	// 保存データ
	private int						m_iIndex;

	// 読み込みデータ
	private string					m_ID;
	private string					m_strName;
	private int						m_iPageIndex;
	private bool					m_bIsSelect = false;
	private int						x;
	private int						y;
	private int						m_iGoldNum;
	private int						m_iManaNum;
	private int						m_iResourceNum;
	private string[]				m_strItemID = null;


	void Awake()
	{
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public bool Initialize( int index, string[] npcData )
	{
		GlobalVariable				instVar = GlobalVariable.Instance;
			
		m_iIndex		= index;
		m_ID			= npcData[ 0];
		m_strName		= npcData[ 1];
		// Column 1 is only a presence check. An empty value returns false with m_iIndex and m_ID
		// already set; otherwise the name is replaced by the message text looked up from column 2.
		if( m_strName == string.Empty )	return( false);
		m_strName		= MessageManager.Instance.GetText( npcData[ 2]);
		// int.Parse throws on a non-numeric column, so columns 3 to 8 must hold integers and the
		// row needs at least 12 entries.
		m_iPageIndex	= int.Parse(npcData[ 3]);

		x				= int.Parse(npcData[ 4]);
		y				= int.Parse(npcData[ 5]);
		
		// 報酬品
		m_iGoldNum		= int.Parse( npcData[ 6]);
		m_iManaNum		= int.Parse( npcData[ 7]);
		m_iResourceNum	= int.Parse( npcData[ 8]);
		m_strItemID		= new string[ 3];
		m_strItemID[ 0]	= npcData[ 9];
		m_strItemID[ 1]	= npcData[ 10];
		m_strItemID[ 2]	= npcData[ 11];


		m_pTitle = transform.FindChild( "Label").GetComponent<UILabel>();
		m_pTitle.text	= m_strName;

		// アイコン設定

		// 最初期はここのみ
		if( m_iIndex == (int)NpcMapType.TYPE_VILLAGE && instVar.GetNpcTable( m_iIndex) == 0)
		{
			instVar.SetNpcTable( m_iIndex, NpcReleaseStatus.NewStage);
		}



		UISprite		pSprite = transform.GetComponent<UISprite>();
		// 未開放
		if( instVar.GetNpcTable( m_iIndex) == (int)NpcReleaseStatus.None)
		{
			pSprite.spriteName	= "icon_0049";
			m_bIsSelect = false;
		}
		// 新規開放
		else if( instVar.GetNpcTable( m_iIndex) == (int)NpcReleaseStatus.NewStage)
		{
			pSprite.spriteName	= "icon_0052";
			m_bIsSelect = true;
		}
		// 攻め入り開放
		else if( instVar.GetNpcTable( m_iIndex) == (int)NpcReleaseStatus.ReleaseStage)
		{
			pSprite.spriteName	= "icon_0051";
			m_bIsSelect = true;
		}
		// 占領状態
		else if( instVar.GetNpcTable( m_iIndex) == (int)NpcReleaseStatus.CompleteStage)
		{
			pSprite.spriteName	= "icon_0050";
			m_bIsSelect = true;
		}
		// スペシャル
		else if( instVar.GetNpcTable( m_iIndex) == (int)NpcReleaseStatus.ReleaseStage2)
		{
			pSprite.spriteName	= "icon_0109";
			m_bIsSelect = true;
		}

		return( true);
	}
	
	/// <summary>
	/// DEBUG用
	/// リリースさせる
	/// </summary>
	public void DebugRelease()
	{
		GlobalVariable		instVar = GlobalVariable.Instance;
		
		UISprite		pSprite = transform.GetComponent<UISprite>();
		// 未開放
		if( instVar.GetNpcTable( m_iIndex) == (int)NpcReleaseStatus.None)
		{
			pSprite.spriteName	= "icon_0052";
			m_bIsSelect = true;
		}
	}

	/// <summary>
	/// アイコン表示位置を決定
	/// </summary>
	public void	SetPosition()
	{

		// Flips the y axis and shifts the origin: x=600, y=100 gives (32, 220, 0).
		transform.localPosition = new Vector3( x - 568, 320 - y, 0.0f);

		transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f);
	}

	/// <summary>
	/// ID取得
	/// </summary>
	public string GetID()
	{
		return( m_ID);
	}

	/// <summary>
	/// ステージ番号を取得
	/// </summary>
	/// <returns>ステージ番号</returns>
	public int GetNpcIndex()
	{
		return( m_iIndex);
	}

	/// <summary>
	/// 名前の取得
	/// </summary>
	/// <returns>ステージ名</returns>
	public string GetStageName()
	{
		return( m_strName);
	}

	/// <summary>
	/// ページ番号を取得
	/// </summary>
	/// <returns>ページ番号</returns>
	public int	GetPageIndex()
	{

		return( m_iPageIndex);
	}

	/// <summary>
	/// 報酬（ゴールド）を取得
	/// </summary>
	public int GetGoldNum()
	{
		return( m_iGoldNum);
	}

	/// <summary>
	/// 報酬（マナ）の取得
	/// </summary>
	public int GetManaNum()
	{
		return( m_iManaNum);
	}

	/// <summary>
	/// 報酬（リソース）を取得
	/// </summary>
	public int GetResourceNum()
	{
		return( m_iResourceNum);
	}

	/// <summary>
	/// 報酬（ITEM）を取得
	/// </summary>
	public string GetItemID( int index)
	{
		// index must be 0 to 2; m_strItemID is null until Initialize reaches the reward columns.
		return( m_strItemID[ index]);
	}


	/// <summary>
	/// 選択可能かチェック
	/// </summary>
	public bool	IsSelect()
	{
		return( m_bIsSelect);
	}
}
