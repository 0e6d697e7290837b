/*
 * Fills a ranking result dialog from the announcement item held by GlobalVariable and reports
 * closing through a flag that the caller polls. Initialize writes the localized titles, the
 * previous and latest period and total ranks, and their differences, then applies GlobalVariable's
 * font change to the whole object. Update checks the back key each frame. The back key sets the
 * close flag and plays the enter sound. Update also rewrites the countdown to the next ranking,
 * which stays blank until Initialize has found its label.
 */
using UnityEngine;

public class RankingAnnounceManager : MonoBehaviour {

	private bool		m_bClose;
	private UILabel		m_pPeriodTimeLabel;

	public void Initialize(){
		
		GlobalVariable pGlobalVal = GlobalVariable.Instance;
		MessageManager pMsg = MessageManager.Instance;
		RankingAnnounceItem pAnnounceItem = pGlobalVal.GetRankingAnnounceItem();
		UILabel	pLabel;
		
		//ダイアログタイトル
		pLabel = transform.FindChild(  "Window/Title" ).GetComponent<UILabel>(); 
		pLabel.text = pMsg.GetText( Msg.IFO_RANKING_NAME );
		
		//ダイアログメッセージ
		pLabel = transform.FindChild( "Result/Title" ).GetComponent<UILabel>(); 
		pLabel.text = pMsg.GetText( Msg.FRD_RANK_ANNOUNCE_MSG );
		
		//期間ランキング
		{
			//タイトル
			pLabel = transform.FindChild( "Result/Window/Period/Title/Title" ).GetComponent<UILabel>(); 
			pLabel.text = pMsg.GetText( Msg.FRD_PERIOD_RANKING );
			//前回のランキング
			pLabel = transform.FindChild( "Result/Window/Period/Before/Label" ).GetComponent<UILabel>(); 
			pLabel.text = pMsg.GetText( Msg.FRD_PREVIOUS_RANK );
			pLabel = transform.FindChild( "Result/Window/Period/Before/Num" ).GetComponent<UILabel>(); 
			pLabel.text = pAnnounceItem.periodRankOld.ToString();
			//最新のランキング
			pLabel = transform.FindChild( "Result/Window/Period/After/Label" ).GetComponent<UILabel>(); 
			pLabel.text = pMsg.GetText( Msg.FRD_LATEST_RANK );
			pLabel = transform.FindChild( "Result/Window/Period/After/Num" ).GetComponent<UILabel>(); 
			pLabel.text = pAnnounceItem.periodRankNow.ToString();
			//順位の変動
			pLabel = transform.FindChild( "Result/Window/Period/After/AddNum" ).GetComponent<UILabel>(); 
			// The change is the new rank minus the old one, so a move from 10 to 4 shows (-6).
			pLabel.text = "(" + ( pAnnounceItem.periodRankNow - pAnnounceItem.periodRankOld ).ToString() + ")";
			// A zero or positive change (the same or a larger rank number) is drawn red, and a
			// negative change (a smaller rank number) is drawn blue.
			if( pAnnounceItem.periodRankNow - pAnnounceItem.periodRankOld >= 0 ){
				pLabel.color = new Color32( 230, 60, 60, 255 );
			}
			else{
				pLabel.color = new Color32( 0, 140, 230, 255 );
			}
		}

		//累積ランキング
		{
			//タイトル
			pLabel = transform.FindChild( "Result/Window/Total/Title/Title" ).GetComponent<UILabel>(); 
			pLabel.text = pMsg.GetText( Msg.FRD_ALL_RANKING );
			//前回のランキング
			pLabel = transform.FindChild( "Result/Window/Total/Before/Label" ).GetComponent<UILabel>(); 
			pLabel.text = pMsg.GetText( Msg.FRD_PREVIOUS_RANK );
			pLabel = transform.FindChild( "Result/Window/Total/Before/Num" ).GetComponent<UILabel>(); 
			pLabel.text = pAnnounceItem.totalRankOld.ToString();
			//最新のランキング
			pLabel = transform.FindChild( "Result/Window/Total/After/Label" ).GetComponent<UILabel>(); 
			pLabel.text = pMsg.GetText( Msg.FRD_LATEST_RANK );
			pLabel = transform.FindChild( "Result/Window/Total/After/Num" ).GetComponent<UILabel>(); 
			pLabel.text = pAnnounceItem.totalRankNow.ToString();
			//順位の変動
			pLabel = transform.FindChild( "Result/Window/Total/After/AddNum" ).GetComponent<UILabel>(); 
			pLabel.text = "(" + ( pAnnounceItem.totalRankNow - pAnnounceItem.totalRankOld ).ToString() + ")";
			// Same colour rule as in the period block.
			if( pAnnounceItem.totalRankNow - pAnnounceItem.totalRankOld >= 0 ){
				pLabel.color = new Color32( 230, 60, 60, 255 );
			}
			else{
				pLabel.color = new Color32( 0, 140, 230, 255 );
			}
		}

		//次のランキングまでの時間
		m_pPeriodTimeLabel = transform.FindChild( "Result/TimeWindow/Title" ).GetComponent<UILabel>();
		// Left empty here, because _UpdateTime fills it every frame.
		m_pPeriodTimeLabel.text = string.Empty;
		
		//ＯＫボタン
		pLabel = transform.FindChild(  "Result/Btn/Label" ).GetComponent<UILabel>(); 
		pLabel.text = pMsg.GetText( Msg.TIL_BTN_OK );
		
		GlobalVariable.Instance.ChangeUILabelFont( this.gameObject );
		
		// Reset so that a reused dialog does not report itself closed at once.
		m_bClose = false;
	}
	
	public bool IsClose(){
		return m_bClose;
	}
	
	///<summary>更新</summary>
	void Update() {

		//戻るキーのチェック
		if( GlobalVariable.Instance.IsPressBackKey() ){
			// The back key acts like the dialog's button. Null is passed because the handler
			// ignores its argument.
			InuOnButtonClick( null );
		}
		
		//次のランキングまでの時間を更新
		_UpdateTime();
	}
	
	///<summary>内部処理</summary>
	//次のランキングまでの時間を更新
	private void _UpdateTime(){
		
		if( m_pPeriodTimeLabel == null ){
			return;
		}

		RankingAnnounceItem pAnnounceItem = GlobalVariable.Instance.GetRankingAnnounceItem();
		long	total;
		string	str = string.Empty;
		// countdate is parsed as a number of seconds and cast to int for the TimeSpan. A
		// non-numeric string makes long.Parse throw.
		total = long.Parse( pAnnounceItem.countdate );
		
		// The deadline is the last time plus those seconds. For example, countdate "5400" puts it
		// 90 minutes after m_tLastTime, so 60 minutes after that time the label shows GetTimeStr's
		// text for 30 minutes.
		System.DateTime m_tLimitTime = pAnnounceItem.m_tLastTime.Add( new System.TimeSpan( 0, 0, (int)total ) );
		System.TimeSpan subTime = m_tLimitTime.Subtract( GlobalVariable.Instance.GetNowTime() );
		str = GlobalVariable.Instance.GetTimeStr( subTime, true, false, false, false, false );
		m_pPeriodTimeLabel.text = MessageManager.Instance.GetText( Msg.FRD_RANK_PERIOD_LABEL ) + ": " + str;
	}

	//ボタンが押された時の処理(呼び出し)
	private void InuOnButtonClick( GameObject obj ){

		// Only sets the flag. Closing happens in whatever reads IsClose.
		m_bClose = true;
		SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );
	}
}
