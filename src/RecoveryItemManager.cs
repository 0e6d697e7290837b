/*
 * Holds a plain list of RecoveryItemInfo entries, looked up by index, by owner and hero type, or
 * by magic type.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecoveryItemManager {

	List<RecoveryItemInfo>			m_pRecoveryItemList;	// リカバリーアイテム一覧

	public RecoveryItemManager()
	{
	}

	/// <summary>
	/// Must run before AddItem or any getter, because the list is created only here; calling it
	/// again discards earlier items.
	/// </summary>
	public void Initialize(){
		m_pRecoveryItemList = new List<RecoveryItemInfo>();
	}

	/// <summary>
	/// 新規アイテムを追加
	/// </summary>
	public void AddItem(RecoveryItemInfo pNewItem){
		m_pRecoveryItemList.Add (pNewItem);
	}

	/// <summary>
	/// アイテムの個数取得
	/// </summary>
	public int GetRecoveryItemNum(){
		return m_pRecoveryItemList.Count;
	}

	/// <summary>
	/// アイテムの情報を取得
	/// </summary>
	public RecoveryItemInfo GetRecoveryItem(int index){
		// Indexes directly, so the index must lie between 0 and GetRecoveryItemNum minus one.
		return m_pRecoveryItemList[index];
	}

	/// <summary>
	/// ユーザー名とヒーローの種類で取得(フレンドヒーローのみ)
	/// </summary>
	public RecoveryItemInfo GetRecoveryItem(string userID, CharacterType eHeroType){
		// Both search overloads scan the list in order and return the first match, or null when
		// nothing matches.
		for(int i = 0; i < m_pRecoveryItemList.Count; i++){
			if(m_pRecoveryItemList[i].GetUserID() == userID && m_pRecoveryItemList[i].GetHeroType() == eHeroType ){
				return m_pRecoveryItemList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 魔法の種類で取得
	/// </summary>
	public RecoveryItemInfo GetRecoveryItem(MagicType eMagicType){
		for(int i = 0; i < m_pRecoveryItemList.Count; i++){
			if(m_pRecoveryItemList[i].GetMagicType() == eMagicType ){
				return m_pRecoveryItemList[i];
			}
		}
		return null;
	}
}
