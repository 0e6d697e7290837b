/*
 * Shows one stage's details in a popup and reports whether the player confirmed or dismissed it.
 * Awake caches the child widgets and must run before either Initialize overload. Each overload
 * fills the name, status icon, four reward numbers, timer and description, one from a regular NPC
 * map result and the other from a special map result. The buttons and the back key set close and
 * select flags, which a caller polls through IsEnd and IsSelected and clears with Reset. Only the
 * special map overload shows the stamina cost and the full-recovery time, which Update keeps
 * refreshing while m_bDispStamina is true.
 */
using UnityEngine;

public class NpcInfoWindow : MonoBehaviour
{
	private bool					m_bClose;
	private	bool					m_bSelect;
	private GameObject				m_pCloseButton = null;
	private GameObject				m_pOkButton = null;
	private UILabel					m_pStageName = null;
	private UISprite				m_pDominationIcon = null;
	private PlateMenuBase			m_pGoldUI = null;
	private PlateMenuBase 			m_pManaNumUI = null;
	private PlateMenuBase 			m_pResourceNumUI = null;
	private PlateMenuBase 			m_pCrystalUI = null;

	private UILabel					m_pTimerLabel;

	private UILabel					m_pStageDescLabel;

	private StaminaDispManager		m_pStaminaDisp;
	private GameObject				m_pMotivation;
	private UILabel					m_pMotivationTime;
	/// <summary>
	/// True while the recovery-time panel is shown; Update refreshes the time only then.
	/// </summary>
	private	bool					m_bDispStamina;


	void Awake()
	{

		MessageManager		msgMan = MessageManager.Instance;
		transform.FindChild( "BootyLabel").GetComponent<UILabel>().text	=  msgMan.GetText( Msg.SMP_BOOTY_LABEL);

		m_pStageName			= transform.FindChild( "StageName").GetComponent<UILabel>();
		m_pDominationIcon		= transform.FindChild( "DominationIcon").GetComponent<UISprite>();

		m_pGoldUI 				= transform.FindChild( "GoldUI").GetComponent<PlateMenuBase>();		
		m_pManaNumUI 			= transform.FindChild( "ManaNumUI").GetComponent<PlateMenuBase>();		
		m_pResourceNumUI 		= transform.FindChild( "ResourceNumUI").GetComponent<PlateMenuBase>();		
		m_pCrystalUI 			= transform.FindChild( "CrystalUI").GetComponent<PlateMenuBase>();		

		m_pOkButton				= transform.FindChild( "OkBtn").gameObject;
		m_pCloseButton 			= transform.FindChild( "CloseBtn").gameObject;

		// 回復時間
		m_pTimerLabel			= transform.FindChild( "TimerLabel").GetComponent<UILabel>();
		m_pTimerLabel.text		= "";

		// マップ攻略に必要なスタミナ
		m_pStageDescLabel		= transform.FindChild( "StageDesc").GetComponent<UILabel>();
		m_pStageDescLabel.text	= "";
		// The path goes under OkBtn, so the stamina cost is drawn inside the OK button.
		m_pStaminaDisp			= transform.FindChild( "OkBtn/Stamina").GetComponent<StaminaDispManager>();

		// スタミナモチベーション击
		m_pMotivation		= transform.FindChild( "Motivation").gameObject;
		m_pMotivation.transform.FindChild( "Label").GetComponent<UILabel>().text = msgMan.GetText( Msg.DLG_STAMINA_FULL_RECOVERY_TIME);
		m_pMotivationTime	= m_pMotivation.transform.FindChild( "Window/Label").GetComponent<UILabel>();

	}
	
