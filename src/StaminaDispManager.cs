/*
 * Shows a stamina count of up to three as three icon sprites beside a window sprite and a fire
 * sprite. Initialize finds the five sprites, clamps the count to 3, uses the player's current
 * stamina instead in MyParam mode, and shows the result. SetNum picks sprite names by size and
 * count. In MyParam mode, Update re-runs SetNum whenever the player's stamina differs from the
 * shown value.
 */
using UnityEngine;

public class StaminaDispManager : MonoBehaviour {

	private StaminaDispMode	m_eMode;
	private StaminaDispSize m_eSize;
	private bool			m_bDisp;

	private UISprite[]		m_pIconList;	//[0]は共通
	private int				m_iDispNum;

	private enum IconList{
		Window = 0,
		FireSprite,
		One,
		Tow,
		Three,
		Max
	};

	public void Initialize( StaminaDispMode eMode, StaminaDispSize eSize, int iNum = 0 ){
				
		m_eMode = eMode;
		m_eSize = eSize;

		// Only the upper end is clamped. In SetNum, any value outside 0 to 3 matches no branch and
		// leaves the three names null.
		if( iNum > 3 ){
			iNum = 3;
		}

		m_pIconList = new UISprite[ (int)IconList.Max ];
		m_pIconList[0] = transform.FindChild( "Window" ).GetComponent< UISprite >();
		m_pIconList[1] = transform.FindChild( "Fire" ).GetComponent< UISprite >();
		m_pIconList[2] = transform.FindChild( "One" ).GetComponent< UISprite >();
		m_pIconList[3] = transform.FindChild( "Tow" ).GetComponent< UISprite >();
		m_pIconList[4] = transform.FindChild( "Three" ).GetComponent< UISprite >();

		//自機であれば神の手から引っ張ってくる
		if( StaminaDispMode.MyParam == m_eMode ){
			iNum = GlobalVariable.Instance.GetPlayerInfo().GetStaminaNum();
		}
		SetNum( iNum );

		SetDisp( true );
	}

	/// <summary>
	/// 表示フラグの設定
	/// </summary>
	public void SetDisp( bool bDisp ){
		
		m_bDisp = bDisp;
		
		//当たり判定を指定したとしても見た目が変わらない時があるので暫定処置
		if( GetComponent< BoxCollider >() ){
			GetComponent<BoxCollider>().enabled = m_bDisp;
		}

		for( int i = 0; i < (int)IconList.Max; i++ ){
			m_pIconList[ i ].enabled = m_bDisp;
		}
	}

	/// <summary>
	/// 表示する値をセット
	/// </summary>
	public void SetNum( int iValue ){
		
		GlobalVariable	pGlVal = GlobalVariable.Instance;
		string[]		array = new string[ 3 ];
		string[]		rareStr = new string[ 3 ];
		
		m_iDispNum = iValue;
		
		rareStr[ 0 ] = "single_sp_0009";
		rareStr[ 1 ] = "single_sp_0008";
		rareStr[ 2 ] = "single_sp_0010";
		if( StaminaDispSize.Big == m_eSize ){
			rareStr[ 0 ] = "single_sp_0020";
			rareStr[ 1 ] = "single_sp_0019";
			rareStr[ 2 ] = "single_sp_0021";
		}
		
		// Slots fill from the left. With 2, slots one and two get rareStr[1] and slot three gets
		// rareStr[0], the name every slot uses at 0.
		if( 0 == iValue ){
			array[ 0 ] = rareStr[ 0 ];
			array[ 1 ] = rareStr[ 0 ];
			array[ 2 ] = rareStr[ 0 ];
		}
		else if( 1 == iValue ){
			array[ 0 ] = rareStr[ 1 ];
			array[ 1 ] = rareStr[ 0 ];
			array[ 2 ] = rareStr[ 0 ];
		}
		else if( 2 == iValue ){
			array[ 0 ] = rareStr[ 1 ];
			array[ 1 ] = rareStr[ 1 ];
			array[ 2 ] = rareStr[ 0 ];
		}
		else if( 3 == iValue ){
			array[ 0 ] = rareStr[ 1 ];
			array[ 1 ] = rareStr[ 1 ];
			array[ 2 ] = rareStr[ 1 ];
		}
		
		if( StaminaDispMode.Comp == m_eMode ){
			
			// In Comp mode, the slots above the player's current stamina get rareStr[2], counting
			// back from the last filled slot. For example, a value of 3 against a player stamina
			// of 1 gives iHoldVal 2, so slots three and two change and slot one keeps rareStr[1].
			int iHoldVal = iValue - pGlVal.GetPlayerInfo().GetStaminaNum();
			
			for( int i = 0; i < iHoldVal; i++ ){
				array[ iValue - 1 - i ] = rareStr[ 2 ];
			}
		}
		
		m_pIconList[ (int)IconList.One ].spriteName = array[ 0 ];
		m_pIconList[ (int)IconList.Tow ].spriteName = array[ 1 ];
		m_pIconList[ (int)IconList.Three ].spriteName = array[ 2 ];
	}
	
	/// <summary>
	/// 現在表示中のSP値を返す
	/// </summary>
	public int GetNum(){
		return m_iDispNum;
	}


	// Update is called once per frame
	void Update () {

		//自身の状態を表示していた場合のみ
		//noticedme:自身のSP情報を毎回見に行くので負荷がかかるが、データを保持するのはいやなので現状維持
		if( m_bDisp && m_eMode == StaminaDispMode.MyParam ){
			if( m_iDispNum != GlobalVariable.Instance.GetPlayerInfo().GetStaminaNum() ){
				SetNum( GlobalVariable.Instance.GetPlayerInfo().GetStaminaNum() );
			}
		}
	}
}
