/*
 * Drives a plate widget made of a title label, a value label, a max label, a slider bar and a
 * sprite. Awake looks each part up by child name and skips any that is absent. InitNumber sets the
 * maximum and the spacing mode, then passes the value to UpdateSlider, which redraws only when the
 * value or the maximum has changed since the last draw. SetMaxNumber lets an animation change the
 * maximum between draws. It stores the previous maximum, so the next UpdateSlider redraws if the
 * new one differs.
 */
using UnityEngine;

public class PlateMenuBase : MonoBehaviour {
	
	//スライダー初期化
	private int 		m_iMaxNumber;
	private int 		m_iHoldMaxNumber;
	private UILabel 	m_pPlateText;
	private UILabel 	m_pNumberText;
	private UILabel		m_pMaxNumberText;
	private UISlider	m_pSlider;
	private UISprite	m_pSprite;
	/// <summary>
	/// Starts at -1 so a first UpdateSlider with any non-negative value is not skipped as
	/// unchanged.
	/// </summary>
	private int			m_iNumber = -1;
	private bool		m_bSpacing;
	
	public void Awake(){

		Transform	tm;
		GameObject	obj;

		tm = transform.FindChild( "Label" );
		if( tm ){
			obj = tm.gameObject;
			m_pPlateText = obj.GetComponent< UILabel >();
		}
		tm = transform.FindChild( "Num" );
		if( tm ){
			obj = tm.gameObject;
			m_pNumberText = obj.GetComponent< UILabel >();
			m_pNumberText.text = m_iNumber.ToString();
		}
		tm = transform.FindChild( "Max" );
		if( tm ){
			obj = tm.gameObject;
			m_pMaxNumberText = obj.GetComponent< UILabel >();
			m_pMaxNumberText.text = m_iMaxNumber.ToString();
		}
		tm = transform.FindChild( "Bar" );
		if( tm ){
			obj = tm.gameObject;
			m_pSlider = obj.GetComponent< UISlider >();
		}
		tm = transform.FindChild( "Sprite" );
		if( tm ){
			obj = tm.gameObject;
			m_pSprite = obj.GetComponent< UISprite >();
		}
	}

	/// <summary>
	/// スライダー初期化
	/// </summary>
	/// <param name="iVal">現在の値</param>
	/// <param name="iMaxVal">最大値</param>
	/// <param name="bSpacing">カンマ区切りが行われるかどうか</param>
	public void InitNumber( NumberInfo numInfo ){
		InitNumber( numInfo.GetValue(), numInfo.GetMaxValue(), true );
	}
	public void InitNumber( int iVal, int iMaxVal, bool bSpacing = true ){
		
		//マックス値
		m_bSpacing = bSpacing;
		// Set to -1 so the following UpdateSlider redraws even when the value matches the last
		// one, unless iMaxVal itself is -1.
		m_iHoldMaxNumber = -1;
		m_iMaxNumber = iMaxVal;
		UpdateSlider( iVal );
	}

	///<summary>プレート表示更新</summary>
	public void UpdatePlateText( string text ){

		if( m_pPlateText ){
			m_pPlateText.text = string.Empty;
			m_pPlateText.text = text;
		}
	}

	///<summary>該当スライダーのテキスト更新</summary>
	public void UpdateSliderText( string text ){

		if( m_pNumberText ){
			m_pNumberText.text = string.Empty;
			m_pNumberText.text = text;
		}
	}

	///<summary>該当スライダー更新</summary>
	public void UpdateSlider( int num ){
		
		// Skips the redraw only when both the value and the maximum match the last drawn pair.
		if( m_iNumber == num ){
			if( m_iHoldMaxNumber == m_iMaxNumber ){
				return;
			}
		}
		
		//数値更新
		m_iNumber = num;
		
		m_iHoldMaxNumber = m_iMaxNumber;
		
		//現在のパーセント
		float fParsent;
		// Zero out of zero is shown as a full bar instead of dividing zero by zero. Otherwise the
		// fraction is plain division, e.g. 30 of 120 gives 0.25.
		if( 0 == m_iNumber && 0 == m_iMaxNumber ){
			fParsent = 1.0f;
		}
		else{
			fParsent = (float)m_iNumber / (float)m_iMaxNumber;
		}
		
		if( m_pSlider ){
			m_pSlider.value = fParsent;
		}
		if( m_pNumberText ){
			m_pNumberText.text = string.Empty;
			// The value goes through GlobalVariable's NumberSpacing with the spacing flag, while
			// the maximum label uses plain ToString.
			m_pNumberText.text = GlobalVariable.Instance.NumberSpacing( m_iNumber, m_bSpacing );
		}
		if( m_pMaxNumberText ){
			m_pMaxNumberText.text = string.Empty;
			m_pMaxNumberText.text = m_iMaxNumber.ToString();
		}
	}
	
	///<summary>該当スライダー更新(外部入力によるもの)</summary>
	public void UpdateSlider( float fVal ){
		
		// Treats fVal as a 0 to 1 fraction and shows it as a whole percentage, e.g. 0.456 becomes
		// 45 because the cast truncates. m_iNumber is not changed, so a later integer UpdateSlider
		// still compares against the old value.
		int sliderVal = (int)( fVal * 100.0f );
		if( m_pSlider ){
			m_pSlider.value = fVal;
		}
		if( m_pNumberText ){
			m_pNumberText.text = string.Empty;
			m_pNumberText.text = GlobalVariable.Instance.NumberSpacing( sliderVal, m_bSpacing );
		}
	}
	
	///<summary>プレート下部スプライト更新</summary>
	public void UpdateSprite( string spriteName ){

		if( m_pSprite != null ){
			m_pSprite.spriteName = spriteName;
		}
	}

	///<summary>アニメーションによって変化するマックス値を設定</summary>
	public void SetMaxNumber( int iMax ){
		m_iHoldMaxNumber = m_iMaxNumber;
		m_iMaxNumber = iMax;
	}
	
	///<summary>外部連携用</summary>
	//表示Ｌａｂｅｌの値を返す
	public float GetNumberPosX(){
		// Both getters need the Num child to have been found in Awake.
		return m_pNumberText.transform.localPosition.x;
	}
	//表示Ｌａｂｅｌのサイズを返す
	public int GetNumberWidth(){
		return m_pNumberText.width;
	}
}