	public void Initialize( NpcInfoButton pButtonInfo, ResultNpcMapData pResultData)
	{
		GlobalVariable		instVar = GlobalVariable.Instance;
		
		m_bClose = false;
		m_bSelect = false;

		// int.Parse throws if any of the four reward strings is null or not an integer, and it
		// does so before any widget is changed.
		int		iGoldNum	= int.Parse( pResultData.gold); 
		int		iManaNum	= int.Parse( pResultData.mana); 
		int		iResourceNum	= int.Parse( pResultData.resource); 
		int		iGarneStoneNum	= int.Parse( pResultData.garnestone); 

		m_pStageName.text	= pButtonInfo.GetStageName();

		// 支配率
		if( instVar.GetNpcTable( pButtonInfo.GetNpcIndex()) == (int)NpcReleaseStatus.None)
		{
			m_pDominationIcon.spriteName = "icon_0017";
			
		}
		// 新規開放
		else if( instVar.GetNpcTable( pButtonInfo.GetNpcIndex()) == (int)NpcReleaseStatus.NewStage)
		{
			m_pDominationIcon.spriteName = "icon_0017";
		}
		// 攻め入り開放
		else if( instVar.GetNpcTable( pButtonInfo.GetNpcIndex()) == (int)NpcReleaseStatus.ReleaseStage)
		{
			m_pDominationIcon.spriteName = "icon_0018";
		}
		// 占領状態
		else if( instVar.GetNpcTable( pButtonInfo.GetNpcIndex()) == (int)NpcReleaseStatus.CompleteStage)
		{
			m_pDominationIcon.spriteName = "icon_0020";
		}
		// スペシャル
		else if( instVar.GetNpcTable( pButtonInfo.GetNpcIndex()) == (int)NpcReleaseStatus.ReleaseStage2)
		{
			m_pDominationIcon.spriteName = "icon_0019";
		}
		
		m_pGoldUI.InitNumber( iGoldNum, iGoldNum, true );	
		m_pManaNumUI.InitNumber( iManaNum, iManaNum, true );	
		m_pResourceNumUI.InitNumber( iResourceNum, iResourceNum, true );	
		m_pCrystalUI.InitNumber( iGarneStoneNum, iGarneStoneNum, true );	

		m_pTimerLabel.text		= "";
		// recoverydate holds a DateTime.ToBinary value as a decimal string. The label shows only
		// the Hours and Minutes components of the gap to GetNowTime, so a 26h 5m gap reads as 2
		// and 5, and a time already past gives negative numbers.
		if( pResultData.recoverydate != null && pResultData.recoverydate != string.Empty)
		{
			System.DateTime		now = System.DateTime.FromBinary( long.Parse( pResultData.recoverydate));
			System.TimeSpan		difTime = now.Subtract( GlobalVariable.Instance.GetNowTime());

			m_pTimerLabel.text	= MessageManager.Instance.GetText( Msg.SMP_SUPPLEMENT_LABEL,
				                                difTime.Hours.ToString(),	// 時間
				                                difTime.Minutes.ToString()	// 分
				);
		}


		// Description messages sit in a run starting at NPC_STAGE_DESC_001, one per stage
		// index, so stage 3 reads the fourth entry.
		m_pStageDescLabel.text	= MessageManager.Instance.GetText( (Msg)((int)Msg.NPC_STAGE_DESC_001 + pButtonInfo.GetNpcIndex()));

		// 位置補正
		m_pOkButton.transform.FindChild( "Label").transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f);
		// スタミナ消費を非表示
		m_pStaminaDisp.Initialize( StaminaDispMode.Fix, StaminaDispSize.Small, 0);
		// Regular maps have no stamina cost, so the display is set to 0 and hidden, and the
		// recovery panel is turned off.
		m_pStaminaDisp.SetDisp( false);

