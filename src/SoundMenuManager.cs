/*
 * Shows two on/off switches, BGM and SE, for the sound volumes kept in GlobalVariable's system
 * data. _Init treats any positive stored volume as on and draws both switches. A tap flips one
 * switch, redraws, sets full or zero volume through SoundManager, stores that volume as 100 or 0,
 * and saves the system data.
 */
using UnityEngine;


public class SoundMenuManager : OptionMenuBase
{
	private enum SoundOption{
		BGM = 0,
		SE,
		Max,
	};
	private GameObject[] m_pBtn;
	private bool[] m_bBtn;

    // Use this for initialization
	void Awake () {
		MessageManager messageManager = MessageManager.Instance;

		// Both arrays are indexed by SoundOption.
		m_pBtn = new GameObject[(int)(SoundOption.Max)];
		m_pBtn[(int)(SoundOption.BGM)] = transform.FindChild("BtnBGM").gameObject;
        m_pBtn[(int)(SoundOption.SE)] = transform.FindChild("BtnSE").gameObject;

		m_bBtn = new bool[(int)(SoundOption.Max)];
		m_bBtn[(int)(SoundOption.BGM)] = false;
		m_bBtn[(int)(SoundOption.SE)] = false;

		m_sTitle = messageManager.GetText( Msg.OPT_SOUND );

		UILabel labelObj = transform.FindChild("Message/Label").GetComponent<UILabel>();
		labelObj.text = messageManager.GetText( Msg.OPT_SOUND_MES );
	}

	public override void _Init( MapEditorProc pMapEditor ){

		// For example, a stored seVolume of 50 shows SE as on; turning it off writes 0, and
		// turning it back on writes 100 rather than 50.
		if( 0 < GlobalVariable.Instance.GetSystemData().seVolume ){
            m_bBtn[(int)(SoundOption.SE)] = true;
        }else{
            m_bBtn[(int)(SoundOption.SE)] = false;
        }
        if (0 < GlobalVariable.Instance.GetSystemData().bgmVolume)
        {
            m_bBtn[(int)(SoundOption.BGM)] = true;
		}else{
            m_bBtn[(int)(SoundOption.BGM)] = false;
        }
		DispBtn();
	}

	
	public override void _Update(){
	}
	
	public override string GetTitle(){ return m_sTitle; }

	private void DispBtn(){
		for( int elem = 0; elem < (int)(SoundOption.Max); ++elem ){
			SoundOption eType = (SoundOption)elem;
			if( m_bBtn[elem] ){
				GameObject btnOn = m_pBtn[elem].transform.FindChild("Btn_On").gameObject;
				btnOn.SetActive(true);
				GameObject btnOff = m_pBtn[elem].transform.FindChild("Btn_Off").gameObject;
				btnOff.SetActive(false);
				UILabel labelObj = m_pBtn[elem].transform.FindChild("Label").GetComponent<UILabel>();
				// The label is built from the enum name, for example "BGM: ON".
				labelObj.text = eType.ToString() + ": ON";
			}
			else{
				GameObject btnOn = m_pBtn[elem].transform.FindChild("Btn_On").gameObject;
				btnOn.SetActive(false);
				GameObject btnOff = m_pBtn[elem].transform.FindChild("Btn_Off").gameObject;
				btnOff.SetActive(true);
				UILabel labelObj = m_pBtn[elem].transform.FindChild("Label").GetComponent<UILabel>();
				labelObj.text = eType.ToString() + ": OFF";
			}
		}
	}

	private void SetOptionData( SoundOption eType ){
	}

	public void InuOnButtonClick( GameObject obj ){
        for (int elem = 0; elem < (int)(SoundOption.Max); ++elem)
        {
            if (obj == m_pBtn[elem])
			{
				m_bBtn[(int)elem] = !m_bBtn[elem] ;
				DispBtn();
				SetOptionData( (SoundOption)elem );

				// A switch that is on means volume 1.0 and a switch that is off means 0.0; the
				// stored percentage is that value times 100.
				float fVol = 1.0f;
				if( !m_bBtn[elem] ) fVol = 0.0f;
				if( elem == (int)(SoundOption.BGM) ){
					// BGM
					SoundManager.Instance.SetVolumeBGM( fVol );
					GlobalVariable.Instance.GetSystemData().bgmVolume = (int)(fVol*100f);
				}
				else if( elem == (int)(SoundOption.SE) ){
					// SE
					SoundManager.Instance.SetVolumeSE( fVol );
					GlobalVariable.Instance.GetSystemData().seVolume = (int)(fVol*100f);
				}
				// Saves after every toggle, so the stored volumes match the switches.
				FacilityDataManager.Instance.SaveSystemData();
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
