/*
 * Holds one parsed data row describing a character and its list of status messages. Initialize
 * takes the row as a string array, where element 0 names the character and the middle elements
 * name message IDs. PC_MAID1 through PC_MAID5 all become PC_MAID, and their number is kept as a
 * zero-based maid index. The getters expose these results.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitDdmrItem
{
    // アイテムを一つの構造体に格納
    private CharacterType   m_eCharaType;
    private int             m_iMaidIndex;
    List<Msg>               m_eMessageList;

    // インスタンスメソッド
    public UnitDdmrItem()
    { }
    public void Initialize( string [] itemData )
    {
        int i;

        // インスタンス
        MessageManager pMsgMng = MessageManager.Instance;

        m_eCharaType = _SetCharaType(itemData[0]);
        // Example: "PC_MAID3" gives PC_MAID with index 2, and any non-maid name gives index 0.
        m_iMaidIndex = _GetMaidIndex( m_eCharaType, itemData[0] );

        // 状態表示メッセージのリストを作成
        m_eMessageList = new List<Msg>();
        // The loop stops before the last element, so that element is never read as a message, and
        // empty strings are skipped. E.g. {"PC_MAID1", "A", "", "B", "x"} yields messages for A
        // and B only.
        for (i = 1; i < itemData.Length-1; i++)
        {
            if (itemData[i] == string.Empty) continue;
            m_eMessageList.Add(pMsgMng.GetTextID( itemData[i] ));
        }
    }

    private CharacterType _SetCharaType(string data)
    {
        int i, iNum;
        CharacterType eType = CharacterType.CHR_NONE;

        // メイド各種は「PC_MAID」に設定
        if (data == "PC_MAID1")
        {
            return CharacterType.PC_MAID;
        }
        else if (data == "PC_MAID2")
        {
            return CharacterType.PC_MAID;
        }
        else if (data == "PC_MAID3")
        {
            return CharacterType.PC_MAID;
        }
        else if (data == "PC_MAID4")
        {
            return CharacterType.PC_MAID;
        }
        else if (data == "PC_MAID5")
        {
            return CharacterType.PC_MAID;
        }

        // Only CharacterType values 0 through 41 are compared by their ToString name, and a name
        // matching none of them yields CHR_NONE.
        iNum = 42;
        for (i = 0; i < iNum; i++)
        {
            eType = (CharacterType)i;
            if (eType.ToString() == data)
            {
                return eType;
            }
        }

        return CharacterType.CHR_NONE;
    }

    private int _GetMaidIndex(CharacterType eCharaType, string data)
    {
        if (eCharaType == CharacterType.PC_MAID)
        {
            if (data == "PC_MAID1")
            {
                return 0;
            }
            else if (data == "PC_MAID2")
            {
                return 1;
            }
            else if (data == "PC_MAID3")
            {
                return 2;
            }
            else if (data == "PC_MAID4")
            {
                return 3;
            }
            else if (data == "PC_MAID5")
            {
                return 4;
            }
        }

        return 0;
    }

    // キャラ取得
    public CharacterType GetCharacterType()
    {
        return m_eCharaType;
    }

    // メイド番号取得
    public int GetMaidIndex()
    {
        return m_iMaidIndex;
    }

    public int GetMessageListCount()
    {
        // Call this only after Initialize, because the list is created there.
        return m_eMessageList.Count;
    }
    public Msg GetMessageID(int index)
    {
        return m_eMessageList[index];
    }
}
