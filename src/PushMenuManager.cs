/*
 * Shows switches for the settings stored in GlobalVariable's push config. Each switch is a row
 * cloned at runtime from a hidden template and titled from a message whose id is OPT_PUSH_BTN_
 * followed by the three-digit index. _Init loads each flag from the config. DispBtn applies a
 * toggle (one index, all of them via Max, or none via None), redraws the ON/OFF states, and sends
 * any change to FacilityAutoUpload. The all button flips every switch, and its label depends on
 * whether any switch is on.
 */
using UnityEngine;

public class PushMenuManager : OptionMenuBase
{
	/// <summary>
	/// Btn000 to Btn009 index ten switches. Max (10) is the count and tells DispBtn to toggle all
	/// of them; None (11) matches no index, so DispBtn only redraws.
	/// </summary>
	private enum BtnType{
		Btn000 = 0,
		Btn001,
		Btn002,
		Btn003,
		Btn004,
		Btn005,
		Btn006,
		Btn007,
		Btn008,
		Btn009,
		Max,
		None,
	};
	private MessageManager m_pMessageManager;

	private GameObject[] m_pBtn;
	private GameObject m_pAllBtn;

	private GameObject m_pBtnBase;

	/// <summary>
	/// Holds the state of all ten indices, including indices that have no row.
	/// </summary>
	private bool[] m_bBtn;
	/// <summary>
	/// Once true, _Update refreshes the all button's label every frame.
	/// </summary>
	private bool m_bCheckAllBtn;

	private Vector3 m_vListInitPos;

    // Use this for initialization

	void Awake () {
		m_pMessageManager = MessageManager.Instance;

		m_pAllBtn = transform.FindChild("AllBtn").gameObject;
		m_pBtnBase = transform.FindChild("List/Grid/item").gameObject;
		// The template stays hidden; only its clones are shown.
		m_pBtnBase.SetActive( false );

        // Indices 6 and 7 get no row, so m_pBtn stays null there, but their m_bBtn flags are still
        // loaded in _Init and flipped by the all button.
        BtnType[] enableWBtnArray = new BtnType[] { BtnType.Btn006, BtnType.Btn007 };

		m_bBtn = new bool[(int)BtnType.Max];
		m_pBtn = new GameObject[(int)BtnType.Max];
		for( int btn = 0; btn < (int)BtnType.Max; ++btn ){
            bool bEnableBtn = false;
            for (int num = 0; num < enableWBtnArray.Length; num++)
            {
                if ((int)enableWBtnArray[num] == btn)
                {
                    bEnableBtn = true;
                    break;
                }
            }
            if (bEnableBtn)
            {
                continue;
            }
			m_pBtn[btn] = Instantiate( m_pBtnBase ) as GameObject;
			m_pBtn[btn].SetActive( true );
			// "d3" turns 3 into "003", so that row is named item003 and its title comes from
			// OPT_PUSH_BTN_003.
			m_pBtn[btn].name = "item" + btn.ToString("d3");
			m_pBtn[btn].transform.parent = transform.FindChild("List/Grid").gameObject.transform;
			m_pBtn[btn].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			// For example, index 3 gets x = 0.1 + 0.3 = 0.4, so the clones are placed in
			// increasing x by index.
			m_pBtn[btn].transform.localPosition = new Vector3( 0.1f + btn * 0.1f, 0.0f, 0.0f );
			m_bBtn[btn] = false;
			Msg msgid = m_pMessageManager.GetTextID( "OPT_PUSH_BTN_" + btn.ToString("d3") );
			UILabel labelObj = m_pBtn[btn].transform.FindChild("Title").GetComponent<UILabel>();
			labelObj.text = m_pMessageManager.GetText( msgid );

			// A row whose message text is empty is hidden, so the message table decides which
			// switches appear.
			if( m_pMessageManager.GetText( msgid ) == string.Empty ){
				m_pBtn[btn].SetActive( false );
			}
		}
		m_vListInitPos = transform.FindChild("List/Grid").transform.position;

		m_sTitle = m_pMessageManager.GetText( Msg.OPT_PUSH );

	}

