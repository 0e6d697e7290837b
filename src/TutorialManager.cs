/*
 * Runs the scripted tutorials as a persistent singleton. Initialize loads one CSV asset per
 * tutorial type into lists of TutorialContent rows, SetUiManager supplies the UI, and InitMode
 * selects a type and resets the step to -1. Each NextStep or BackStep moves the step and calls
 * _Action, which saves the row's step to the player info and triggers the UI. It then either
 * chains straight into the next row or leaves the row for Update to advance once the UI reports
 * its animation, text or button done. END and NEXT_STEP rows record progress, queue server sync,
 * and either stop or start the next tutorial.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour
{
	// マネージャ
	protected static TutorialManager instance;

	/// <summary>
	/// 全体管理クラス
	/// </summary>
	private GlobalVariable m_pGlobal;

	// チュートリアル内容リスト
	private List<List<TutorialContent>> m_pTutorialContentList = null;

	// チュートリアルUI管理
	TutorialUiManager m_pTutriaoUiMng = null;

	// メッセージマネージャ
	MessageManager m_pMsgMng = null;

	// プロセス中
	private bool m_bProcess = false;

	// ステップ
	private int m_iStep = -1;

	// チュートリアルの種類
	private Tutorial m_eTutorialType = 0; 

	// 現在のアイテム
	private TutorialContent m_pNowContentItem = null;

    /// <summary>
    /// スペシャルイベントかどうか
    /// </summary>
    private bool m_bSpEventMode = false;

    /// <summary>
    /// Event version and flag id given to InitMode for special-event tutorials; the END/NEXT_STEP
    /// handler writes flag value 1 under them while m_bSpEventMode is set.
    /// </summary>
    private int m_iEventVer = 0;
    private int m_iEventFlagID = 0;

    // インスタンス.
    public static TutorialManager Instance
    {
        get
        {
            // Found lazily with FindObjectOfType; if no object exists, an error is logged and null
            // is returned to the caller.
            if( instance == null )
            {
                instance = (TutorialManager)FindObjectOfType( typeof( TutorialManager ) );

                if( instance == null )
                {
                    DebugLog.LogError( "TutorialManager Instance Error" );
                }


            }
            return instance;
        }
    }

    public static int SpEventStartID = 1;
    public static int SpEventEndID   = 2;

    // Flag_1の内容
    public static int SpEventEndStartFlag = 2;
        

	void Awake()
	{
        // Counts every object tagged TutorialManager, this one included; a second copy destroys
        // itself, so the first one, kept across scene loads by DontDestroyOnLoad, remains the only
        // one.
        GameObject[] tutorialmgers = GameObject.FindGameObjectsWithTag( "TutorialManager" );
        
        if( tutorialmgers.Length > 1 )
        {
            Destroy( gameObject );
        }
        else{
            DontDestroyOnLoad( gameObject );
        }

        m_pGlobal = GlobalVariable.Instance;

        m_pMsgMng = MessageManager.Instance;
	}

	public void Initialize()
	{
		// Rows are split on CRLF only, so an asset with bare LF line endings yields one single
		// row.
		string[] splitLineString = new string[] { "\r\n" };
		string[] splitString = new string[] { "," };

		int i;
		int j;
		int last;

		m_pTutorialContentList = new List<List<TutorialContent>> ();

		// 処理
		m_pTutorialContentList.Add (new List<TutorialContent>());
		// GetContent indexes this outer list by (int)eType, so the empty list added first holds
		// slot 0 and each type from Edit to Sp1_end lands at 1 plus its offset from Edit. The
		// asset name is data/Tutorial followed by the enum name.
		for( i = (int)Tutorial.Edit; i <= (int)Tutorial.Sp1_end; i++ )
		{
			// リスト作成
			List<TutorialContent> newContentList = new List<TutorialContent>();

			// テキストアセットの取得
			TextAsset ta = (TextAsset)Resources.Load( "data/Tutorial" + (Tutorial)i );

			// CSV分割
			string[] aryLine = ta.text.Split( splitLineString, System.StringSplitOptions.None );

			// 項目分割
			last = aryLine.Length - 1;
			// last is Length - 1, so the text after the final CRLF is never parsed; it is empty
			// when the asset ends with a line break.
			for( j = 0;j < last; j++ )
			{
				// CSVの取得
				string[] aryCont = aryLine[j].Split( splitString, System.StringSplitOptions.None );

				// Rows with an empty first column are skipped; every other row goes to
				// TutorialContent.Initialize, which reads columns 0 to 2.
				if( aryCont[0] == string.Empty ) { continue; }

				// 宣言
				TutorialContent newContent = new TutorialContent();

				// 初期化
				newContent.Initialize( aryCont );

				// リストに追加
				newContentList.Add( newContent );
			}

			m_pTutorialContentList.Add( newContentList );
		}

		// リセット
		m_pNowContentItem = null;

		// 種類のリセット
		m_eTutorialType = Tutorial.None;

        // プロセス中
        m_bProcess = false;

        // ステップリセット
        m_iStep = -1;
        // The UI link is dropped here, so SetUiManager has to be called again after Initialize
        // before any tutorial is shown.
        m_pTutriaoUiMng = null;

        m_bSpEventMode = false;
	}

    public void SetUiManager( TutorialUiManager pUiMng )
    {
        // Both the old and the new UI objects are hidden; Unity's bool conversion also treats a
        // destroyed component as absent.
        if( m_pTutriaoUiMng )
        {
            m_pTutriaoUiMng.gameObject.SetActive( false );
        }


        m_pTutriaoUiMng = pUiMng;

        if( m_pTutriaoUiMng )
        {
            m_pTutriaoUiMng.gameObject.SetActive( false );
        }
    }

	/// <summary>
	/// With any type other than None, Active dereferences m_pTutriaoUiMng, so a UI manager has to
	/// be set before this call.
	/// </summary>
	public void InitMode( Tutorial eType, MaidColor eColor, int eventVer = 0, int eventFlagID = 0 )
	{
		m_eTutorialType = eType;

        // プロセス中
        m_bProcess = false;


        // Step -1 means no row has run yet; the first NextStep moves to row 0.
        m_iStep = -1;
		if( m_pTutriaoUiMng)
		{
			if( eType != 0 )
			{
				m_pTutriaoUiMng.InitMaidColor( eColor );
			}
            
            // 矢印オフ
            m_pTutriaoUiMng.YajirushiOff();

			m_pTutriaoUiMng.gameObject.SetActive( false );
		}

        // 0以外だったらアクティブ
        if( m_eTutorialType != Tutorial.None )
        {
            // Shows the UI and turns processing on; with None the UI stays hidden and Update,
            // NextStep and BackStep do nothing.
            Active();
            m_bProcess = true;
            m_iStep = -1;
        }

        // スペシャルイベントかどうか
        if( eType == Tutorial.Sp1_begin ||
            eType == Tutorial.Sp1_end )
        {
            // Special event mode is set here for special event tutorials and cleared for any
            // other type.
            m_bSpEventMode = true;

            m_iEventVer = eventVer;
            m_iEventFlagID = eventFlagID;
        }
        else
        {
            m_bSpEventMode = false;
        }

	}

	public void Active()
	{
        m_pTutriaoUiMng.gameObject.SetActive( true );
	}

	public void SetStep( int index )
	{
		// Stores index - 1 because NextStep increments before acting, so SetStep(4) followed by
		// NextStep runs row 4.
		m_iStep = index - 1;
	}

	public int GetStep()
	{
		return m_iStep;
	}
	
	public bool IsProcess()
	{
		return m_bProcess;
	}

	public int GetContentNum( Tutorial eType )
	{
		return m_pTutorialContentList[(int)eType].Count;
	}
	public TutorialContent GetContent( Tutorial eType, int index )
	{
		// Only indexes at or past the end return null; the outer index is (int)eType, as laid out
		// in Initialize.
		if( index >= GetContentNum( eType ) )
		{
			return null;
		}

		return m_pTutorialContentList[(int)eType][index];
	}

	public Tutorial GetTutorialType()
	{
		return m_eTutorialType;
	}

	public bool IsTutorialProgress( Tutorial eType )
	{
		if( m_eTutorialType == eType )
		{
			return true;
		}
		return false;
	}

	public TutorialAction GetNowAction()
	{
		// Both Now getters report None while processing is off or before the first row has run.
		if( !m_bProcess )
		{
			return TutorialAction.None;
		}
		if( m_pNowContentItem == null )
		{
			return TutorialAction.None;
		}
		return m_pNowContentItem.GetAction();
	}

	public TutorialParam GetNowParam()
	{
		if( !m_bProcess )
		{
			return TutorialParam.None;
		}
		if( m_pNowContentItem == null )
		{
			return TutorialParam.None;
		}
		return m_pNowContentItem.GetParam();
	}

	public bool IsMaidAnime()
	{
		return m_pTutriaoUiMng.IsMaidAnime();
    }

	void Update()
	{
        // Polls once per frame. Only the actions listed below wait on the UI, and each advances
        // with NextStep as soon as the matching animation, text or button wait has finished. Other
        // actions either advance inside _Action or stay in place until NextStep is called.
        if( !m_bProcess )
        { return; }

        if( m_pNowContentItem != null )
        {
            switch( m_pNowContentItem.GetAction() )
            {
                case TutorialAction.WAIT:
                    {
                        // A WAIT row with any other parameter is never advanced here.
                        if( m_pNowContentItem.GetParam() == TutorialParam.OK_BUTTON )
                        {
                            if( !m_pTutriaoUiMng.IsButtonWait() )
                            {
                                NextStep();

                                // The skip sound plays after NextStep returns, so it follows
                                // whatever rows NextStep chained through.
                                SoundManager.Instance.PlaySE( SE_LIST.SYS_MESSAGE_SKIP, false );
                            }
                        }
                    }
                    break;
                case TutorialAction.MAID_FRAME_IN:                    
                case TutorialAction.MAID_FRAME_OUT:
                    {
                        if( !m_pTutriaoUiMng.IsMaidAnime() )
                        {
                            NextStep();
                        }
                    }
                    break;
                case TutorialAction.FUKIDASHI_IN:
                case TutorialAction.FUKIDASHI_OUT:
                    {
                        if( !m_pTutriaoUiMng.IsMaidFukidashiAnime() )
                        {
                            NextStep();
                        }
                    }
                    break;
                case TutorialAction.KNIGHT_FRAME_IN:
                case TutorialAction.KNIGHT_FRAME_OUT:
                    {
                        if( !m_pTutriaoUiMng.IsKnightAnime() )
                        {
                            NextStep();
                        }
                    }
                    break;
                case TutorialAction.KNIGHT2_FRAME_IN:
                    {
                        if( !m_pTutriaoUiMng.IsKnight2Anime() )
                        {
                            NextStep();
                        }
                    }
                    break;
                case TutorialAction.MAID_KNIGHT2_FRAME_OUT:
                    {
                        // Maid and second knight slide out together, so both animations have to
                        // finish before advancing.
                        if( !m_pTutriaoUiMng.IsMaidAnime() &&
                            !m_pTutriaoUiMng.IsKnight2Anime() )
                        {
                            NextStep();
                        }
                    }
                    break;
                case TutorialAction.KNIGHT_FUKIDASHI_IN:
                case TutorialAction.KNIGHT_FUKIDASHI_OUT:
                    {
                        if( !m_pTutriaoUiMng.IsKnightFukidashiAnime() )
                        {
                            NextStep();
                        }
                    }
                    break;
                case TutorialAction.TALK:
                    {
                        if( !m_pTutriaoUiMng.IsMaidFukidashiTextAnime() )
                        {
                            NextStep();
                        }
                    }
                    break;
                case  TutorialAction.KNIGHT_TALK:
                    {
                        if( !m_pTutriaoUiMng.IsKnightFukidashiTextAnime() )
                        {
                            NextStep();
                        }
                    }
                    break;
                case TutorialAction.IMAGE_WINDOW_IN:
                case TutorialAction.IMAGE_WINDOW_OUT:
                    {
                        if( !m_pTutriaoUiMng.IsScreenWindowAnime() )
                        {
                            NextStep();
                        }
                    }
                    break;
            }
        }
	}

    public void NextStep()
    {
        // Does nothing while m_bProcess is false, for example before InitMode or after an END row.
        if( !m_bProcess )
        { return; }

        m_iStep++;
        _Action();
    }

    public void BackStep()
    {
        if( !m_bProcess )
        { return; }

        // Re-runs the previous row's action, including its save-step write and any chaining into
        // later rows that action does.
        m_iStep--;
        _Action();
    }

    private void _Action()
    {
        // 行動取得
        m_pNowContentItem = GetContent( m_eTutorialType, m_iStep );

        // The row is used without a null check, so m_iStep has to address an existing row of the
        // current type.
        DebugLog.Log( m_pNowContentItem.GetAction().ToString() + " " + m_pNowContentItem.GetParam().ToString() + "/SaveStep" + m_pNowContentItem.GetSaveStep().ToString() );

        // ステップ更新
        if( m_pGlobal.GetPlayerInfo().GetTutorialStep() != m_pNowContentItem.GetSaveStep() )
        {
            // The save step is written and a tutorial sync queued only when it differs from the
            // stored value, so consecutive rows with the same save step queue a single sync.
            m_pGlobal.GetPlayerInfo().SetTutorialStep( m_pNowContentItem.GetSaveStep() );

            FacilityAutoUpload.Instance.AddSyncTutorial();
        }

        // Actions that call NextStep in their case chain recursively into the following row, so a
        // run of such rows executes within one call. Actions without it wait for Update or for a
        // later NextStep.
        switch( m_pNowContentItem.GetAction() )
        {
            case TutorialAction.WAIT:
                {
                    break;
                }

            // 基準値の代入
            case TutorialAction.MAID_FRAME_IN:
                {
                    m_pTutriaoUiMng.InitMaidAnime();
                    m_pTutriaoUiMng.StartMaindAnime( true );
                }
                break;

            // 基準値の代入
            case TutorialAction.MAID_FRAME_OUT:
                {
                    m_pTutriaoUiMng.StartMaindAnime( false );
                }
                break;

            // 吹き出し文章画像 アニメーションIN
            case TutorialAction.FUKIDASHI_IN:
                {
                    m_pTutriaoUiMng.InitMaidFukidashiAnime();
                    // The bubble and image-window animations get false for IN and true for OUT,
                    // the reverse of the frame animations, which get true for IN.
                    m_pTutriaoUiMng.StartMaidFukidashiAnime( false );
                }
                break;

            // 吹き出し文章画像 アニメーションOUT
            case TutorialAction.FUKIDASHI_OUT:
                {
                    m_pTutriaoUiMng.StartMaidFukidashiAnime( true );
                }
                break;

            // 基準値の代入
            case TutorialAction.KNIGHT_FRAME_IN:
                {
                    m_pTutriaoUiMng.InitKnightAnime();
                    m_pTutriaoUiMng.StartKnightAnime( true );
                }
                break;

            // 基準値の代入
            case TutorialAction.KNIGHT_FRAME_OUT:
                {
                    m_pTutriaoUiMng.StartKnightAnime( false );
                }
                break;

            // 吹き出し文章画像 アニメーションIN
            case TutorialAction.KNIGHT_FUKIDASHI_IN:
                {
                    m_pTutriaoUiMng.InitKnightFukidashiAnime();
                    m_pTutriaoUiMng.StartKnightFukidashiAnime( false );
                }
                break;

            // 吹き出し文章画像 アニメーションOUT
            case TutorialAction.KNIGHT_FUKIDASHI_OUT:
                {
                    m_pTutriaoUiMng.StartKnightFukidashiAnime( true );
                }
                break;

            // 基準値の代入
            case TutorialAction.KNIGHT2_FRAME_IN:
                {
                    m_pTutriaoUiMng.InitKnight2Anime();
                    m_pTutriaoUiMng.StartKnight2Anime( true );
                }
                break;

            // 基準値の代入 2
            case TutorialAction.MAID_KNIGHT2_FRAME_OUT:
                {
                    m_pTutriaoUiMng.StartMaindAnime( false );
                    m_pTutriaoUiMng.StartKnight2Anime( false );
                }
                break;

            // 基準値の代入
            case TutorialAction.IMAGE_WINDOW_IN:
                {
                    // The texture is named by the row's raw second column and is changed before
                    // the window animation is reset and started.
                    m_pTutriaoUiMng.ChangeScreenWindowTexture( m_pNowContentItem.GetParamString() );
                    m_pTutriaoUiMng.InitScreenWindowAnime();
                    m_pTutriaoUiMng.StartScreenWindowAnime( false );
                }
                break;
            // 基準値の代入
            case TutorialAction.IMAGE_WINDOW_OUT:
                {
                    m_pTutriaoUiMng.StartScreenWindowAnime( true );
                }
                break;
            // 基準値の代入
            case TutorialAction.IMAGE_WINDOW_CHANGE_TEX:
                {
                    m_pTutriaoUiMng.ChangeScreenWindowTexture( m_pNowContentItem.GetParamString() );
                    NextStep();
                }
                break;

            // セリフ表示
            case TutorialAction.TALK:
                {
                    // The second column is a message key; the text returned by MessageManager is
                    // animated, and Update advances once that text animation ends.
                    m_pTutriaoUiMng.StartMaidFukidashiTextAnime( m_pMsgMng.GetText( m_pNowContentItem.GetParamString() ) );
                }
                break;
            // セリフ表示
            case TutorialAction.KNIGHT_TALK:
                {
                    m_pTutriaoUiMng.StartKnightFukidashiTextAnime( m_pMsgMng.GetText( m_pNowContentItem.GetParamString() ) );
                }
                break;

            case TutorialAction.DISP_OK_BTN:
                {
                    m_pTutriaoUiMng.StartButtonWait();
                    NextStep();
                }
                break;

            case TutorialAction.YAJIRUSHI:
                {
                    m_pTutriaoUiMng.InitYajirushi( m_pNowContentItem.GetParam() );
                    NextStep();
                }
                break;

            case TutorialAction.YAJIRUSHI_OFF:
                {
                    m_pTutriaoUiMng.YajirushiOff();
                    NextStep();
                }
                break;
            // These actions have no effect here beyond moving to the next row.
            case TutorialAction.DISABLE_ALL_KOYOU_BTN:
            case TutorialAction.DISABLE_ALL_SHOP_BTN:
            case TutorialAction.DISABLE_YAJIRUSHI:
            case TutorialAction.ENABLE_BTN:
                {
                    NextStep();
                }
                break;
            case TutorialAction.DISP_OFF:
                {
                    m_pTutriaoUiMng.AllOff();
                    NextStep();
                }
                break;
            case TutorialAction.GOLD_POMP_ADD_MONEY:
                {
                    GoldPompClass goldPomp = (GoldPompClass)( MapManager.Instance.GetFacilityData( FacilityType.GoldPomp ) );
                    // Without a gold pump the case breaks before NextStep, so the tutorial stays
                    // on this row.
                    if( goldPomp == null )
                    {
                        break;
                    }
                    // Adds 600 gold and queues the facility for an update sync before advancing.
                    goldPomp.AddGoldValue( 600 );
                    FacilityAutoUpload.Instance.AddSyncData( SYNC_DATA_TYPE.UPDATE, goldPomp.GetBlockPos(), goldPomp );
                    NextStep();
                    // Runs after NextStep returns, so it comes after every row that NextStep
                    // chained through.
                    MapManager.Instance.SetCollectButtonTouch( true );
                }
                break;
            case TutorialAction.MANA_POMP_ADD_MONEY:
                {
                    ManaPompClass manaPomp = (ManaPompClass)( MapManager.Instance.GetFacilityData( FacilityType.ManaPomp ) );
                    // Same pattern as the gold pump, with 500 mana; a missing mana pump also
                    // leaves the tutorial on this row.
                    if( manaPomp == null )
                    {
                        break;
                    }
                    manaPomp.AddManaValue( 500 );
                    FacilityAutoUpload.Instance.AddSyncData( SYNC_DATA_TYPE.UPDATE, manaPomp.GetBlockPos(), manaPomp );
                    NextStep();
                }
                break;
            case TutorialAction.SELECT:
                {
                    ArrowTowerClass arrow = (ArrowTowerClass)( MapManager.Instance.GetFacilityData( FacilityType.ArrowTower ) );
                    // Selects the arrow tower in the map editor without advancing; no code in this
                    // class moves past this row.
                    m_pTutriaoUiMng.GetMapEditorProc().TouchSelectObject( arrow.gameObject );
                }
                break;
            case TutorialAction.SELECT_OFF:
                {
                    m_pTutriaoUiMng.GetMapEditorProc().TouchSelectOff();
                    NextStep();
                }
                break;
            case TutorialAction.DISP_SUBMENU:
                {
                    m_pTutriaoUiMng.GetMapEditorProc().DispSubMenu( true );
                    NextStep();
                }
                break;

            case TutorialAction.DISP_OFF_SUBMENU:
                {
                    m_pTutriaoUiMng.GetMapEditorProc().DispSubMenu( false );
                    NextStep();
                }
                break;

            case TutorialAction.DISP_DIALOG:
                {
                    // Without a map editor the dialog is not shown and the row does not advance.
                    if( m_pTutriaoUiMng.GetMapEditorProc() != null )
                    {
                        m_pTutriaoUiMng.GetMapEditorProc().ShowSkipTutorialDlg();
                        NextStep();
                    }
                }
                break;
            case TutorialAction.END:
            case TutorialAction.NEXT_STEP:
                {
                    // 全て消す
                    m_pTutriaoUiMng.AllOff();

                    // 次のチュートリアルをセット

                    // 特殊モードじゃない場合
                    if( !m_bSpEventMode )
                    {
                        // チュートリアルの場合セット
                        if( IsTutorialProgress( Tutorial.Single3 ) )
                        {
                            // The two-argument SetTutorialIndex records a value for one type;
                            // Single3 and Recovery take this path instead of the index advance
                            // below.
                            m_pGlobal.GetPlayerInfo().SetTutorialIndex( Tutorial.Single3, 1 );
                        }
                        else if( IsTutorialProgress( Tutorial.Recovery ) )
                        {
                            m_pGlobal.GetPlayerInfo().SetTutorialIndex( Tutorial.Recovery, 1 );
                            m_pGlobal.GetPlayerInfo().SetTutorialIndex( Tutorial.Recovery2, 0 );
                        }
                        else if( GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Ending )
                        {
                            // At Ending the index wraps back to First; below Ending it moves up by
                            // one, for example 3 becomes 4; above Ending it is not touched here.
                            m_pGlobal.GetPlayerInfo().SetTutorialIndex( (int)Tutorial.First );
                        }
                        else if( GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex() < (int)Tutorial.Ending )//一巡目
                        {
                            m_pGlobal.GetPlayerInfo().SetTutorialIndex( GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex() + 1 );
                        }

                        // ステップ0
                        m_pGlobal.GetPlayerInfo().SetTutorialStep( 0 );
                        // The step is reset to 0 before syncing, so the next tutorial starts at
                        // its first row.
                        FacilityAutoUpload.Instance.AddSyncTutorial();

                        // MPの時は出撃出来ないようにする.
                        if( m_eTutorialType == Tutorial.PreMulti )
                        {
                            // MPの時は出撃出来ないようにする.
                            System.DateTime endTime = m_pGlobal.GetNowTime().Add( new System.TimeSpan( 3, 0, 0, 0 ) );
                            // For PreMulti the shield end is now plus 3 days, stored as
                            // DateTime.ToBinary text and queued for sync.
                            m_pGlobal.SetShieldEndTime( endTime.ToBinary().ToString() );
                            FacilityAutoUpload.Instance.AddSyncShieldTime( endTime );
                        }
                    }
                    else
                    {
                        // スペシャルイベント用
                        m_pGlobal.GetPlayerInfo().SetEventFlag( m_iEventVer, ( m_iEventFlagID ), 1 );

                        // スペシャルイベントの情報更新
                        m_pGlobal.GetPlayerInfo().SetTutorialStep( 0 );
                        FacilityAutoUpload.Instance.AddSpecialEventFlagUpdate();
                    }

                    // SendAllData is called once, after all the changes queued in this handler and
                    // at the start of _Action.
                    FacilityAutoUpload.Instance.SendAllData();

                    if( m_pNowContentItem.GetAction() == TutorialAction.NEXT_STEP )
                    {
                        // 新規チュートリアルセット
                        InitMode((Tutorial)m_pGlobal.GetPlayerInfo().GetTutorialIndex(), MaidColor.Yellow );

                        // The stored step was just set to 0, so SetStep(0) leaves m_iStep at -1
                        // and NextStep starts the new tutorial at row 0. InitMode gets no event
                        // values here, so a special-event type started this way has 0 for both.
                        SetStep(m_pGlobal.GetPlayerInfo().GetTutorialStep());

                        NextStep();
                    }
                    // チュートリアル終了
                    else
                    {
                        // END stops processing and clears the row, so Update, NextStep and the Now
                        // getters go idle.
                        m_bProcess = false;

                        m_pNowContentItem = null;
                    }

                    // エンディング終了時の場合
                    if( m_eTutorialType == Tutorial.Ending )
                    {
                        // m_eTutorialType is read after InitMode may have replaced it, so after a
                        // NEXT_STEP this test sees the tutorial just started, not the one that
                        // ended. Outside Japanese, two more completion events are sent.
                        MyFox.sendLtv( MyFox.LTV.COMPLETE_TUTORIAL );
						if (GlobalVariable.Instance.GetSystemData().GetLanguage() != LanguageType.Japan)
						{
							FacebookManager.Instance.LogEvent("CompleteTutorial");
							MatManager.Instance.Send("CompleteTutorial");
						}
						if( m_pTutriaoUiMng.GetMapEditorProc() != null )
						{
							m_pTutriaoUiMng.GetMapEditorProc().CheckSpecialEvent();
						}
                    }
                }break;
        }
    }

    /// <summary>
    /// キャラ画像を押せるか
    /// </summary>
    public bool IsNotTouch()
    {
        // Returns false while idle or before any row, and true during the maid frame, bubble-in,
        // talk and OK-button rows. Otherwise it is true unless the row is a WAIT without the
        // OK_BUTTON parameter; a WAIT with OK_BUTTON gives true because the parameter check runs
        // last.
        bool returnFlag = true;

        // 処理してないなら出来る
        if( !m_bProcess )
        {
            return false;
        }

        // アイテムが無ければ出来ない
        if( m_pNowContentItem == null )
        {
            return false;
        }

        // 吹き出し or フレーム = 出来ない
        if( GetNowAction() == TutorialAction.MAID_FRAME_IN ||
            GetNowAction() == TutorialAction.MAID_FRAME_OUT ||
            GetNowAction() == TutorialAction.FUKIDASHI_IN ||
            GetNowAction() == TutorialAction.TALK ||
            GetNowAction() == TutorialAction.DISP_OK_BTN )
        {
            return true;
        }

        // ウエイト = 出来ない
        if( m_pNowContentItem.GetAction() == TutorialAction.WAIT )
        {
            returnFlag = false;
        }

        // OKボタンが来たら押せる
        if( m_pNowContentItem.GetParam() == TutorialParam.OK_BUTTON )
        {
            returnFlag = true;
        }

        return returnFlag;
    }

    /// <summary>
    /// 矢印の座標取得
    /// </summary>
    public GameObject GetArrowObject()
    {
        return m_pTutriaoUiMng.GetArrowObject();
    }

    /// <summary>
    /// 管としてオフ
    /// </summary>
    public void DispOff()
    {
        // Unlike GetArrowObject and IsMaidAnime, these helpers skip the call when no UI manager is
        // set.
        if( m_pTutriaoUiMng != null )
        {
            m_pTutriaoUiMng.AllOff();
        }
    }

    /// <summary>
    /// 矢印オフ
    /// </summary>
    public void YajirushiOff()
    {
        if( m_pTutriaoUiMng != null )
        {
            m_pTutriaoUiMng.YajirushiOff();
        }
    }

    public void SetArrow( TutorialParam eTutorialParam )
    {
        if( m_pTutriaoUiMng != null )
        {
            m_pTutriaoUiMng.InitYajirushi( eTutorialParam );
        }
    }
}
