/*
 * In the Recovery play type only, builds a row of icons from the recovery item entries that have a
 * hero or magic type, and tracks which icon is selected. The template button itself becomes the
 * first icon, and later icons are clones of it. In other play types Awake returns early, leaving
 * the icon list empty and the scroll and grid references null, which Disp checks for. A tap on a
 * new icon enlarges and stores it. A repeat tap on a hero icon whose item is used up may set the
 * hero skill, with no battle log entry.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// リカバリーアイテム管理
/// </summary>
public class BattleRecoveryItemManager : MonoBehaviour
{
    //=====================================================
	// 定数
	//=====================================================
	// ボタン数
	private	int	m_iIconNum;

	//=====================================================
	// 非公開変数
	//=====================================================
	// コンポーネント保管
	private InputManager			m_pInputMng;
	private CharacterManager		m_pCharaMng;
	private MagicManager			m_pMagicMng;
	private BattleManager			m_pBattleMng;
	private GlobalVariable			m_pGlobalValMng;
	/// <summary>
	/// Assigned in Awake, from the global variable store, only in the Recovery play type.
	/// </summary>
	private RecoveryItemManager		m_pRecoveryItemMng;

	// 選択中
	private bool m_bSelect;

	// 親スクロールオブジェクト
	private UIScrollView m_pScrollBaseObj;
	/// <summary>
	/// Grid under the scroll panel that parents the icons and repositions them after Awake adds
	/// them.
	/// </summary>
	private UIGrid m_pGridBaseObj;
	private GameObject	m_pButtonBaseObj;

	// ボタンリスト
	private List<CharaBtnIconBase> m_pIconClassObjectList;

	// 選択中
	private GameObject m_pSelectedObject;			// 選択オブジェクト
	private CharaBtnIconBase m_pSelectedCharaBtn;	// 選択時のアイコン情報

	//=====================================================
	// 関数
	//=====================================================
	///------------------------------------
	/// @brief 初期化
	///-------------------------------------
	void Awake()
	{
		int i;
		// Counts icons actually created; it gives each icon its index, name and x offset, and
		// becomes m_iIconNum.
		int iActiveCount = 0;

		m_pInputMng =  InputManager.Instance;
		m_pCharaMng =  CharacterManager.Instance;
		m_pMagicMng = MagicManager.Instance;
		m_pBattleMng = GameObject.Find( "BattleProcObj" ).GetComponent<BattleManager>();
		m_pGlobalValMng = GlobalVariable.Instance;

		m_pIconClassObjectList = new List<CharaBtnIconBase>();

		// リカバリーモード以外なら
		if( m_pGlobalValMng.GetBattlePlayType() != BattlePlayType.Recovery ){
			// Outside Recovery the method ends with an empty icon list and m_iIconNum at 0, so the
			// loops in other methods do nothing.
			return;
		}

		// スクロールオブジェクト取得
		m_pScrollBaseObj = this.transform.FindChild("Container/ScrollOffset/ScrollPanel").GetComponent<UIScrollView>();

		// アイコンウィンドウ
		m_pGridBaseObj = m_pScrollBaseObj.transform.FindChild("Grid").GetComponent<UIGrid>();

		// ボタンオブジェクト取得
		m_pButtonBaseObj = m_pGridBaseObj.transform.FindChild( "item" ).gameObject;

		// アイテム管理情報を取得する
		m_pRecoveryItemMng = m_pGlobalValMng.GetRecoveryItemManager();
		for( i = 0; i < m_pRecoveryItemMng.GetRecoveryItemNum(); i ++ ){

			GameObject objBtn;

			// リカバリーアイテム情報
			RecoveryItemInfo pRecoveryItemInfo = m_pRecoveryItemMng.GetRecoveryItem( i );

			// キャラ情報取得
			CharaBtnIconBase pCharaBtnIconBase;
			// Entries with neither a hero type nor a magic type are skipped without using an
			// index, so icon i matches recovery item i only while no earlier entry was skipped.
			CharacterType eCharacterType = pRecoveryItemInfo.GetHeroType();
			MagicType eMagicType = pRecoveryItemInfo.GetMagicType();

			// キャラクタータイプがNoneで魔法もNoneならパス
			if( eCharacterType == CharacterType.CHR_NONE && eMagicType == MagicType.None ){
				continue;
			}

			if( iActiveCount == 0 ){
				// The first accepted entry uses the template itself rather than a clone; it is not
				// deactivated here, so it appears as a real icon.
				objBtn = m_pButtonBaseObj;
			}else{
				// プレハブからオブジェクトを複製
				objBtn = Instantiate( m_pButtonBaseObj ) as GameObject;
			}
			// 名前を変える
			objBtn.name = iActiveCount.ToString( "d3" );// 連番
			// 親オブジェクトを設定する
			objBtn.transform.parent = m_pGridBaseObj.transform;
			// ボタンの位置をセット
			objBtn.transform.localPosition = new Vector3(( 0.1f + ( iActiveCount * 0.1f ) ), 0 ,0 );
			// 縮尺を調整する
			objBtn.transform.localScale = new Vector3( 1 ,1 ,1 );

			// Hero icons are initialized with the item's level and as not rental, and hide their
			// count label; magic icons show it. Character resources are requested with the hero
			// type, which is CHR_NONE for magic icons.
			pCharaBtnIconBase = objBtn.GetComponent<CharaBtnIconBase>();

			// キャラのアイコンにする
			if( eCharacterType != CharacterType.CHR_NONE ){

				// アイコン情報初期化	
				pCharaBtnIconBase.Initialize( iActiveCount, eCharacterType, pRecoveryItemInfo.GetLevel(), false );
				// 所持数を非表示
				pCharaBtnIconBase.SetLabelActive( false );

			// 魔法のアイコンにする
			}else if( eMagicType != MagicType.None ){

				// アイコン情報初期化
				pCharaBtnIconBase.Initialize( iActiveCount, eMagicType, pRecoveryItemInfo.GetLevel() );
				// 所持数を表示
				pCharaBtnIconBase.SetLabelActive( true );
			}

			// リソース読み込み
			m_pCharaMng.AddCharaResource( eCharacterType );

			// 配列に格納
			m_pIconClassObjectList.Add( pCharaBtnIconBase );

			iActiveCount ++;
		}
		// アクティブ数を保存
		m_iIconNum = iActiveCount;

		// グリッド更新
		m_pGridBaseObj.repositionNow = true;

		// 残量更新
		UpdateCharaNum( -1 );

		// Selects the first icon; with no icons, _SelectItem returns at once.
		_SelectItem( 0 );
	}
	
	// 選択中か
	public bool	IsSelect()
	{
		return m_bSelect;
	}

	/// <summary>
	/// タッチしたボタン情報を取得する
	/// </summary>
	/// <returns></returns>
	public CharaBtnIconBase GetTouchIcon()
	{
		return m_pSelectedCharaBtn;
	}

	/// <summary>
	/// アイコンボタンを取得する
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	public CharaBtnIconBase GetIcon( int index )
	{
		if( index >= m_pIconClassObjectList.Count ){
			return null;
		}

		return m_pIconClassObjectList[ index ];
	}

	///------------------------------------
	/// @brief 処理
	///-------------------------------------
	public void Process()
	{
		for( int i = 0;i < m_pIconClassObjectList.Count; i ++ ){
			CharaBtnIconBase pCharaIcon = m_pIconClassObjectList[i];
			pCharaIcon.Process();
		}
	}
#region 関数
	
	/// <summary>
	/// 表示ON
	/// </summary>
	/// <param name="bValue">true = ON</param>
	public void	Disp( bool bValue ){
		// Null outside the Recovery play type, where Awake returns before finding the scroll
		// panel.
		if( m_pScrollBaseObj == null ){
			return;
		}
		m_pScrollBaseObj.gameObject.GetComponent<UIPanel>().enabled = bValue;
	}

	// ボタンが押された時の処理（UIEventListenerのdelegate関数のケース）
	void InuOnButtonClick( GameObject obj )
	{
		// Matches the tapped object against each icon component's GameObject; no tutorial filter
		// applies, and the enter sound plays for every match.
		for( int i = 0;i < m_iIconNum; i ++ ){
			if( m_pIconClassObjectList[i].gameObject == obj ){
				// タップされた場所により処理を分けて実行する
				_SelectItem( i );

				// サウンドマネージャからSEを呼び出す
				SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
			}
		}
	}
	void _SelectItem( int index )
	{
		bool bSelect = false;

		// A repeat tap on the selected icon takes the hero skill path; any other tap moves the
		// selection.
		if( m_pIconClassObjectList.Count == 0 ){
			return;
		}

		// 選択されていたボタンをもう一度押したとき
		if( m_pSelectedObject == m_pIconClassObjectList[index].gameObject ){

			// 情報を取得
			CharaBtnIconBase pCharaBtnIcon = m_pIconClassObjectList[index];
			// 主人公キャラなら
			if( m_pCharaMng.IsHeroType( pCharaBtnIcon.GetCharacterType() ) ){
				// アイテム管理からアイテム情報を取得
				RecoveryItemInfo pRecoveryItemInfo = m_pRecoveryItemMng.GetRecoveryItem( pCharaBtnIcon.GetUserID(), pCharaBtnIcon.GetCharacterType() );
				// 残量が０以下なら
				if( pRecoveryItemInfo.GetCapacityNum() <= 0 ){

					// 出陣工程の人数を取得
					int iNum = m_pCharaMng.GetCharaCount( CharacterType.CHR_NONE );
					// キャラ情報を取得
					CharaBaseClass pCharaBase = m_pCharaMng.GetChara( CharacterType.CHR_NONE, pCharaBtnIcon.GetHeroIndex() );
					// 死んでいたら返す
					if( pCharaBase.IsDead() == true ){
						// The item is found by the icon's user ID and character type and must have
						// zero or negative capacity left. The character at the icon's hero index
						// must be alive, be of the icon's type and not have used its skill; only
						// then is the skill set.
						return;
					}
					// アイコンとキャラの種類が違うなら返す
					if( pCharaBtnIcon.GetCharacterType() != pCharaBase.GetCharaType() ){
						return;
					}
					// すでに発動済みなら返す
					if( pCharaBase.GetHeroSkillFlag() == true ){
						return;
					}

					// キャラ情報にスキルを登録
					pCharaBase._HeroSetSkill();
				}
			}

		}else{
			// すでに選択中のボタンがあるなら
			if( m_pSelectedObject ){
				// 縮尺を元に戻す
				m_pSelectedObject.transform.localScale = new Vector3( 1, 1, 1 );
			}

			// 情報を取得
			CharaBtnIconBase pCharaBtnIcon = m_pIconClassObjectList[index];

			// キャラのアイコンなら
			if( pCharaBtnIcon.GetCharacterType() != CharacterType.CHR_NONE ){
				bSelect = true;
			// 魔法なら
			}else if( pCharaBtnIcon.GetMagicType() != MagicType.None ){
				bSelect = true;
			}

			// Only icons with a character or magic type are stored, enlarged to 1.2 on x and y,
			// and flagged as selected; the previous icon was already shrunk back to scale 1.
			if( bSelect ){
				// 選択したアイコン情報を格納
				m_pSelectedCharaBtn = pCharaBtnIcon;
			
				// 選択しているオブジェクトを保存する
				m_pSelectedObject = m_pIconClassObjectList[index].gameObject;

				// 選択中のフラグを立てる
				m_bSelect = true;

				// 縮尺を大きくする
				pCharaBtnIcon.transform.localScale = new Vector3( 1.2f, 1.2f, 1 );
			}
		}
	}

	/// <summary>
	/// 数を更新
	/// </summary>
	/// <param name="index">アイコンの番号 ※-1なら全部</param>
	public void UpdateCharaNum( int index )
	{
		CharaBtnIconBase pCharaBtnIcon;

		// A non-negative index refreshes one icon, and a negative index refreshes all m_iIconNum
		// icons. Both the hero and the magic branch read the recovery item at the icon's own
		// index.
		if( index >= 0 ){
			// 文字列初期化
			string strText = string.Empty;
			int iCapacityNum = 0;

			pCharaBtnIcon = m_pIconClassObjectList[index];
			// 出撃用アイコンなら
			if( pCharaBtnIcon.GetCharacterType() != CharacterType.CHR_NONE ){
				// アイテム管理情報を取得する
				RecoveryItemInfo pRecoveryItemInfo = m_pRecoveryItemMng.GetRecoveryItem( index );
				// A null item leaves the label empty and the count at 0, which grays the icon; a
				// count of 1 shows 1 and is not grayed here.
				if( pRecoveryItemInfo != null ){
					strText = pRecoveryItemInfo.GetCapacityNum().ToString();
					iCapacityNum = pRecoveryItemInfo.GetCapacityNum();
				}

			// 魔法アイコンなら
			}else{
				// アイテム情報を取得する
				RecoveryItemInfo pRecoveryItemInfo = m_pRecoveryItemMng.GetRecoveryItem( index );
				if( pRecoveryItemInfo != null ){
					strText = pRecoveryItemInfo.GetCapacityNum().ToString();
					iCapacityNum = pRecoveryItemInfo.GetCapacityNum();
				}
			}

			// キャラアイコンに残量を適応
			pCharaBtnIcon.SetLabel( strText );

			// ０以下ならアイコンを無効グレーにする
			if( iCapacityNum <= 0 ){
				pCharaBtnIcon.SetGray();
			}

		}else{
			// すべて
			int iCapacityNum = 0;

			// Same lookup per icon, using the loop index as the recovery item index.
			for( int i = 0; i < m_iIconNum; i ++ ){
				string strText = string.Empty;

				pCharaBtnIcon = m_pIconClassObjectList[i];
				// 出撃用アイコンなら
				if( pCharaBtnIcon.GetCharacterType() != CharacterType.CHR_NONE ){
					// アイテム管理情報を取得する
					RecoveryItemInfo pRecoveryItemInfo = m_pRecoveryItemMng.GetRecoveryItem( i );
					if( pRecoveryItemInfo != null ){
						strText = pRecoveryItemInfo.GetCapacityNum().ToString();
						iCapacityNum = pRecoveryItemInfo.GetCapacityNum();
					}

				// 魔法アイコンなら
				}else{
					// アイテム情報を取得する
					RecoveryItemInfo pRecoveryItemInfo = m_pRecoveryItemMng.GetRecoveryItem( i );
					if( pRecoveryItemInfo != null ){
						strText = pRecoveryItemInfo.GetCapacityNum().ToString();
						iCapacityNum = pRecoveryItemInfo.GetCapacityNum();
					}
				}

				// アイコンに残量を適用
				pCharaBtnIcon.SetLabel( strText );

				// ０以下ならアイコンを無効グレーにする
				if( iCapacityNum <= 0 ){
					pCharaBtnIcon.SetGray();
				}
			}
		}
	}

#endregion

}
