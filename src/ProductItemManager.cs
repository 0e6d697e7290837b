/*
 * Drives one slot of the placement list: an icon for a hero or a magic type, a count label, an
 * optional level badge and a delete button. The slot also keeps its count, cost and level. The
 * menu manager fills a slot through SetImage, SetCost and SetLevel, raises or lowers its count,
 * and reads the values back when shifting slots or saving. Update redraws the count every frame
 * and blanks the display once the count reaches zero.
 */
using UnityEngine;

public class ProductItemManager : MonoBehaviour {

    private GameObject  m_pDelBtnObj;
    private GameObject  m_pHeroLevelObj;
    private UITexture   m_pImage;
    private UILabel     m_pNumLabel;

    private string      m_strUserID;
    private CharacterType   m_eHeroType;
    private MagicType       m_eMagicType;
    private int             m_iNum;
    private int             m_iCost;
    private int             m_iLevel;
    private bool            m_bSet;

	/// <summary>
	/// Caches the child objects that every other method touches, so it must run before Initilaze or
	/// any setter.
	/// </summary>
	void Awake () {
        m_pDelBtnObj = this.transform.FindChild("Btn").gameObject;
        m_pHeroLevelObj = this.transform.FindChild("HeroLevel").gameObject;
        m_pImage = this.transform.FindChild("image").GetComponent<UITexture>();
        m_pNumLabel = this.transform.FindChild("Num").GetComponent<UILabel>();
	}
    /// <summary>
    /// Returns the slot to empty, with both types at their none values and the count, cost and
    /// level at zero; IsSet then reports false, so ProductItem may fill it again.
    /// </summary>
    public void Initilaze() {
        m_bSet = false;
        m_eHeroType = CharacterType.CHR_NONE;
        m_eMagicType = MagicType.None;
        m_pDelBtnObj.SetActive(false);
        m_pImage.mainTexture = null;
        m_iNum = 0;
        m_pNumLabel.text = string.Empty;
        m_iCost = 0;
        m_iLevel = 0;
        m_pHeroLevelObj.SetActive(false);
    }
    public bool IsSet() {
        return m_bSet;
    }

    public void SetUserID(string userID) {
        m_strUserID = userID;
    }
    /// <summary>
    /// Loads the hero icon from Resources and counts one unit through AddNum, so an empty slot ends
    /// with a count of 1. Callers that copy a slot overwrite that count afterwards with SetNum.
    /// </summary>
    public void SetImage(CharacterType eType) {
        m_eHeroType = eType;
        m_pDelBtnObj.SetActive(true);

        string strFileName = CharacterManager.Instance.CreateIconFileName(m_eHeroType,(int)HeroState.NORMAL);
        Texture2D image = (Texture2D)Resources.Load("design/UI/CharaIcon/" + strFileName);
        m_pImage.mainTexture = image;
        AddNum();
        m_bSet = true;
    }
    public void SetImage(MagicType eType) {
        m_eMagicType = eType;
        m_pDelBtnObj.SetActive(true);
        
        string strFileName = MagicManager.Instance.CreateIconFileName(m_eMagicType, (int)HeroState.NORMAL);
        Texture2D image = (Texture2D)Resources.Load("design/UI/MagicIcon/" + strFileName);
        m_pImage.mainTexture = image;
        AddNum();
        m_bSet = true;
    }
    /// <summary>
    /// Stores the level and shows it one-based, so a level of 0 displays as 1. The badge stays
    /// hidden whenever the slot holds a magic type.
    /// </summary>
    public void SetLevel( int iLevel ){
        m_iLevel = iLevel;

        bool bDisp = true;
        // アイテムの場合はレベルを表示しない
        if(m_eMagicType != MagicType.None) {
            bDisp = false;
        }
        m_pHeroLevelObj.SetActive(bDisp);
        m_pHeroLevelObj.transform.FindChild("Num").GetComponent<UILabel>().text = (m_iLevel+1).ToString();
    }
    public string GetUserID() {
        return m_strUserID;
    }
    public CharacterType GetHeroType() {
        return m_eHeroType;
    }
    public MagicType GetMagicType() {
        return m_eMagicType;
    }
    public int GetLevel() {
        return m_iLevel;
    }

    public void AddNum() {
        m_iNum++;
    }
    public void SubNum() {
        m_iNum--;
    }
    public void SetNum(int iValue) {
        m_iNum = iValue;
    }
    public int GetNum() {
        return m_iNum;
    }
    public void SetCost(int iValue) {
        m_iCost = iValue;
    }
    public int GetCost() {
        return m_iCost;
    }

    public GameObject GetDelBtnObj() {
        return m_pDelBtnObj;
    }

    /// <summary>
    /// Runs every frame so the label follows changes made by AddNum, SubNum or SetNum. At zero or
    /// below it clamps the count to 0 and clears the icon, label and delete button, while the IsSet
    /// flag is left as it was.
    /// </summary>
    void Update() {
        string strText = m_iNum.ToString();

        if (m_iNum <= 0) {
            m_pDelBtnObj.SetActive(false);
            m_pImage.mainTexture = null;
            m_iNum = 0;
            strText = string.Empty;
        }

        m_pNumLabel.text = strText;


    }
}
