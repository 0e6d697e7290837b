/*
 * Drives one achievement row in a list. Awake looks up child widgets by path, callers push the
 * title, numbers and icon state through the setters, and Update redraws the slider every frame as
 * progress divided by maximum. SetBarLabel and SetBarMaxNum store the two integers that Update
 * reads, so the bar shows whatever they last held; until both are set, both fields are 0 and the
 * ratio is 0/0. Label, Pram/Crystal/Num and Pram/Exp/Num are optional children, so their setters
 * depend on those children existing.
 */
using UnityEngine;

/////////////////////////////////////////////////////////////////////
// アイテムを管理
/////////////////////////////////////////////////////////////////////
public class ItemManager : MonoBehaviour
{
	/// <summary>
	/// Row index stored by Initialize; ProfileMenuManager passes the category index here.
	/// </summary>
	private int m_iIndex;
	
	/// <summary>
	/// Current progress, the numerator of the slider ratio computed in Update.
	/// </summary>
	private int m_iBarNum;
	/// <summary>
	/// Maximum progress, the denominator of the slider ratio computed in Update.
	/// </summary>
	private int m_iBarMaxNum;

	private UILabel m_pTitleLabel;
	private UILabel m_pTitleNum;
    private UILabel m_pBarLabel;
	private UILabel m_pBarNum;
	private UILabel m_pLabel;
	private UILabel m_pCrystalLabel;
	private UILabel m_pExpLabel;
	private UISprite m_pIcon;

	private UISlider m_pBarUI;

	void Awake()
	{
		// Title, Bar and Icon children are required: FindChild returns null for a missing path,
		// and calling GetComponent on that null throws.
		m_pTitleLabel = transform.FindChild("Title/Label").GetComponent<UILabel>();
		m_pTitleNum = transform.FindChild("Title/Num").GetComponent<UILabel>();
        m_pBarLabel = transform.FindChild("Bar/Label").GetComponent<UILabel>();
        m_pBarNum = transform.FindChild("Bar/Num").GetComponent<UILabel>();
		m_pBarUI = transform.FindChild("Bar").GetComponent<UISlider>();
        m_pIcon = transform.FindChild("Icon").GetComponent<UISprite>();

		// These three children are optional; when one is absent its field stays null and calling
		// the matching setter would throw.
		if (transform.FindChild("Label"))
		{
			m_pLabel = transform.FindChild("Label").GetComponent<UILabel>();
		}

		if (transform.FindChild("Pram/Crystal/Num"))
		{
			m_pCrystalLabel = transform.FindChild("Pram/Crystal/Num").GetComponent<UILabel>();
		}

		if (transform.FindChild("Pram/Exp/Num"))
		{
			m_pExpLabel = transform.FindChild("Pram/Exp/Num").GetComponent<UILabel>();
		}
	}

	//***********************************************************************
	// 関数名	　：Initialize
	// 機能　　　：初期化
	// 引数      ：iIndex　　　..　数値インデックス
	// 戻り値　　：なし
	//***********************************************************************
	public void Initialize(int iIndex)
	{
		m_iIndex = iIndex;
	}

	//***********************************************************************
	// 関数名	　：SetTitleLabel
	// 機能　　　：称号を設置
	// 引数      ：sValue　　..　称号
	// 戻り値　　：なし
	//***********************************************************************
	public void SetTitleLabel(string sValue)
	{
        m_pTitleLabel.text = sValue;
	}

	//***********************************************************************
	// 関数名	　：SetTitleNum
	// 機能　　　：称号番号を設置
	// 引数      ：sValue　　..　称号
	// 戻り値　　：なし
	//***********************************************************************
	public void SetTitleNum(string sValue)
	{
		m_pTitleNum.text = sValue;
	}

    //***********************************************************************
    // 関数名	　：SetBarLabel
    // 機能　　　：バーに用いる数字をセットする
    // 引数      ：iValue　　　　　..　値
    // 戻り値　　：
    //***********************************************************************
	public void SetBarLabel(int iValue)
	{
		// Stores the value for Update's ratio and shows it as the raw integer on Bar/Label.
		m_iBarNum = iValue;
        m_pBarLabel.text = m_iBarNum.ToString();
	}

	//***********************************************************************
	// 関数名	　：SetBarMaxNum
	// 機能　　　：バーの値をセットする
	// 引数      ：iValue　　　　　..　値
	// 戻り値　　：
	//***********************************************************************
	public void SetBarMaxNum(int iValue)
	{
		m_iBarMaxNum = iValue;
		m_pBarNum.text = m_iBarMaxNum.ToString();
	}

    //***********************************************************************
    // 関数名	　：SetLabel
    // 機能　　　：数字をセットする
    // 引数      ：sValue　　　　　..　文字
    // 戻り値　　：
    //***********************************************************************
	public void SetLabel(string sValue)
	{
		m_pLabel.text = sValue;
	}

    //***********************************************************************
    // 関数名	　：SetCrystalLabel
    // 機能　　　：クリスタルラベルをセットする
    // 引数      ：文字列
    // 戻り値　　：なし
    //***********************************************************************
	public void SetCrystalLabel(string sValue)
	{
		m_pCrystalLabel.text = sValue;
	}

    //***********************************************************************
    // 関数名	　：SetExpLabel
    // 機能　　　：経験値ラベルをセットする
    // 引数      ：文字列
    // 戻り値　　：なし
    //***********************************************************************
	public void SetExpLabel(string sValue)
	{
		m_pExpLabel.text = sValue;
	}

    //***********************************************************************
    // 関数名	　：SetIcon
    // 機能　　　：アイコンをセットする
    // 引数      ：bFlag　　　 ..　true:達成、false:未達成
    // 戻り値　　：なし
    //***********************************************************************
    public void SetIcon(bool bFlag)
    {
        // Achieved rows (true) get one sprite and the rest keep the default; ProfileMenuManager
        // passes true when progress reaches the release count.
        string spriteName = "icon_0109";
        if (bFlag)
        {
            spriteName = "icon_0086";
        }
        m_pIcon.spriteName = spriteName;
    }

	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		// Float division: progress 3 with maximum 10 gives the slider 0.3, while a maximum of 0
		// gives NaN or infinity instead of an exception.
		float fNum = (float)m_iBarNum /(float)m_iBarMaxNum;
		m_pBarUI.value = fNum;
	}
}
