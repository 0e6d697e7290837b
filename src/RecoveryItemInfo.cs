/*
 * Holds one recovery item entry: an owning user ID, a hero or magic type with its level, a
 * remaining capacity count and a separate use count. Each Initialize overload fills one
 * combination of these and zeroes the use count, and UseItem draws the capacity down.
 */
using UnityEngine;

public class RecoveryItemInfo {
 
    private string          m_strUserID = string.Empty;
    private CharacterType   m_eHeroType;
    private MagicType       m_eMagicType;
    private int             m_iLevel;
    private int             m_iNum;
    private int             m_iUseNum;

    public RecoveryItemInfo() {
    }
    public void Initialize(string strUserID,CharacterType eHeroType, int iNum) {
        m_strUserID = strUserID;
        m_eHeroType = eHeroType;
        m_eMagicType = MagicType.None;
        m_iNum = iNum;
        m_iUseNum = 0;
    }
    /// <summary>
    /// This overload takes no user ID or level, so it leaves both as they were.
    /// </summary>
    public void Initialize(MagicType eMagicType, int iNum) {
        m_eHeroType = CharacterType.CHR_NONE;
        m_eMagicType = eMagicType;
        m_iNum = iNum;
        m_iUseNum = 0;
    }
    public void Initialize(string strUserID, CharacterType eHeroType,MagicType eMagicType,int iLevel,int iNum) {
        m_strUserID = strUserID;
        m_eHeroType = eHeroType;
        m_eMagicType = eMagicType;
        m_iLevel = iLevel;
        m_iNum = iNum;
        m_iUseNum = 0;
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
    public int GetCapacityNum() {
        return m_iNum;
    }
    /// <summary>
    /// Lowers the capacity by one but stops at zero, so further calls on an exhausted entry change
    /// nothing.
    /// </summary>
    public void UseItem() {
        if(m_iNum > 0)
            m_iNum--;
    }
    public void SetUseNum( int iNum ) {
        m_iUseNum = iNum;
    }
    public int GetUseNum() {
        return m_iUseNum;
    }
}
