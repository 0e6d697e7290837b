/*
 * Wraps one icon cell in the offense list. One Initalize overload binds a character and the other
 * binds a magic to a scene object, setting its texture and its count label. AddItemNum then raises
 * the count. The overload that is not used leaves the other type at its none value. AddItemNum
 * checks that value to choose how the label is formatted.
 */
using UnityEngine;

public class EmployIconItem
{
    private UILabel m_pLabel;

    private UITexture m_pTexture;

    /// <summary>
    /// Set to CHR_NONE by the magic overload. AddItemNum uses that value to tell magic icons from
    /// character icons.
    /// </summary>
    private CharacterType m_eCharaType;

    private MagicType m_eMagicType;

    private int m_iItemNum;

    public void Initalize(int iNum, CharacterType eType, GameObject obj, Texture2D texture, int iLevel)
    {
        this.m_eCharaType = eType;
        this.m_eMagicType = MagicType.None;
        this.m_pTexture = obj.transform.FindChild("image").GetComponent<UITexture>();
        this.m_pLabel = obj.transform.FindChild("Label").GetComponent<UILabel>();

        this.m_pTexture.mainTexture = texture;
        this.m_iItemNum = iNum;
        // Character counts go through a formatted message, while magic counts show the bare
        // number.
        this.m_pLabel.text = MessageManager.Instance.GetText(Msg.IFO_PRODUCT_UNIT_NUM, iNum.ToString());
        UILabel component = obj.transform.FindChild("Level").GetComponent<UILabel>();
        component.text = string.Empty;
        // Only hero types show a level. Every other type has its level label cleared to an empty
        // string.
        if (CharacterManager.Instance.IsHeroType(eType))
        {
            // Displays iLevel plus one, so a level of 0 shows as 1.
            component.text = (iLevel + 1).ToString();
        }
    }

    public void Initalize(int iNum, MagicType eType, GameObject obj, Texture2D texture)
    {
        this.m_eCharaType = CharacterType.CHR_NONE;
        this.m_eMagicType = eType;
        this.m_pTexture = obj.transform.FindChild("image").GetComponent<UITexture>();
        this.m_pLabel = obj.transform.FindChild("Label").GetComponent<UILabel>();
        this.m_pTexture.mainTexture = texture;
        this.m_iItemNum = iNum;
        this.m_pLabel.text = iNum.ToString();
    }

    public CharacterType GetCharacterType()
    {
        return this.m_eCharaType;
    }

    public MagicType GetMagicType()
    {
        return this.m_eMagicType;
    }

    public void AddItemNum()
    {
        this.m_iItemNum++;
        // A value other than CHR_NONE means a character icon, so it keeps the formatted unit-count
        // text that Initalize used. Magic icons get the plain number.
        if (this.m_eCharaType != CharacterType.CHR_NONE)
        {
            this.m_pLabel.text = MessageManager.Instance.GetText(Msg.IFO_PRODUCT_UNIT_NUM, this.m_iItemNum.ToString());
        }
        else
        {
            this.m_pLabel.text = this.m_iItemNum.ToString();
        }
    }
}
