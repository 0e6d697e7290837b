/*
 * Builds the battle button row and tracks which button is selected. Awake caches the singleton
 * managers and scene objects, hides the template button and calls SetIcon. SetIcon clones the
 * template once per employed unit with remaining capacity, then once per magic entry with
 * remaining capacity. The GameObjects and their CharaBtnIconBase components go into two lists that
 * share indexes, with m_iButtonNum as their count. Taps arrive through InuOnButtonClick, which
 * applies tutorial step filters and then calls _SelectItem. A first tap enlarges and stores a
 * button; a repeat tap on a hero at zero capacity may start the hero skill.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// バトルメニュー管理
/// </summary>
public class BattleMenuManager : MonoBehaviour
{
    //=====================================================
	// 定数
	//=====================================================
	// ボタン数
	private	int	m_iButtonNum = 9;
	
	//=====================================================
	// 非公開変数
	//=====================================================
	// コンポーネント保管
	private InputManager			m_pInputMng;
	private CharacterManager		m_pCharaMng;
	private UnitManager				m_pUnitMng;
	private MagicManager			m_pMagicMng;
	/// <summary>
	/// Located by scene object name in Awake, and read only to get the battle frame for the hero
	/// skill log entry.
	/// </summary>
	private BattleManager			m_pBattleMng;
	private GlobalVariable			m_pGlobalValMng;
	private TutorialManager			m_pTutorialMng;

	// 選択中
	private bool m_bSelect;

	// 親スクロールオブジェクト
	private UIScrollView m_pScrollBaseObj;
	/// <summary>
	/// Parent of every cloned button; its UIGrid component is told to reposition after SetIcon adds
	/// buttons.
	/// </summary>
	private GameObject m_pButtonWindowObj;
	// ボタン元オブジェクト
	private GameObject m_pButtonBaseObject;
	// ボタンリスト
	private List<GameObject> m_pIconObjectList;
	/// <summary>
	/// Holds the component of the button at the same index in m_pIconObjectList; every add and
	/// clear touches both lists together so the indexes stay aligned.
	/// </summary>
	private List<CharaBtnIconBase> m_pIconClassObjectList;

	// 選択中
	private GameObject m_pSelectedObject;			// 選択オブジェクト
	/// <summary>
	/// Set only when _SelectItem accepts an icon with a character or magic type, and returned by
	/// GetTouchIcon; null until then.
	/// </summary>
	private CharaBtnIconBase m_pSelectedCharaBtn;	// 選択時のアイコン情報

	/// <summary>
	/// Raised by InuOnButtonClick after a tap that passed the tutorial filters and cleared at the
	/// end of Process, so IsIconTouch reports a tap made since the previous Process call.
	/// </summary>
	private bool	m_bIconTouch;

	//=====================================================
	// 関数
	//=====================================================
	///------------------------------------
	/// @brief 初期化
	///-------------------------------------
	void Awake()
	{
		m_pInputMng =  InputManager.Instance;
		m_pCharaMng =  CharacterManager.Instance;
		m_pUnitMng = UnitManager.Instance;
		m_pMagicMng = MagicManager.Instance;
		// GameObject.Find returns null when no object has this name, and the GetComponent call on
		// it then throws, so the scene must contain this object before this component wakes.
		m_pBattleMng = GameObject.Find( "BattleProcObj" ).GetComponent<BattleManager>();
		m_pGlobalValMng = GlobalVariable.Instance;
		m_pTutorialMng	= TutorialManager.Instance;

		// スクロールオブジェクト取得
		m_pScrollBaseObj = this.transform.FindChild("Container/ScrollOffset/ScrollPanel").GetComponent<UIScrollView>();

		// アイコンウィンドウ
		m_pButtonWindowObj = this.transform.FindChild( "Container/ScrollOffset/ScrollPanel/Grid" ).gameObject;

		// ボタンオブジェクト取得
		m_pButtonBaseObject = this.transform.FindChild( "Container/ScrollOffset/ScrollPanel/Grid/item" ).gameObject;
		// The template stays inactive and outside the lists; each clone is activated in SetIcon.
		m_pButtonBaseObject.SetActive( false );

		// リストを生成
		m_pIconObjectList = new List<GameObject>();
		m_pIconClassObjectList = new List<CharaBtnIconBase>();

		// アイコンの表示設定をする
		SetIcon();
	}


	// アイコンのリセットをする
    public void ResetIcon()
    {
		// Destroys each cloned button; the template is never in the lists, so it is kept for the
		// next SetIcon.
		for( int i = 0;i < m_pIconObjectList.Count; i++ ){
			Destroy( m_pIconObjectList[i].gameObject );
			m_pIconClassObjectList[i] = null;
		}

		// SetIcon appends without clearing, so this is what empties both lists before a rebuild;
		// m_iButtonNum is left as is until SetIcon sets it again from zero.
		m_pIconObjectList.Clear();
		m_pIconClassObjectList.Clear();
    }

	/// <summary>
	/// バトルに出撃する設定されたキャラアイコンを作る 
	/// </summary>
	public void SetIcon()
	{
		// グリッドを取得
		UIGrid gridScript = (UIGrid)m_pButtonWindowObj.GetComponent( "UIGrid" );

		// ボタンオブジェクトの数
		m_iButtonNum = 0;

		int iLevel;

		GameObject objBtn;
		UnitInfo pUnitInfo;
		CharaBtnIconBase pCharaBtnIconBase;

		CharacterType	eCharacterType;

		// キャラ情報からボタンオブジェクトを作る
		for( int i = 0;i < m_pUnitMng.GetEmployUnitNum(); i++ ){
			// Units with zero or negative capacity are skipped, so a button index matches the
			// employ-unit index only while no earlier unit was skipped: capacities 3, 0, 2 give
			// buttons 000 and 001 for units 0 and 2.
			pUnitInfo = m_pUnitMng.GetEmployUnit( i );

			if( pUnitInfo.GetCapacityNum() <= 0 ){
				continue;
			}

			// キャラ情報よりレベルを取得
			iLevel = CharacterManager.Instance.GetUnitLevel( pUnitInfo.GetCharacterType() );
			// Rental units carry their own level, which replaces the level the character manager
			// keeps for that character type.
			if( pUnitInfo.IsRental() == true ){
				iLevel = pUnitInfo.GetLevel();
			}

			// プレハブからオブジェクトを複製
			objBtn = Instantiate( m_pButtonBaseObject ) as GameObject;
			// The clone keeps the template's CharaBtnIconBase, so every button has this component.
			pCharaBtnIconBase = objBtn.GetComponent<CharaBtnIconBase>();

			objBtn.SetActive( true );
			// 親オブジェクトを設定する
			objBtn.transform.parent = m_pButtonWindowObj.transform;
			// 名前を変える
			objBtn.name = m_iButtonNum.ToString( "d3" );// 連番
			// ボタンの位置をセット
			objBtn.transform.localPosition = new Vector3(( 0.1f + ( m_iButtonNum * 0.1f ) ), 0 ,0 );
			// 縮尺を調整する
			objBtn.transform.localScale = new Vector3( 1 ,1 ,1 );

			// Character type defaults to CHR_NONE and is then taken from the unit; the icon is
			// initialized with the button index, type, level and rental flag, and its label shows
			// the capacity.
			eCharacterType	= CharacterType.CHR_NONE;
			if( pUnitInfo != null ){
				eCharacterType = pUnitInfo.GetCharacterType();
			}

			// アイコン情報初期化
			pCharaBtnIconBase.Initialize( m_iButtonNum, eCharacterType, iLevel, pUnitInfo.IsRental() );
			// 所持数を設定
			pCharaBtnIconBase.SetLabel( pUnitInfo.GetCapacityNum().ToString() );


			// リソース読み込み
			m_pCharaMng.AddCharaResource( eCharacterType );

			// 配列に格納
			m_pIconObjectList.Add( objBtn );
			// Object and component are appended together so the same index reaches both.
			m_pIconClassObjectList.Add( pCharaBtnIconBase );

			// The count doubles as the next button's index, name and x offset: the fourth button
			// is named 003 and placed at x 0.4 before the grid repositions it.
			m_iButtonNum ++;
		}

		// GlobalValから生成する魔法データを持ってくる
		for( int i = 0; i < m_pGlobalValMng.GetMagicDataNum(); i ++ ){

			// Magic buttons continue the same numbering after the unit buttons, so their indexes
			// start at the number of unit buttons created.
			MagicInfo pMInfo = m_pGlobalValMng.GetMagicData( i );

			// Entries with zero or negative capacity get no button; created magic icons are
			// initialized with level 0.
			if( pMInfo.GetCapacityNum() <= 0 ){
				continue;
			}

			// プレハブからオブジェクトを複製
			objBtn = Instantiate( m_pButtonBaseObject ) as GameObject;
			pCharaBtnIconBase = objBtn.GetComponent<CharaBtnIconBase>();

			objBtn.SetActive( true );
			// 親オブジェクトを設定する
			objBtn.transform.parent = m_pButtonWindowObj.transform;
			// 名前を変える
			objBtn.name = m_iButtonNum.ToString( "d3" );// 連番
			// ボタンの位置をセット
			objBtn.transform.localPosition = new Vector3(( 0.1f + ( m_iButtonNum * 0.1f ) ), 0 ,0 );
			// 縮尺を調整する
			objBtn.transform.localScale = new Vector3( 1 ,1 ,1 );

			MagicType	eMType	= pMInfo.GetMagicType();

			// アイコン情報初期化
			pCharaBtnIconBase.Initialize( m_iButtonNum, eMType, 0 );

			// 配列に格納
			m_pIconObjectList.Add( objBtn );
			m_pIconClassObjectList.Add( pCharaBtnIconBase );

			m_iButtonNum ++;
		}

		// グリッド更新
		gridScript.repositionNow = true;
		// Z座標を0にする
		for( int i = 0;i < m_iButtonNum; i ++ ){
			// Setting repositionNow only flags the grid; this loop sets the z of each button's
			// local position to 0 and leaves x and y. After it, all labels are refreshed and the
			// first button is selected, which does nothing when no button was created.
			objBtn = m_pIconObjectList[i];
			
			Vector3 v3LocalPos = objBtn.transform.localPosition;
			v3LocalPos.z = 0;
			objBtn.transform.localPosition = v3LocalPos;
		}

		// 所持数を更新
		UpdateCharaNum( -1 );

		// 仮に１番目のアイテムを選択させる
		_SelectItem( 0 );

	}
	
	// フォント更新
	public void	UpdateFont()
	{
		// フォントの更新
		m_pGlobalValMng.ChangeUILabelFont( this.gameObject );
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
		// Returns the last icon accepted by _SelectItem, or null before any.
		return m_pSelectedCharaBtn;
	}

	/// <summary>
	/// アイコンボタンを取得する
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	public CharaBtnIconBase GetIcon( int index )
	{
		// Only the upper bound is checked; a negative index makes the list indexer throw
		// ArgumentOutOfRangeException.
		if( index >= m_pIconClassObjectList.Count ){
			return null;
		}

		return m_pIconClassObjectList[ index ];
	}
	/// <summary>
	/// コールしたキャラタイプのアイコンを返す
	/// </summary>
	/// <returns>The icon.</returns>
	/// <param name="eCharaType">E chara type.</param>
	public CharaBtnIconBase GetIcon( CharacterType eCharaType ){
		// Returns the first icon in list order whose character type matches, or null if none does.
		for( int i = 0;i < m_pIconClassObjectList.Count; i ++ ){
			if( eCharaType == m_pIconClassObjectList[i].GetCharacterType() ){
				return m_pIconClassObjectList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 主人公のアイコンを探して返す
	/// </summary>
	/// <param name="bRentalFlag">レンタルかどうか</param>
	/// <returns>The hero icon.</returns>
	public CharaBtnIconBase GetHeroIcon( bool bRentalFlag ){
		// With the rental flag set, the first rental icon is returned whatever its type; otherwise
		// the first hero-type icon that is not rental. Returns null when nothing matches.
		for( int i = 0;i < m_pIconClassObjectList.Count; i ++ ){
			if( bRentalFlag ){
				if( m_pIconClassObjectList[i].IsRental() ){
					return m_pIconClassObjectList[i];
				}
			}else{
				if( CharacterManager.Instance.IsHeroType( m_pIconClassObjectList[i].GetCharacterType() ) && !m_pIconClassObjectList[i].IsRental() ){
					return m_pIconClassObjectList[i];
				}
			}
		}
		return null;
	}

	// チュートリアル用
	public bool	IsIconTouch()
	{
		return	m_bIconTouch;
	}

	///------------------------------------
	/// @brief 処理
	///-------------------------------------
	public void Process()
	{
		// Forwards the per-frame update to each icon before the tap flag is cleared, so a tap
		// stays visible only until this call ends.
		for( int i = 0;i < m_pIconClassObjectList.Count; i ++ ){
			CharaBtnIconBase pCharaIcon = m_pIconClassObjectList[i];
			pCharaIcon.Process();
		}

		m_bIconTouch	= false;
	}

	/// <summary>
	/// 表示ON
	/// </summary>
	/// <param name="bValue">true = ON</param>
	public void	Disp( bool bValue ){
		// Enables or disables the UIPanel on the scroll object, showing or hiding the buttons
		// without deactivating them.
		m_pScrollBaseObj.gameObject.GetComponent<UIPanel>().enabled = bValue;
	}

#region 関数

	// ボタンが押された時の処理（UIEventListenerのdelegate関数のケース）
	void InuOnButtonClick( GameObject obj )
	{
		// The tapped object is matched by reference against each button; a GameObject not in the
		// list does nothing.
		for( int i = 0;i < m_iButtonNum; i ++ ){
			if( m_pIconObjectList[i] == obj ){
				// During the Single2 tutorial, HERO_ICON accepts only a non-rental hero,
				// ARCHER_ICON only PC_ARCHER, and TAP_START and TAP_5 reject every tap. During
				// Multi, RENTAL_HERO_ICON accepts only a rental hero, HERO_MODEL and HERO_ICON
				// only a non-rental hero, and TAP_START rejects every tap. Any other tutorial type
				// or step lets the tap through.
				if( m_pTutorialMng.GetTutorialType() == Tutorial.Single2 ){
					if( m_pTutorialMng.GetNowParam() == TutorialParam.HERO_ICON ){
						if( m_pCharaMng.IsHeroType( m_pIconClassObjectList[i].GetCharacterType() ) == false ||
							m_pIconClassObjectList[i].IsRental() == true )
						{
							return;
						}
					}else if( m_pTutorialMng.GetNowParam() == TutorialParam.TAP_START ){
						return;
					}else if( m_pTutorialMng.GetNowParam() == TutorialParam.ARCHER_ICON ){
						if( m_pIconClassObjectList[i].GetCharacterType() != CharacterType.PC_ARCHER ){
							return;
						}
					}else if( m_pTutorialMng.GetNowParam() == TutorialParam.TAP_5 ){
						return;
					}
				}else if( m_pTutorialMng.GetTutorialType() == Tutorial.Multi ){
					if( m_pTutorialMng.GetNowParam() == TutorialParam.RENTAL_HERO_ICON ){
						if( m_pCharaMng.IsHeroType( m_pIconClassObjectList[i].GetCharacterType() ) == false ||
							m_pIconClassObjectList[i].IsRental() == false )
						{
							return;
						}
					}else if( m_pTutorialMng.GetNowParam() == TutorialParam.HERO_MODEL ){
						if( m_pCharaMng.IsHeroType( m_pIconClassObjectList[i].GetCharacterType() ) == false ||
							m_pIconClassObjectList[i].IsRental() == true )
						{
							return;
						}
					}else if( m_pTutorialMng.GetNowParam() == TutorialParam.TAP_START ){
						return;
					}else if( m_pTutorialMng.GetNowParam() == TutorialParam.HERO_ICON ){
						if( m_pCharaMng.IsHeroType( m_pIconClassObjectList[i].GetCharacterType() ) == false ||
							m_pIconClassObjectList[i].IsRental() == true )
						{
							return;
						}
					}
				}
				// タップされた場所により処理を分けて実行する
				_SelectItem( i );
				// The enter sound plays even when the tap was a repeat on the selected button.
				m_bIconTouch	= true;

				// サウンドマネージャからSEを呼び出す
				SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
			}
		}
	}

	/// <summary>
	/// 選択しているオブジェクトの確保のみ行う
	/// </summary>
	/// <param name="index"></param>
	public void _SetSelectItem( int index  )
	{
		// 選択しているオブジェクトの保存
		m_pSelectedObject = m_pIconObjectList[index];
	}

	// アイテムを選択したときの処理
	public void _SelectItem( int index )
	{
		// A tap on the already selected button takes the hero skill path, and a tap on any other
		// button moves the selection. With no buttons the method returns before reading the list,
		// so SetIcon's call with index 0 on an empty menu does nothing; otherwise index must lie
		// within the list.
		bool bEnableFlag = false;

		if( m_pIconObjectList.Count == 0 ){
			return;
		}

		// 選択されていたボタンをもう一度押したとき
		if( m_pSelectedObject == m_pIconObjectList[index] ){

			// 情報を取得
			CharaBtnIconBase pCharaBtnIcon = m_pIconClassObjectList[index];
			// 主人公キャラなら
			if( m_pCharaMng.IsHeroType( pCharaBtnIcon.GetCharacterType() ) ){
				// ユニット情報を取得
				UnitInfo pUnitInfo = m_pUnitMng.GetEmployUnit( pCharaBtnIcon.GetIndex() );
				// 残量が０以下なら
				if( pUnitInfo.GetCapacityNum() <= 0 ){

					// キャラ情報を取得
					CharaBaseClass pCharaBase = m_pCharaMng.GetChara( CharacterType.CHR_NONE, pCharaBtnIcon.GetHeroIndex() );
					// 死んでいたら返す
					if( pCharaBase.IsDead() == true ){
						// The skill path runs only for a hero icon whose unit, fetched by the
						// icon's index, has zero or negative capacity left. The character at the
						// icon's hero index must be alive, be of the icon's type and not have used
						// its skill yet; any failing check returns without change.
						return;
					}
					// アイコンとキャラの種類が違うなら返す
					if( pCharaBtnIcon.GetCharacterType() != pCharaBase.GetCharaType() ){
						return;
					}
					// すでに発動済みなら返す
					if( pCharaBase.GetHeroSkillFlag() == true ){
						// When all checks pass, the skill is set on the character; outside the
						// Recovery and Replay play types, the current battle frame and this button
						// index are also added to the battle log.
						return;
					}

					// キャラ情報にスキルを登録
					pCharaBase._HeroSetSkill();

					// ゲームモードが再生以外なら記録する
					if( m_pGlobalValMng.GetBattlePlayType() != BattlePlayType.Recovery &&
						m_pGlobalValMng.GetBattlePlayType() != BattlePlayType.Replay ){
						// フレームの取得
						int iFrame = m_pBattleMng.GetBattleFrame();
						// ログ情報にフレームを追加
						BattleLogManager.Instance.AddFrame( iFrame, 0, 0, index, true );
					}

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
			// キャラの情報が有効なら
			if( pCharaBtnIcon.GetCharacterType() != CharacterType.CHR_NONE ){
				// A button is accepted if it has a character type, or else a magic type; it is
				// then stored, enlarged to 1.2 on x and y, and the selection flag is raised.
				bEnableFlag	= true;
			}else if( pCharaBtnIcon.GetMagicType() != MagicType.None ){
				bEnableFlag	= true;
			}

			// 情報が有効の時だけセットする
			if( bEnableFlag ){

				// アイコン情報のセット
				m_pSelectedCharaBtn = pCharaBtnIcon;

				// 選択しているオブジェクトの保存
				m_pSelectedObject = m_pIconObjectList[index];

				// 選択中フラグを立てる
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

		// A non-negative index refreshes that one button; -1 or any other negative value refreshes
		// every button up to m_iButtonNum.
		if( index >= 0 ){

			// 文字列初期化
			string strText = string.Empty;
			// If the unit or magic lookup returns null, the label is set to an empty string and
			// the count stays 0, so the icon is grayed.
			int iCapacityNum = 0;

			pCharaBtnIcon = m_pIconClassObjectList[index];
			// 出撃用アイコンなら
			if( pCharaBtnIcon.GetCharacterType() != CharacterType.CHR_NONE ){
				// ユニット情報を取得
				UnitInfo pUnitInfo = m_pUnitMng.GetEmployUnit( index );
				// The unit is fetched by the button index, while magic is fetched by the icon's
				// magic type.
				if( pUnitInfo != null ){
					strText = pUnitInfo.GetCapacityNum().ToString();
					iCapacityNum = pUnitInfo.GetCapacityNum();
				}

				// 魔法アイコンなら
			}else if( pCharaBtnIcon.GetMagicType() != MagicType.None ){
				// ユニット情報を取得
				MagicInfo pMagicInfo = m_pMagicMng.GetEmployMagic( pCharaBtnIcon.GetMagicType() );
				if( pMagicInfo != null ){
					strText = pMagicInfo.GetCapacityNum().ToString();
					iCapacityNum = pMagicInfo.GetCapacityNum();
				}
			}

			// キャラアイコンに残量を適応
			pCharaBtnIcon.SetLabel( strText );

			// ０以下ならアイコンを無効グレーにする
			if( iCapacityNum <= 0 ){
				// Capacity 2 shows 2; capacity 0 shows 0 on a gray icon. Nothing in this method
				// clears the gray state when a count rises.
				pCharaBtnIcon.SetGray();
			}

		}else{
			// すべて

			for( int i = 0; i < m_iButtonNum; i ++ ){

				// Same steps as the single case, for each button.
				pCharaBtnIcon = m_pIconClassObjectList[i];

				// 文字列初期化
				string strText = string.Empty;
				int iCapacityNum = 0;

				// 出撃用アイコンなら
				if( pCharaBtnIcon.GetCharacterType() != CharacterType.CHR_NONE ){
					// ユニット情報を取得
					UnitInfo pUnitInfo = m_pUnitMng.GetEmployUnit( i );
					if( pUnitInfo != null ){
						strText = pUnitInfo.GetCapacityNum().ToString();
						iCapacityNum = pUnitInfo.GetCapacityNum();
					}

				// 魔法アイコンなら
				}else if( pCharaBtnIcon.GetMagicType() != MagicType.None ){
					// ユニット情報を取得
					MagicInfo pMagicInfo = m_pMagicMng.GetEmployMagic( pCharaBtnIcon.GetMagicType() );
					if( pMagicInfo != null ){
						strText = pMagicInfo.GetCapacityNum().ToString();
						iCapacityNum = pMagicInfo.GetCapacityNum();
					}
				}

				// キャラアイコンに残量を適応
				pCharaBtnIcon.SetLabel( strText );

				// ０以下ならアイコンを無効グレーにする
				if( iCapacityNum <= 0 ){
					pCharaBtnIcon.SetGray();
				}
			}
		}
	}

	// 数をリセットする
	public void ResetCharaNum()
	{
		// Empties every label but leaves gray state and selection as they are.
		for( int i = 0; i < m_iButtonNum; i ++ ){
			
			CharaBtnIconBase pCharaBtnIcon = m_pIconClassObjectList[i];
			
			// アイコンに残量を適用
			pCharaBtnIcon.SetLabel( string.Empty );

		}
	}

	/// <summary>
	/// 主人公のスキルをON/OFFする
	/// </summary>
	/// <param name="bRental">レンタルかどうか</param>
	public void ActivateHeroSkill( bool bRental )
	{
		// 情報を取得
		for( int i = 0;i < m_pIconClassObjectList.Count; i ++ ){
			// Only hero icons whose rental flag equals bRental are considered, and only the first
			// of them is used.
			if( m_pCharaMng.IsHeroType( m_pIconClassObjectList[i].GetCharacterType() ) == false ){
				continue;
			}
			if( m_pIconClassObjectList[i].IsRental() != bRental ){
				continue;
			}

			// 選択中のキャラアイコンと違っていたら先に選択させる
			if( m_pSelectedObject != m_pIconObjectList[i] ){
				// Each call goes through InuOnButtonClick, so tutorial filters and the enter sound
				// apply. If the hero is not selected, the first call selects it and the second
				// reaches the repeat-tap path of _SelectItem; if it is already selected, one call
				// goes straight to that path.
				InuOnButtonClick( m_pIconObjectList[i] );
			}
			// スキルをONにする
			InuOnButtonClick( m_pIconObjectList[i] );
			break;
		}
	}

	/// <summary>
	/// 選択中のアイコンを移動させる
	/// </summary>
	/// <param name="add">移動させたい数 +-</param>
	public void MoveSelectIcon( int add ){
		// If no button is selected, the search leaves index 0 as the starting point.
		int	iSelectIndex = 0;
		int	iOldSelectIndex = 0;

		for( int i = 0;i < m_pIconObjectList.Count; i ++ ){
			if( m_pSelectedObject == m_pIconObjectList[i] ){
				iSelectIndex = i;
				break;
			}
		}
		iOldSelectIndex = iSelectIndex;

		// The target is clamped to the list: with five buttons and button 3 selected, an add of 4
		// gives 7, clamped to 4.
		iSelectIndex += add;
		if( iSelectIndex < 0 ){
			iSelectIndex = 0;
		}else if( iSelectIndex >= m_pIconObjectList.Count ){
			iSelectIndex = m_pIconObjectList.Count - 1;
		}

		// A tap is simulated only when the index changed, so moving past either end does not
		// re-tap the selected button and reach its hero skill path.
		if( iSelectIndex != iOldSelectIndex ){
			InuOnButtonClick( m_pIconObjectList[ iSelectIndex ] );
		}
	}

#endregion

}