	public override void _Init( MapEditorProc pMapEditor ){
		for( int elem = 0; elem < (int)BtnType.Max; ++elem ){
			// Any nonzero stored value counts as on.
			m_bBtn[elem] = GlobalVariable.Instance.GetPushConfig( elem ) == 0 ? false : true;
		}

		// None redraws the rows without toggling or uploading anything, and the all button's label
		// is then set to match.
		DispBtn( BtnType.None );
		SetAllBtnText();
	}

	public override void _Update(){

		if( m_bCheckAllBtn ){
			SetAllBtnText();
		}
	}
	
	public override string GetTitle(){ return m_sTitle; }

	/// <summary>
	/// The label offers to turn everything off if any switch is on, and to turn everything on
	/// otherwise.
	/// </summary>
	private void SetAllBtnText(){
		UILabel labelObj = m_pAllBtn.transform.FindChild("Label").GetComponent<UILabel>();

		if( IsSetOnBtn() ){
			// すべてOFFにする
			labelObj.text = m_pMessageManager.GetText( Msg.OPT_PUSH_ALL_BTN_OFF );
		}
		else{
			// すべてONにする
			labelObj.text = m_pMessageManager.GetText( Msg.OPT_PUSH_ALL_BTN_ON );
		}
	}

	/// <summary>
	/// Also counts indices that have no row, so a hidden index that is on still makes this true.
	/// </summary>
	private bool IsSetOnBtn(){
		for( int elem = 0; elem < (int)BtnType.Max; ++elem ){
			if( m_bBtn[elem] ){
				return true;
			}
		}
		return false;
	}

	private void DispBtn( BtnType eType ){

        // Stays false for None, so a redraw alone does not trigger an upload.
        bool bIsUpdatePushConfig = false;
		// 有効・無効表示
		bool bIsSetOnBtn = IsSetOnBtn();
		for( int elem = 0; elem < (int)BtnType.Max; ++elem ){
			// すべて更新
			if( eType == BtnType.Max ){
				m_bBtn[elem] = bIsSetOnBtn ? false : true;
				GlobalVariable.Instance.SetPushConfig( (int)elem, !m_bBtn[elem] ? 0 : 1 );
                bIsUpdatePushConfig = true;
			}
			else if( (int)eType == elem ){
				// A single toggle flips only the matching flag and stores it as 0 or 1.
				m_bBtn[elem] = !m_bBtn[elem];
				GlobalVariable.Instance.SetPushConfig( (int)elem, !m_bBtn[elem] ? 0 : 1 );
                bIsUpdatePushConfig = true;
			}

			if( m_bBtn[elem] ){
				// Skips the indices that have no row, which keep only their flag.
				if( m_pBtn[elem] != null ){
					UILabel labelObj = m_pBtn[elem].transform.FindChild("Label").GetComponent<UILabel>();
					labelObj.text = "ON";
					GameObject btnOn = m_pBtn[elem].transform.FindChild("Btn_On").gameObject;
					btnOn.SetActive(true);
					GameObject btnOff = m_pBtn[elem].transform.FindChild("Btn_Off").gameObject;
					btnOff.SetActive(false);
				}
			}
			else{
				if( m_pBtn[elem] != null ){
					UILabel labelObj = m_pBtn[elem].transform.FindChild("Label").GetComponent<UILabel>();
					labelObj.text = "OFF";
					GameObject btnOn = m_pBtn[elem].transform.FindChild("Btn_On").gameObject;
					btnOn.SetActive(false);
					GameObject btnOff = m_pBtn[elem].transform.FindChild("Btn_Off").gameObject;
					btnOff.SetActive(true);
				}
			}
		}

        // Sends the config to FacilityAutoUpload only when at least one value was written.
        if (bIsUpdatePushConfig)
        {
            FacilityAutoUpload.Instance.AddPushConfig();
        }
	}

	private void SetOptionData( BtnType eType ){
	}


	public void InuOnButtonClick( GameObject obj ){
		// Nothing here sets this back to false, so after the first tap _Update relabels the all
		// button every frame.
		m_bCheckAllBtn = true;
		if( obj == m_pAllBtn ){
			DispBtn( BtnType.Max );
			SetOptionData( BtnType.Max );
		}
		else{
			// A row that was hidden because its text was empty is still matched if it receives a
			// tap.
			for( int elem = 0; elem < (int)BtnType.Max; ++elem ){
				if( obj == m_pBtn[elem] ){
					DispBtn( (BtnType)elem );
					SetOptionData( (BtnType)elem );
				}
			}
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
}