		m_pMotivationTime.text		= "";
		m_pMotivation.SetActive( false);
		m_bDispStamina	= false;
	}

	public void Initialize( SpeciaMapItem pSpMapItem, ResultSpecialMapData pMapData)
	{
		GlobalVariable		instVar = GlobalVariable.Instance;
		
		m_bClose = false;
		m_bSelect = false;

		// A null result returns after clearing the flags, which leaves the widgets showing the
		// previous stage.
		if( pMapData == null )
			return;

		MessageManager		msgMan = MessageManager.Instance;

		int		iGoldNum	= int.Parse( pMapData.gold); 
		int		iManaNum	= int.Parse( pMapData.mana); 
		int		iResourceNum	= int.Parse( pMapData.resource); 
		int		iGarneStoneNum	= int.Parse( pMapData.garnestone); 

		// In special map results the name and description arrive Base64-encoded; the regular
		// overload takes the name from the button instead.
		m_pStageName.text	= GlobalVariable.Instance.ConvertBase64ToString( pMapData.mapname);


		// 支配率
		if( instVar.GetNpcTable( pSpMapItem.GetNpcIndex()) == (int)NpcReleaseStatus.None)
		{
			m_pDominationIcon.spriteName = "icon_0017";
			
		}
		// 新規開放
		else if( instVar.GetNpcTable( pSpMapItem.GetNpcIndex()) == (int)NpcReleaseStatus.NewStage)
		{
			m_pDominationIcon.spriteName = "icon_0017";
		}
		// 攻め入り開放
		else if( instVar.GetNpcTable(  pSpMapItem.GetNpcIndex()) == (int)NpcReleaseStatus.ReleaseStage)
		{
			m_pDominationIcon.spriteName = "icon_0018";
		}
		// 占領状態
		else if( instVar.GetNpcTable( pSpMapItem.GetNpcIndex()) == (int)NpcReleaseStatus.CompleteStage)
		{
			m_pDominationIcon.spriteName = "icon_0020";
		}
		// スペシャル
		else if( instVar.GetNpcTable( pSpMapItem.GetNpcIndex()) == (int)NpcReleaseStatus.ReleaseStage2)
		{
			m_pDominationIcon.spriteName = "icon_0019";
		}

		
		m_pGoldUI.InitNumber( iGoldNum, iGoldNum, true );	
		m_pManaNumUI.InitNumber( iManaNum, iManaNum, true );	
		m_pResourceNumUI.InitNumber( iResourceNum, iResourceNum, true );	
		m_pCrystalUI.InitNumber( iGarneStoneNum, iGarneStoneNum, true );	

		m_pTimerLabel.text		= "";
		m_pStageDescLabel.text		= GlobalVariable.Instance.ConvertBase64ToString( pMapData.mapdesc);

		// 位置補正
		m_pOkButton.transform.FindChild( "Label").transform.localPosition = new Vector3( 0.0f, -12.0f, 0.0f);
		// スタミナ消費を表示
		m_pStaminaDisp.Initialize( StaminaDispMode.Comp, StaminaDispSize.Small, pSpMapItem.GetStaminaNum());
		m_pStaminaDisp.SetDisp( true);

		// スタミナモチベーション击
		m_pMotivation.SetActive( true);
		m_bDispStamina	= true;

		// Called once here so the panel is correct on the first frame rather than waiting for
		// Update.
		_UpdateStaminaMaxTime();
	}

	// スタミナの全回復にかかる時間を更新
	private void	_UpdateStaminaMaxTime()
	{
		// Below 3 stamina the full-recovery time is shown. At 3 or more the panel hides and
		// m_bDispStamina turns off, so the panel stays hidden until the next Initialize.
		if( GlobalVariable.Instance.GetPlayerInfo().GetStaminaNum() < 3)
		{
			m_pMotivationTime.text = GlobalVariable.Instance.GetStaminaMaxTime();
		}
		else
		{

			m_pMotivation.SetActive( false);
			m_pMotivationTime.text	= "";
			m_bDispStamina	= false;
		}
	}

	
	void	Update()
	{
		// The back key takes the same route as the close button, including the tutorial block, and
		// skips the stamina refresh for that frame.
		if( GlobalVariable.Instance.IsPressBackKey())
		{
			InuOnButtonClick( m_pCloseButton);
			return;
		}
		if( m_bDispStamina)
		{
			_UpdateStaminaMaxTime();
		}
	}

	private void InuOnButtonClick(GameObject obj)
	{
		// While the tutorial waits at INFO_OK_BTN, close does nothing: no flag is set and no sound
		// plays. OK sets both flags, so IsEnd and IsSelected become true together. Any other
		// object is ignored.
		if (obj == m_pCloseButton) {
			// チュートリアル
			if( TutorialManager.Instance.GetNowParam() == TutorialParam.INFO_OK_BTN)
			{
				// 何もしない
				return;
			}
			m_bClose = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL);
		} else if (obj == m_pOkButton) {
			m_bClose = true;
			m_bSelect = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER);
		}
	}

	/// <summary>
	/// ボタンイベントハンドラ
	/// </summary>
	public void OnCloseButtonClick()
	{
		InuOnButtonClick( m_pCloseButton);
	}
	public void OnOkButtonClick()
	{
		InuOnButtonClick( m_pOkButton);
	}

	/// <summary>
	/// ウィンドウを閉じたかチェック
	/// </summary>
	public bool IsEnd()
	{
		return( m_bClose);
	}

	/// <summary>
	/// OKボタンが押されたか返す
	/// </summary>
	/// <returns>trueで押された、falseは押されてない</returns>
	public bool IsSelected()
	{
		return( m_bSelect);
	}

	/// <summary>
	/// フラグをリセット
	/// </summary>
	public	void	Reset()
	{
		// Flags stay set after a click until Reset or the next Initialize, so a caller polling
		// IsEnd must clear them before reusing the window.
		m_bClose = false;
		m_bSelect = false;
	}

	/// <summary>
	/// 現在のステージ名を取得
	/// </summary>
	/// <returns>ステージ名</returns>
	public string GetStageName()
	{
		// Reads the label, so the result reflects whichever overload ran last.
		return( m_pStageName.text);
	}

	/// <summary>
	/// 必要になるスタミナの数を返す
	/// </summary>
	/// <returns>スタミナの数</returns>
	public int GetStaminaNum()
	{
		return( m_pStaminaDisp.GetNum());
	}
}
