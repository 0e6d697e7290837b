/*
 * Shows a player profile and an achievement summary, either for the local player alone or for
 * another player side by side with the local player's list. Initialize resets the UI, starts a
 * server request and sets State.Download. Update then polls the connection each frame; for another
 * player it chains a second request for that player's save data. Only after that does
 * _SetProfileData fill the labels and build list rows from ItemManager templates. Failures open an
 * error dialog and move to State.Error, and dismissing that dialog raises the close flag. Owners
 * poll IsClose, IsBack and IsFort after button presses arrive through InuOnButtonClick.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

/////////////////////////////////////////////////////////////////////
// ファイヤーエムブレム
// プロフィールマネージャー
/////////////////////////////////////////////////////////////////////
public class ProfileMenuManager : MonoBehaviour
{
    /// <summary>
    /// Request bodies serialized with LitJson's JsonMapper.ToJson; each field name becomes the JSON
    /// key.
    /// </summary>
    struct _profile_other_data_send_info
    {
        public string otherpid;//相手のPID
    }

    struct _profile_map_send_info
    {
        public string otherpid;//相手のPLのID
    }

	/// <summary>
	/// Drives Update's polling; Wait means the data is on screen and only the back key is watched.
	/// </summary>
	private enum State
	{
		None = 0,
		Download,
		OtherDataDownload,
		Wait,
		FriendEnd,		// フレンド申請から帰ってきた
		Error
	}

	private State m_eState;

	/// <summary>
	/// The connection currently being polled; it is replaced when the second download starts, so
	/// the state decides which parser reads it.
	/// </summary>
	private ConnectionInfo m_pConnectInfo;

	private GameObject m_pProfileWindow;
	private GameObject m_pMyPageObj;
	private GameObject m_pUserPageObj;
	private GameObject m_pMyPageWindowObj;

	private GameObject m_pFortBtn;
	private GameObject m_pCloseBtn;
	private GameObject m_pBackBtn;
	private GameObject m_pFriendBtn;
	private GameObject m_pBaseItemWindowObj;
	private GameObject m_pBaseItem;

	private GameObject m_pMyBaseItem;
	private GameObject m_pOnlineIdObj;

	/// <summary>
	/// Row templates on the user page: index 0 belongs to MyList and index 1 to UserList.
	/// </summary>
	private GameObject[ ] m_pUserBaseItem;

	private PlateMenuBase m_pHeroLevelUI;

	private List<ItemManager> m_pItemList;
	/// <summary>
	/// Rows built for each user-page list, indexed the same way as m_pUserBaseItem.
	/// </summary>
	private List< ItemManager>[ ] m_pUserItemList;

	private PageType m_eType;

	/// <summary>
	/// Only the result matching m_eType is filled by _PlayerProfileDownloadProc, and
	/// _SetProfileData reads that same one.
	/// </summary>
	private ResultProfileDownload m_pProfileResult;
	private ResultOtherProfileDownload m_pOtherProfileResult;

	/// <summary>
	/// The other player's save data from the profile_map request; it supplies progress for the
	/// UserList column.
	/// </summary>
	private PlayerSaveData m_pOtherPLayerData;

	/// <summary>
	/// Raised by button presses or by dismissing an error, and cleared only in Initialize; owners
	/// poll them.
	/// </summary>
	private bool m_bClose;
	private bool m_bBack;
	private bool m_bFort;

	/// <summary>
	/// PID passed to Initialize, later handed to SetMapViewPID when the fort button is pressed.
	/// </summary>
	private string m_strUserPID;
	private Vector3 m_vMyPageListPos;
	private Vector3[ ] m_vUserPageListPos;

	/// <summary>
	/// Categories loaded from data/AchieveDispType, one per line; each category yields one row per
	/// list.
	/// </summary>
	private List<RecordSammaryItem> m_pSammaryList;

	void Awake()
	{
		m_pProfileWindow = transform.FindChild("Profile").gameObject;
		m_pMyPageObj = transform.FindChild("MyPage").gameObject;
		m_pUserPageObj = transform.FindChild("UserPage").gameObject;
		m_pFortBtn = transform.FindChild("Profile/Button").gameObject;
		m_pCloseBtn = transform.FindChild("Window/CloseBtn").gameObject;
		m_pBackBtn = transform.FindChild("Window/BackBtn").gameObject;
		m_pFriendBtn = transform.FindChild("Profile/FriendButton").gameObject;

		m_pHeroLevelUI = (PlateMenuBase)transform.FindChild("Profile/HeroLevelUI").GetComponent("PlateMenuBase");

		m_pMyPageWindowObj = transform.FindChild("MyPageWindow").gameObject;
		m_pOnlineIdObj = transform.FindChild("Window/OnlineID").gameObject;

		m_vMyPageListPos = m_pMyPageObj.transform.FindChild( "Grid").transform.position;
		m_pMyBaseItem = m_pMyPageObj.transform.FindChild("Grid/item").gameObject;

		string[ ] sUserPageList =
		{
			"MyList",
			"UserList"
		};

		m_pUserBaseItem = new GameObject[2];
		m_vUserPageListPos = new Vector3[2];

		m_pItemList = new List<ItemManager>();
		m_pUserItemList = new List<ItemManager>[2];

		// Hides both templates so that only built rows appear, and starts each row list empty.
		for ( int i = 0; i < 2; i++ )
		{
			m_pUserBaseItem[ i ] = m_pUserPageObj.transform.FindChild( "List/" + sUserPageList[ i ] + "/Grid/item" ).gameObject;
			m_pUserBaseItem[ i ].SetActive( false );
			m_vUserPageListPos[ i ] = m_pUserPageObj.transform.FindChild( "List/" + sUserPageList[ i ] + "/Grid").transform.position;
			m_pUserItemList[ i ] = new List<ItemManager>();
		}

		m_pBackBtn.SetActive( false );
		m_pProfileWindow.SetActive( false );
		m_pOnlineIdObj.SetActive( false );

		m_pSammaryList = new List<RecordSammaryItem>();

		TextAsset pText = (TextAsset)Resources.Load( "data/AchieveDispType" );
		string[] s = pText.text.Split( new string[] { "\r\n" }, StringSplitOptions.None );
		// Lines are split on CRLF and the last piece is skipped, which drops the empty piece left
		// after a final CRLF. A file without a trailing CRLF loses its real last line instead.
		// Each kept line is split on commas and passed to RecordSammaryItem.Initialize.
		int iCnt = s.Length - 1;
		for ( int i = 0; i < iCnt; i++ )
		{
			string[] sTmp = s[ i ].Split( ( new string[] { "," } ), StringSplitOptions.None );
			RecordSammaryItem pData = new RecordSammaryItem( );
			pData.Initialize( sTmp );
			m_pSammaryList.Add( pData );
		}

        // 最初から言語テキストを書き換えるのはダサい・・・
        UILabel pLabelTemp;
        // Static captions are set once from MessageManager text ids, so they show in the current
        // language before any data arrives.
        pLabelTemp = transform.FindChild("Profile/Pram/Rental/Label").GetComponent<UILabel>();
        pLabelTemp.text = MessageManager.Instance.GetText(Msg.FRD_LOAN_NUM);
        pLabelTemp = transform.FindChild("Profile/Pram/Lend/Label").GetComponent<UILabel>();
        pLabelTemp.text = MessageManager.Instance.GetText(Msg.FRD_BORROWED_NUM);
        pLabelTemp = transform.FindChild("MyPageWindow/Label").GetComponent<UILabel>();
        pLabelTemp.text = MessageManager.Instance.GetText(Msg.REC_TITLE);
        pLabelTemp = transform.FindChild("Window/Label").GetComponent<UILabel>();
        pLabelTemp.text = MessageManager.Instance.GetText(Msg.PRO_TITLE);
	}

	//***********************************************************************
	// 関数名	　：Initialize
	// 機能　　　：初期化
	// 引数      ：eType　　 ..　プロフィールの種類
	//			    sID　　　 ..　ID
	// 戻り値　　：なし
	//***********************************************************************
	public void Initialize( PageType eType , string sID = "" )
	{
		// Resets everything so the same component can be reused for another profile: panels are
		// hidden, old rows destroyed and flags cleared.
		m_pProfileWindow.SetActive( false );
		m_pMyPageObj.SetActive( false );
		m_pUserPageObj.SetActive( false );
		m_pFortBtn.SetActive( false );
		m_pMyPageWindowObj.SetActive( false );
		m_pOnlineIdObj.SetActive( false );
		if (m_pItemList != null)
		{
			// Starts at 1 because row 0 is the template object itself, reused for the first
			// category. It must survive so it can be cloned again, so it is only deactivated.
			for(int i = 1;i < m_pItemList.Count;i++)
			{
				Destroy(m_pItemList[i].gameObject);
			}
			m_pItemList.Clear();
		}

		m_pMyBaseItem.SetActive( false );
		m_pUserBaseItem[ 0 ].SetActive( false );
		m_pUserBaseItem[ 1 ].SetActive( false );
		m_eType = eType;

		m_bClose = false;
		m_bBack = false;
		m_bFort = false;

		// The loading indicator stays on until a download path ends in _SetProfileData or in an
		// error.
		GlobalVariable.Instance.LoadingObjDispOn();

		m_strUserPID = sID;

		// Opening the local player's own PID is treated as MyPage, so only the single profile_data
		// download runs.
		if (m_strUserPID == GlobalVariable.Instance.GetServerPID())
		{
			m_eType = PageType.MyPage;
		}

		switch( m_eType )
		{

         case PageType.MyPage:		// 自分自身
			_PlayerProfileDownload();
			break;

         case PageType.UserPage:	// 他人

			_OtherPlayerProfileDownload( m_strUserPID );
			break;
		}

		m_eState = State.Download;
	}

	//***********************************************************************
	// 関数名	　：_SetProfileData
	// 機能　　　：プロフィールデータの設定
	// 引数      ：なし
	// 戻り値　　：なし
	//***********************************************************************
	private void _SetProfileData()
	{
		// These defaults remain only when m_eType matches neither branch below.
		string sName = "名前";
		int iLevel = 11;
		int iAtk = 22;
		int iDef = 33;
		int iLend = 44;
		int iBorrow = 55;
		int iHeroID = 66;
		int iHeroRank = 77;
		int iHeroExp = 0;

		if( m_eType == PageType.MyPage)
		{
			// The name arrives Base64 encoded. Numeric fields arrive as strings, and int.Parse
			// throws on a non-numeric or missing value, which nothing here catches.
			sName = GlobalVariable.Instance.ConvertBase64ToString( m_pProfileResult.name );
			iLevel = int.Parse( m_pProfileResult.lv );
			iAtk = int.Parse( m_pProfileResult.atknum );
			iDef = int.Parse( m_pProfileResult.defnum );
			// iLend is read from borrownum and iBorrow from lendnum; below, iLend goes to the
			// Rental row and iBorrow to the Lend row.
			iLend = int.Parse( m_pProfileResult.borrownum );
			iBorrow = int.Parse( m_pProfileResult.lendnum );
			iHeroID = int.Parse( m_pProfileResult.heroid );
			iHeroRank = int.Parse(m_pProfileResult.herorank);
			iHeroExp = int.Parse( m_pProfileResult.heropoint );
		}

		else if(m_eType == PageType.UserPage)
		{
			sName = GlobalVariable.Instance.ConvertBase64ToString( m_pOtherProfileResult.othername );
			iLevel = int.Parse( m_pOtherProfileResult.otherlv );
			iAtk = int.Parse( m_pOtherProfileResult.atknum );
			iDef = int.Parse( m_pOtherProfileResult.defnum );
			iLend = int.Parse( m_pOtherProfileResult.borrownum );
			iBorrow = int.Parse( m_pOtherProfileResult.lendnum );
			iHeroID = int.Parse( m_pOtherProfileResult.heroid );
			iHeroRank = int.Parse( m_pOtherProfileResult.herorank );
			iHeroExp = int.Parse( m_pOtherProfileResult.heropoint );
		}
		m_pProfileWindow.SetActive( true );

		// The received rank is shown plus one: herorank 2 gives iRank 3, used for both the label
		// and the icon file name.
		int iRank = iHeroRank + 1;
		CharacterType type = (CharacterType)iHeroID;
		GameObject tempObj = transform.FindChild( "Profile" ).gameObject;

		///////////////////////////////////////////////////////////////////////
		// 共通部分
		///////////////////////////////////////////////////////////////////////
		UILabel pLabelTemp;
		pLabelTemp = tempObj.transform.FindChild("Name/Label").GetComponent<UILabel>();
		pLabelTemp.text = sName;

		pLabelTemp = tempObj.transform.FindChild("Name/Num").GetComponent<UILabel>();
		// Level is likewise shown plus one, so lv "0" displays as 1.
		pLabelTemp.text = (iLevel + 1).ToString();

		pLabelTemp = tempObj.transform.FindChild("Pram/Atk/Num").GetComponent<UILabel>();
		pLabelTemp.text = iAtk.ToString();

		pLabelTemp = tempObj.transform.FindChild("Pram/Def/Num").GetComponent<UILabel>();
		pLabelTemp.text = iDef.ToString();

		pLabelTemp = tempObj.transform.FindChild("Pram/Rental/Num").GetComponent<UILabel>();
		pLabelTemp.text = iLend.ToString();

		pLabelTemp = tempObj.transform.FindChild("Pram/Lend/Num").GetComponent<UILabel>();
		pLabelTemp.text = iBorrow.ToString();

		m_pHeroLevelUI.InitNumber( iHeroExp, iHeroExp, true );

        string sLabel;
        // Rank text appears only when the hero id maps to a hero type; the icon is loaded in
        // either case.
        if (CharacterManager.Instance.IsHeroType(type))
        {
            sLabel = iRank.ToString();
        }
        else
        {
            sLabel = string.Empty;
        }
		pLabelTemp = tempObj.transform.FindChild("Hero/Label").GetComponent<UILabel>();
		pLabelTemp.text = sLabel;

		UITexture pImage = tempObj.transform.FindChild( "Hero/Image" ).GetComponent<UITexture>();
		sLabel = CharacterManager.Instance.CreateIconFileName( type, iRank );
		// Resources.Load returns null for a missing icon file, which leaves the texture empty.
		pImage.mainTexture = (Texture2D)Resources.Load( "design/UI/CharaIcon/" + sLabel );

		switch( m_eType )
		{
		///////////////////////////////////////////////////////////////////////
		// 自分自身だった場合
		///////////////////////////////////////////////////////////////////////
		case PageType.MyPage:

			m_pMyPageObj.SetActive( true );
			m_pUserPageObj.SetActive( false );
			m_pFortBtn.SetActive( false );
			m_pMyPageWindowObj.SetActive( true );
			m_pFriendBtn.SetActive( false );

			// frame and pGrid are declared in this switch section. C# gives all sections one
			// scope, so the UserPage section reuses them without declaring them again.
			UISprite frame = transform.FindChild("Profile/Hero/Window").GetComponent<UISprite>();
			frame.spriteName = "hero_rank_02";

			m_pBaseItemWindowObj = m_pMyPageObj.transform.FindChild( "Grid" ).gameObject;
			UIGrid pGrid = m_pBaseItemWindowObj.GetComponent<UIGrid>();

			// Same cleanup as in Initialize, again keeping the template at index 0.
			if (m_pItemList != null)
			{
				for(int i = 1;i < m_pItemList.Count;i++)
				{
					Destroy(m_pItemList[i].gameObject);
				}
				m_pItemList.Clear();
			}

			m_pMyBaseItem.SetActive( false );

			int iSummaryNum = m_pSammaryList.Count;

			// For each category, the inner loop walks its achievements in order and adds a row for
			// the first one that is not both completed and open, then breaks. Because the last
			// achievement is never skipped, every category with at least one item yields exactly
			// one row. Example: with three items where the first two are complete and open, the
			// third is shown; if the first is incomplete, it is shown at once.
			for(int y = 0;y < iSummaryNum;y++)
			{
				//カテゴリ_4の処理（このカテゴリの項目は一番たっしTていない実績は１個のみ表示する）
				for(int i = 0;i < m_pSammaryList[y].GetItemCount();i++)
				{
					bool bFlg = false;
					Achieve eAchiveType = m_pSammaryList[y].GetItem(i);
					int nowNum = GlobalVariable.Instance.GetPlayerInfo().GetAchievementProgress((int)eAchiveType);
					int relNum = AchievementManager.Instance.GetReleaseNum(eAchiveType);
					bool openState = GlobalVariable.Instance.GetPlayerInfo().GetAchievementOpenState((int)eAchiveType);
					//達成している場合&&表示対象カテゴリの見ていない実績の場合表示しない
					//但し、そのカテゴリの表示項目の最後の項目の場合には、達成していても表示する(ダミー項目)
					if(relNum <= nowNum && openState && (i < m_pSammaryList[y].GetItemCount()-1))
					{
						continue;
					}

					//カテゴリ情報取得
					AchievementItem tempData = AchievementManager.Instance.GetAchievementItem( eAchiveType );
               
					GameObject pObj;

					// The first category's row is the template itself and later ones are clones,
					// which is why the cleanup loops keep index 0.
					if( y == 0 )
					{
						pObj = m_pMyBaseItem;
					}
					else
					{
						pObj = (GameObject)Instantiate( m_pMyBaseItem );
					}
               
					pObj.SetActive( true );
					// The name uses the category index zero-padded to three digits, so y 7 gives
					// item007.
					pObj.name = "item" + y.ToString( "d3" );
					// After reparenting under the grid, local position and scale are reset so the
					// grid's reposition decides where the row sits.
					pObj.transform.parent = m_pBaseItemWindowObj.transform;
					pObj.transform.localPosition = new Vector3( 0f, 0f, 0f );
					pObj.transform.localScale = new Vector3( 1f, 1f, 1f );
					pObj.GetComponent<UIDragScrollView>().scrollView =
						m_pMyPageObj.GetComponent<UIScrollView>();

					// Progress is clamped to the release count. Progress 12 with release 10 shows
					// 10/10 with the achieved icon, while 4 of 10 stays 4 with the unachieved
					// icon.
					int iNum = GlobalVariable.Instance.GetPlayerInfo().GetAchievementProgress((int)eAchiveType);
					int iMaxNum = AchievementManager.Instance.GetReleaseNum(eAchiveType);
					if( iMaxNum < iNum )		// 読み込み時点でようせきしてしまったら解除時の数値にしておく
					{
						iNum = iMaxNum;
					}


					if( iNum == iMaxNum )
					{
						bFlg = true;
					}

					ItemManager pData = pObj.GetComponent<ItemManager>();

					pData.Initialize( y );
					pData.SetTitleLabel( tempData.GetName() );
					// The number shown is the category's 1-based position, not an achievement id.
					pData.SetTitleNum( ( y + 1 ).ToString() );
					pData.SetBarLabel( iNum );
					pData.SetBarMaxNum( iMaxNum );
					pData.SetIcon( bFlg );
					m_pItemList.Add( pData);
                    break;
				}
			}

			// Asks the NGUI grid to lay out the newly added rows.
			pGrid.repositionNow = true;
                  break;

              ///////////////////////////////////////////////////////////////////////
              // 他人だった場合
              ///////////////////////////////////////////////////////////////////////
              case PageType.UserPage:

			m_pMyPageObj.SetActive( false );
			m_pUserPageObj.SetActive( true );
			m_pFortBtn.SetActive( true );
			m_pMyPageWindowObj.SetActive( false );
			m_pFriendBtn.SetActive( false );

			// The friend button ends up hidden for every friendstatus value.
			int iState = m_pOtherProfileResult.friendstatus;

			if( iState != 0 )
			{
				m_pFriendBtn.SetActive(false);
			}

			frame = transform.FindChild("Profile/Hero/Window").GetComponent<UISprite>();
			frame.spriteName = "hero_rank_01";

			// Clears the rows of both lists, keeping each template at index 0 as above.
			for(int i = 0;i < 2;i++)
			{
				if (m_pUserItemList[ i ] != null)
				{
					for(int y = 1;y < m_pUserItemList[i].Count;y++)
					{
						Destroy(m_pUserItemList[i][y].gameObject);
					}
					m_pUserItemList[ i ].Clear();
				}
			}

			m_pUserBaseItem[ 0 ].SetActive( false );
			m_pUserBaseItem[ 1 ].SetActive( false );

			pLabelTemp = m_pUserPageObj.transform.FindChild("MyPlate/Label").GetComponent<UILabel>();
			pLabelTemp.text = GlobalVariable.Instance.GetUserName();

			pLabelTemp = m_pUserPageObj.transform.FindChild("UserPlate/Label").GetComponent<UILabel>();
			pLabelTemp.text = sName;

			pLabelTemp = m_pFortBtn.transform.FindChild("Label").GetComponent<UILabel>();
			pLabelTemp.text = MessageManager.Instance.GetText( Msg.PRO_FORT );

			pLabelTemp = m_pFriendBtn.transform.FindChild("Label").GetComponent<UILabel>();
			pLabelTemp.text = MessageManager.Instance.GetText( Msg.DLG_FRIEND_REQUEST_TITLE );

			string[ ] sPageObj =
			{
				"MyList",
				"UserList"
			};

			// j 0 builds the local player's MyList column and j 1 builds the other player's
			// UserList column, using the same one-row-per-category rule as the MyPage branch.
			for(int j = 0;j < 2;j++)
			{
				m_pBaseItemWindowObj = transform.FindChild( "UserPage/List/" + sPageObj[ j ] + "/Grid" ).gameObject;
				pGrid = m_pBaseItemWindowObj.GetComponent<UIGrid>();

				iSummaryNum = m_pSammaryList.Count;

				for(int y = 0;y < iSummaryNum;y++)
				{
					//カテゴリ_4の処理（このカテゴリの項目は一番たっしTていない実績は１個のみ表示する）
					for(int i = 0;i < m_pSammaryList[y].GetItemCount();i++)
					{
						bool bFlg = false;
						Achieve eAchiveType = m_pSammaryList[y].GetItem(i);

						int nowNum;
						int relNum;
						bool openState;
						// Progress comes from the local player when j is 0 and from
						// m_pOtherPLayerData when j is 1; the open state is read from the local
						// player for both columns.
						if(j == 0)
						{
							nowNum = GlobalVariable.Instance.GetPlayerInfo().GetAchievementProgress((int)eAchiveType);
							relNum = AchievementManager.Instance.GetReleaseNum(eAchiveType);
							openState = GlobalVariable.Instance.GetPlayerInfo().GetAchievementOpenState((int)eAchiveType);
						}
						else
						{
							nowNum = m_pOtherPLayerData.GetAchievementProgress((int)eAchiveType);
							relNum = AchievementManager.Instance.GetReleaseNum(eAchiveType);
							openState = GlobalVariable.Instance.GetPlayerInfo().GetAchievementOpenState((int)eAchiveType);
						}
						//達成している場合&&表示対象カテゴリの見ていない実績の場合表示しない
						//但し、そのカテゴリの表示項目の最後の項目の場合には、達成していても表示する(ダミー項目)
						if(relNum <= nowNum && openState && (i < m_pSammaryList[y].GetItemCount()-1))
						{
							continue;
						}

						//カテゴリ情報取得
						AchievementItem tempData = AchievementManager.Instance.GetAchievementItem( eAchiveType );
				
						GameObject pObj;

						if( y == 0 )
						{
							pObj = m_pUserBaseItem[ j ];
						}
						else
						{
							pObj = (GameObject)Instantiate( m_pUserBaseItem[ j ] );
						}
				
						pObj.SetActive( true );
						pObj.name = "item" + y.ToString( "d3" );
						pObj.transform.parent = m_pBaseItemWindowObj.transform;
						pObj.transform.localPosition = new Vector3( 0f, 0f, 0f );
						pObj.transform.localScale = new Vector3( 1f, 1f, 1f );
						pObj.GetComponent<UIDragScrollView>().scrollView =
							transform.FindChild( "UserPage/List/" + sPageObj[ j ] ).GetComponent<UIScrollView>();


						if(j == 0)
						{
							nowNum = GlobalVariable.Instance.GetPlayerInfo().GetAchievementProgress((int)eAchiveType);
							relNum = AchievementManager.Instance.GetReleaseNum(eAchiveType);
						}
						else
						{
							nowNum = m_pOtherPLayerData.GetAchievementProgress((int)eAchiveType);
							relNum = AchievementManager.Instance.GetReleaseNum(eAchiveType);
						}
                  
						// Same clamp as in MyPage: progress above the release count displays as
						// complete.
						int iNum = nowNum;
						
						if( relNum < iNum )		// 読み込み時点でようせきしてしまったら解除時の数値にしておく
						{
							iNum = relNum;
						}

						if( iNum == relNum )
						{
							bFlg = true;
						}

						ItemManager pData = pObj.GetComponent<ItemManager>();

						pData.Initialize( y );
						pData.SetTitleLabel( tempData.GetName() );
						pData.SetTitleNum( ( y + 1 ).ToString() );
						pData.SetBarLabel( iNum );
						pData.SetBarMaxNum( relNum );
						pData.SetIcon( bFlg );
						m_pUserItemList[ j ].Add( pData );
                        break;
					}
				}

				pGrid.repositionNow = true;
			}
			break;
		}

		// Reached on both page types; from here Update only watches the back key.
		m_eState = State.Wait;
	}

    //***********************************************************************
    // 関数名	　：GetPageType
    // 機能　　　：ページの種類
    // 引数      ：なし
    // 戻り値　　：ページの種類
    //***********************************************************************
	public PageType GetPageType()
	{
		return m_eType;
	}

    //***********************************************************************
    // 関数名	　：IsClose
    // 機能　　　：閉じるボタンを押したか
    // 引数      ：なし
    // 戻り値　　：押したらtrue
    //***********************************************************************
	public bool IsClose()
	{
		return m_bClose;
	}

    //***********************************************************************
    // 関数名	　：IsBack
    // 機能　　　：戻るボタンを押したか
    // 引数      ：なし
    // 戻り値　　：押したらtrue
    //***********************************************************************
	public bool IsBack()
	{
		return m_bBack;
	}

    //***********************************************************************
    // 関数名	　：IsFort
    // 機能　　　：要塞確認ボタンを押したか
    // 引数      ：なし
    // 戻り値　　：押したらtrue
    //***********************************************************************
	public bool IsFort()
	{
		return m_bFort;
	}

    //***********************************************************************
    // 関数名	　：InuOnButtonClick
    // 機能　　　：ボタンを押した
    // 引数      ：obj ..　ボタン
    // 戻り値　　：なし
    //***********************************************************************
	public void InuOnButtonClick( GameObject obj )
	{
		// Clicks are ignored while the friend-request result dialog is being handled.
		if( m_eState == State.FriendEnd )
		{
			return;
		}

		if( obj == m_pCloseBtn )
		{
			// Close is refused while any dialog is open, so an error dialog has to be dismissed
			// through Update.
			if( GlobalVariable.Instance.GetDialogBoxManager() != null )
			{
				return;
			}
			m_bClose = true;
			// State None makes Update do nothing further; the raised flag is left for the owner to
			// read.
			m_eState = State.None;
			GlobalVariable.Instance.CloseDialog();
			GlobalVariable.Instance.LoadingObjDispOff();

			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
		}

		else if( obj == m_pBackBtn )
		{
			m_bBack = true;

			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
		}
		else if ( obj == m_pFortBtn )
		{
			m_bFort = true;
			// Records which player's map to view before the owner reacts to IsFort.
			GlobalVariable.Instance.SetMapViewPID( m_strUserPID );

			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
		}
		else if ( obj == m_pFriendBtn )		// フレンド申請
		{
		}
	}

	// Update is called once per frame
	void Update ()
	{
		switch( m_eState )
		{
		case State.Download:

			// MyPage needs only this download. UserPage uses the profile's otherpid to start the
			// map download and moves to the next state. On failure the Proc method has already
			// switched the state to Error.
			if( _PlayerProfileDownloadProc() )
			{
				if( m_eType == PageType.MyPage )
				{
					_SetProfileData();
					GlobalVariable.Instance.LoadingObjDispOff();
				}
				else if( m_eType == PageType.UserPage )
				{
					_OtherPlayerDataDownload();
					m_eState = State.OtherDataDownload;
				}
			}
			break;

		case State.OtherDataDownload:

			if( _OtherPlayerDataDownloadProc() )
			{
				_SetProfileData();
				GlobalVariable.Instance.LoadingObjDispOff();
			}
			break;

		case State.Wait:

			// The platform back key acts as the close button.
			if( GlobalVariable.Instance.IsPressBackKey() )
			{
				InuOnButtonClick( m_pCloseBtn );
				return;
			}
			break;

		case State.FriendEnd:

			DialogBoxManager pDialogBox = GlobalVariable.Instance.GetDialogBoxManager();

			// Returns to Wait once the dialog is confirmed or closed.
			if( pDialogBox.IsOk() || pDialogBox.IsClose() )
			{
				GlobalVariable.Instance.CloseDialog();
				m_eState = State.Wait;
			}
			break;

		case State.Error:

			DialogBoxManager pDialogBox1 = GlobalVariable.Instance.GetDialogBoxManager();

			// After the error dialog is dismissed, the close flag is raised so the owner sees
			// IsClose return true.
			if( pDialogBox1.IsOk() ||  pDialogBox1.IsClose())
			{
				GlobalVariable.Instance.CloseDialog();
				m_bClose = true;
				m_eState = State.None;
			}
			break;
		}
	}

	//***********************************************************************
	// 関数名	　：_PlayerProfileDownload
	// 機能　　　：通信開始(プレイヤーデータのダウンロード)
	// 引数      ：なし
	// 戻り値　　：なし
	//***********************************************************************
	private void _PlayerProfileDownload()
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;

		// Sends profile_data with no body, passing only the UID and SID.
		m_pConnectInfo = NetworkManager.Instance.Connect
			( "profile_data"
			,pGlobal.GetPlayerUID()
			,pGlobal.GetServerSID()
			,null
			,false
			 );
	}


	//***********************************************************************
	// 関数名	　：_OtherPlayerProfileDownload
	// 機能　　　：通信開始(プレイヤーデータのダウンロード)
	// 引数      ：otherPlayerID ..　相手のPID
	// 戻り値　　：なし
	//***********************************************************************
	private void _OtherPlayerProfileDownload( string otherPlayerID )
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
        _profile_other_data_send_info pSendData;
		pSendData = new _profile_other_data_send_info();
		pSendData.otherpid = otherPlayerID;
        // The other player's PID goes into the JSON body as otherpid.
        m_pConnectInfo = NetworkManager.Instance.Connect("profile_other_data", pGlobal.GetPlayerUID(), pGlobal.GetServerSID(), JsonMapper.ToJson(pSendData), false);
	}


	//***********************************************************************
	// 関数名	　：_PlayerProfileDownloadProc
	// 機能　　　：通信中(プレイヤーデータのダウンロード)
	// 引数      ：なし
	// 戻り値　　：正常に完了したらtrue
	//***********************************************************************
	private bool _PlayerProfileDownloadProc()
	{
		// Returns false both while the connection is running and on every failure; Update tells
		// these apart by the state, which each failure sets to Error.
		string code = string.Empty;

		if( !m_pConnectInfo.IsEnd() )
		{
			return false;
		}

		DebugLog.Log( m_pConnectInfo.GetDownloadText() );

		// The same connection check serves both page types, and the type chooses the result class.
		if( m_eType == PageType.MyPage )
		{
			m_pProfileResult = new ResultProfileDownload();

			try
			{
				m_pProfileResult.LoadFromJsonString( m_pConnectInfo.GetDownloadText() );
			}
			catch
			{
				// A parse failure shows a fixed code for each page type instead of a server code.
				GlobalVariable.Instance.ShowErrorDialog( "0521",string.Empty );
				m_eState = State.Error;
				GlobalVariable.Instance.LoadingObjDispOff();
				return false;
			}

			code = m_pProfileResult.code;
		}
		else if( m_eType == PageType.UserPage )
		{
			m_pOtherProfileResult = new ResultOtherProfileDownload();

			try
			{
				m_pOtherProfileResult.LoadFromJsonString( m_pConnectInfo.GetDownloadText() );
			}
			catch
			{
				GlobalVariable.Instance.ShowErrorDialog( "0522",string.Empty );
				m_eState = State.Error;
				GlobalVariable.Instance.LoadingObjDispOff();
				return false;
			}

			code = m_pOtherProfileResult.code;
		}
		// Either a transport error or any code other than "0000" counts as failure, and the dialog
		// shows the parsed code.
		if( m_pConnectInfo.IsError() || code != "0000" )
        {
			GlobalVariable.Instance.ShowErrorDialog( code,string.Empty );
			m_eState = State.Error;
			GlobalVariable.Instance.LoadingObjDispOff();
			return false;
		}

		return true;
	}


	//***********************************************************************
	// 関数名	　：_OtherPlayerDataDownload
	// 機能　　　：通信開始（相手の要塞データDL）
	// 引数      ：なし
	// 戻り値　　：なし
	//***********************************************************************
	private void _OtherPlayerDataDownload()
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;

        _profile_map_send_info pSendData;
		pSendData = new _profile_map_send_info();
		// Uses otherpid from the profile response rather than m_strUserPID.
		pSendData.otherpid = m_pOtherProfileResult.otherpid;
        m_pConnectInfo = NetworkManager.Instance.Connect("profile_map", pGlobal.GetPlayerUID(), pGlobal.GetServerSID(), JsonMapper.ToJson(pSendData), false);
	}


	//***********************************************************************
	// 関数名	　：_OtherPlayerDataDownloadProc
	// 機能　　　：通信中（相手の要塞のデータDL)
	// 引数      ：なし
	// 戻り値　　：正常に完了したらtrue
	//***********************************************************************
	private bool _OtherPlayerDataDownloadProc()
	{
		if( !m_pConnectInfo.IsEnd() )
		{
			return false;
		}
		DebugLog.Log( m_pConnectInfo.GetDownloadText() );

		ResultPlayerDataDownload pResult = new ResultPlayerDataDownload();

		try
		{
			pResult.LoadFromJsonString( m_pConnectInfo.GetDownloadText() );
		}
		catch
		{
			GlobalVariable.Instance.ShowErrorDialog( "0508" ,string.Empty);
			m_eState = State.Error;
			GlobalVariable.Instance.LoadingObjDispOff();
			return false;
		}

		if( m_pConnectInfo.IsError() || pResult.code != "0000" )
        {
			GlobalVariable.Instance.ShowErrorDialog( pResult.code,string.Empty );
			m_eState = State.Error;
			GlobalVariable.Instance.LoadingObjDispOff();
			return false;
		}

		// Stored only on success; _SetProfileData reads it for the UserList column.
		m_pOtherPLayerData = pResult.fielddata;

		return true;
	}

	/// <summary>
	/// Response wrapper for profile_map. _LoadFromJsonString deserializes the data string into a
	/// temporary instance and copies result, code and fielddata from it.
	/// </summary>
	private class ResultPlayerDataDownload : ResultBase
	{
		public PlayerSaveData fielddata;

		// JSON文字列からのデータ設定
		protected override void _LoadFromJsonString()
		{
			ResultPlayerDataDownload temp = JsonMapper.ToObject<ResultPlayerDataDownload>( data );

			result = temp.result;
			code = temp.code;
			fielddata = temp.fielddata;
		}

	}
}
