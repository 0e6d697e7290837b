/*
 * Builds and runs the hero picker window. Initialize clears any earlier buttons and creates one
 * HeroMenuBtn for each hero the player holds, reusing the template item for the first and cloning
 * it for the rest. It then lays the buttons out in the grid and adds tutorial arrows for two
 * tutorial steps. Clicks go through InuOnButtonClick, which either raises the close flag or
 * records the chosen button and raises the select flag. Awake must run before Initialize, because
 * ReleaseButton uses the arrow list that Awake creates.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ヒーローメニューマネージャー.
/// </summary>
public class HeroMenuManager : MonoBehaviour
{
    #region メンバ変数.
    private GameObject              m_pCloseBtn;            //!< デッキ作成画面の閉じるボタン.

    private MessageManager          m_pMessageManager;      //!< メッセージ管理クラス.
    private TutorialManager         m_pTutorial;            //!< チュートリアルマネージャー.

    private GameObject              m_pItemBase;            //!< 部隊一覧のベースオブジェクト.
    private GameObject              m_pButtonWindowObj;     //!< ボタンウィンドウオブジェクト.
    /// <summary>
    /// Index 0 is always the template item itself; only entries from index 1 onward are clones that
    /// ReleaseButton destroys.
    /// </summary>
    private HeroMenuBtn[]           m_pHeroMenuBtnList;     //!< 部隊一覧ボタンリスト.
    private int                     m_iHeroMenuBtnNum;      //!< 部隊一覧ボタンの数.
    private bool                    m_bSelect;              //!< 選択したかのフラグ.
    private bool                    m_bClose;               //!< 閉じたかのフラグ.
    /// <summary>
    /// Grid position captured in Awake, so each Initialize can put a scrolled list back at its
    /// starting place.
    /// </summary>
    private Vector3                 m_vButtonPos;           //!< ボタンウィンドウの座標.
    private HeroMenuBtn             m_pSelectHero;          //!< 選択したヒーロー.
    private List<GameObject>        m_pTutorialArrowList;   //!< チュートリアル用の矢印リスト.
    private HeroBaseClass           m_pBaseClass;           //!< 挿げ替え時のヒーロークラス.
    private UIScrollView            m_pScrollView;          //!< UIのスクロールビュー.
    #endregion

    #region メンバ関数.
    /// <summary>
    /// モノビヘイビア初期化時関数.
    /// </summary>
    void Awake()
    {
        // マネージャークラスのインスタンスへの参照の取得.
        m_pMessageManager   = MessageManager.Instance;
        m_pTutorial         = TutorialManager.Instance;

        m_pCloseBtn         = transform.FindChild( "Window/CloseBtn" ).gameObject;
        m_pButtonWindowObj  = transform.FindChild( "Button/Grid" ).gameObject;
        m_pItemBase         = transform.FindChild("Button/Grid/item").gameObject;
        // The template stays hidden until Initialize activates it as the first button, so an empty
        // hero list shows nothing.
        m_pItemBase.SetActive(false);
        m_pScrollView       = transform.FindChild("Button").gameObject.GetComponent<UIScrollView>();
        m_vButtonPos = m_pButtonWindowObj.transform.position;
		m_pTutorialArrowList = new List<GameObject>();
    }

    /// <summary>
    /// 初期化処理.
    /// </summary>
    /// <param name="pHeroBaseClass">挿げ替え時のベースクラス.</param>
    public void Initialize( HeroBaseClass pHeroBaseClass )
    {
        string[] strLabel = new string[] { m_pMessageManager.GetText( Msg.ADV_CALL_TITLE ),
                                           m_pMessageManager.GetText( Msg.ADV_RANK_UP_TITLE ),
        };

        GlobalVariable pGlobalVariable = GlobalVariable.Instance;

        m_pButtonWindowObj.transform.position = m_vButtonPos;
        UIGrid grid = (UIGrid)m_pButtonWindowObj.GetComponent("UIGrid");
        
        m_pBaseClass = pHeroBaseClass;
        {
            // タイトルのセット.
            UILabel titleLabel = transform.FindChild( "Window/Title" ).GetComponent<UILabel>();
            titleLabel.text = strLabel[ 0 ];
        }
        // Old clones and arrows are removed before the rebuild; this also sets the button count to
        // zero until it is reread from the hero data below.
        ReleaseButton();

        // With zero heroes no array is made and both loops below run zero times.
        m_iHeroMenuBtnNum = pGlobalVariable.GetHeroDataNum();
		
        if ( m_iHeroMenuBtnNum > 0 )
        {
			m_pHeroMenuBtnList = new HeroMenuBtn[ m_iHeroMenuBtnNum ];
			for ( int i = 0; i < m_iHeroMenuBtnNum; ++i )
			{
				//１個目はベースから。２個目以降は複製したものを扱う
				GameObject pFacilityBtnObj;
				if(0 == i)
				{
					pFacilityBtnObj = m_pItemBase;
				}
				else
				{
					pFacilityBtnObj = (GameObject)Instantiate(m_pItemBase);
				}

				HeroInfo pHeroInfo = pGlobalVariable.GetHeroData( i );
				pFacilityBtnObj.SetActive(true);
				// Names are zero-padded to three digits, so index 7 becomes item007.
				pFacilityBtnObj.name = "item" + i.ToString("d3");
				pFacilityBtnObj.transform.parent = grid.transform;
				pFacilityBtnObj.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
				pFacilityBtnObj.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
				m_pHeroMenuBtnList[ i ] = (HeroMenuBtn)pFacilityBtnObj.GetComponent( typeof(HeroMenuBtn) );
				// The button works out its own state here from the hero's character type and the
				// swap hero.
				m_pHeroMenuBtnList[ i ].Initialize( pHeroInfo.GetCharacterType(), pHeroBaseClass );
				// enableの後で、サイズ調整してからポジションを調整する
				pFacilityBtnObj.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
				// Scale and position are set again after Initialize, with x stepping by 0.1 per
				// index (0.1, 0.2, 0.3 …) before the grid lays them out.
				pFacilityBtnObj.transform.localPosition = new Vector3(0.1f + i*0.1f,0.0f,0.0f);
			}
        }
        
		// Asks the grid to lay out its children again; each button's z is then forced to 0 so the
		// layout stays flat.
		grid.repositionNow = true;
		for(int i = 0; i < m_iHeroMenuBtnNum; ++i)
		{
			Vector3 pos = m_pHeroMenuBtnList[i].transform.localPosition;
			pos.z = 0.0f;
			m_pHeroMenuBtnList[i].transform.localPosition = pos;
		}

        m_bClose = false;
        m_bSelect = false;

        // チュートリアル用の矢印.
        if( ( m_pTutorial.GetTutorialType() == Tutorial.ReEmploy ) &&
            ( m_pTutorial.GetNowParam() == TutorialParam.HERO_ITEM_BTN ) )
        {
            // In the re-employ tutorial step an arrow is placed over each of the first three
            // buttons, so this step needs at least three heroes in the list.
            for( int i = 0; i < 3; ++i )
            {
                GameObject arrow = (GameObject)GameObject.Instantiate( m_pTutorial.GetArrowObject() );
                arrow.name = "Arrow";
                arrow.SetActive( true );
                arrow.transform.parent = m_pHeroMenuBtnList[i].transform;
                arrow.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
                arrow.transform.localPosition = new Vector3( 0, 200.0f, 0.0f );
                UIWidget sprite = arrow.transform.FindChild( "Sprite" ).GetComponent<UIWidget>();
                sprite.depth = 50;
                m_pTutorialArrowList.Add( arrow );
            }
        }
        else if( ( m_pTutorial.GetTutorialType() == Tutorial.PreMulti ) &&
                 ( m_pTutorial.GetNowParam() == TutorialParam.DORMANT_HERO ) )
        {
            // In the dormant-hero step only the first button in REST state gets an arrow, because
            // of the break; every arrow is stored so that ReleaseButton can destroy it.
            for( int i = 0; i < m_pHeroMenuBtnList.Length; ++i )
            {
                if( m_pHeroMenuBtnList[ i ].GetHeroStatus() == HeroStatusType.REST )
                {
                    GameObject arrow = (GameObject)GameObject.Instantiate( m_pTutorial.GetArrowObject() );
                    arrow.name = "Arrow";
                    arrow.SetActive( true );
                    arrow.transform.parent = m_pHeroMenuBtnList[i].transform;
                    arrow.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
                    arrow.transform.localPosition = new Vector3( 0, 200.0f, 0.0f );
                    UIWidget sprite = arrow.transform.FindChild( "Sprite" ).GetComponent<UIWidget>();
                    sprite.depth = 50;
                    m_pTutorialArrowList.Add( arrow );
                    break;
                }
            }
        }
    }

    public void ReleaseButton()
    {
        for( int i = 0; i < m_pTutorialArrowList.Count; ++i )
        {
            // Arrows are destroyed through the list because some sit on button 0, the template,
            // which is kept rather than destroyed.
            Destroy( m_pTutorialArrowList[i] );
        }
        m_pTutorialArrowList.Clear();
        
        // Starts at 1 so the template item used as button 0 survives for the next Initialize.
        for ( int i = 1; i < m_iHeroMenuBtnNum; ++i )
        {
            Destroy( m_pHeroMenuBtnList[i].gameObject );
        }
        m_pHeroMenuBtnList = null;
        m_iHeroMenuBtnNum = 0;
    }
    
    /// <summary>
    /// キャラのタイプの取得.
    /// </summary>
    public CharacterType GetCharacterType()
    {
        // Valid only after a button has been chosen, that is once IsSelect returns true; before
        // that m_pSelectHero is unset.
        return m_pSelectHero.GetCharacterType();
    }

    /// <summary>
    /// 現在のヒーロー稼働状態の取得.
    /// </summary>
    public HeroStatusType GetHeroStatus()
    {
        return m_pSelectHero.GetHeroStatus();
    }

    /// <summary>
    /// 閉じたかのフラグを取得.
    /// </summary>
    public bool IsClose()
    {
        return m_bClose;
    }

    /// <summary>
    /// ボタンを選択状態であるか.
    /// </summary>
    public bool IsSelect()
    {
        return m_bSelect;
    }
    
    /// <summary>
    /// ボタンの選択判定,
    /// </summary>
    public void InuOnButtonClick( GameObject obj )
    {
        // もどるボタンが押された場合
        if ( m_pCloseBtn == obj )
        {
            // チュートリアル中ならボタンを動かせない.
            if ( m_pTutorial.GetNowParam() == TutorialParam.HERO_ITEM_BTN )
            {
                // The HERO_ITEM_BTN step blocks closing whatever the tutorial type is.
                return;
            }

            // 稼働可能のヒーローが出てこないので、ボタン押せない.
            if( ( m_pTutorial.GetTutorialType() == Tutorial.PreMulti ) &&
                ( m_pTutorial.GetNowParam() == TutorialParam.DORMANT_HERO ) )
            {
                return;
            }

            // Closing only raises a flag; nothing here hides the window, and the flag is read back
            // through IsClose.
            m_bClose = true;

            // 戻るキーのSE.
            SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
        }
        else
        {
            // デッキ作成画面のボタン.
            for ( int i = 0; i < m_iHeroMenuBtnNum; ++i )
            {
                // Gets the clicked object's HeroMenuBtn and compares it by reference with each
                // listed button, so a click on an object outside the list does nothing.
                HeroMenuBtn heroMenu = (HeroMenuBtn)obj.GetComponent( typeof( HeroMenuBtn ) );
                if ( m_pHeroMenuBtnList[ i ] == heroMenu )
                {
                    if ( ( m_pTutorial.GetTutorialType() == Tutorial.PreMulti ) &&
                         ( m_pTutorial.GetNowParam() == TutorialParam.DORMANT_HERO ) )
                    {
                        // During the dormant-hero step only a resting hero can be picked.
                        if( m_pHeroMenuBtnList[ i ].GetHeroStatus() != HeroStatusType.REST )
                        {
                            return;
                        }
                    }

                    // 既に昇進に使うヒーローがセットされていたら.
                    // ヒーロー情報を取得.
                    UpgradeHeroData pUpgradeData = m_pBaseClass.GetUpgradeData();
                    // If the first upgrade slot is already filled, only a hero of that same
                    // character type is accepted.
                    HeroInfo pHeroInfo1 = pUpgradeData.GetUpgradeHeroData( 0 );

                    if ( pHeroInfo1 != null )
                    {
                        // セット枠1番目と選択キャラのタイプが違ったらセットできない.
                        if ( pHeroInfo1.GetCharacterType() != heroMenu.GetCharacterType() ) return;
                    }

                    // A new selection overwrites any earlier one; the select flag stays set until
                    // the next Initialize clears it.
                    m_pSelectHero   = heroMenu;
                    m_bSelect       = true;

                    // チュートリアル中の処理.
                    if ( ( m_pTutorial.GetTutorialType() == Tutorial.PreMulti ) &&
                         ( m_pTutorial.GetNowParam() == TutorialParam.DORMANT_HERO ) )
                    {
                        // Choosing the resting hero completes the dormant-hero step, so its arrow
                        // is turned off and the tutorial moves on.
                        m_pTutorial.YajirushiOff();
                        m_pTutorial.NextStep();
                    }

                    // 選択したのでSEを流す.
                    SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
                }
            }
        }
    }
    
    /// <summary>
    /// 閉じるボタンがおされたらWindow自体を閉じるフラグを立てる.
    /// </summary>
    public void OnCloseButtonClick()
    {
        InuOnButtonClick( m_pCloseBtn );
    }

    /// <summary>
    /// Update関数.
    /// </summary>
    void Update()
    {
        // 戻るキーの取得.
        if ( GlobalVariable.Instance.IsPressBackKey() ) 
        {
            // The back key goes through the same close path, so the tutorial blocks above apply to
            // it as well.
            InuOnButtonClick( m_pCloseBtn );
            return;
        }
    }
    #endregion
}
