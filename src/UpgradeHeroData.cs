/*
 * A list of heroes under upgrade. Adding rejects a HeroInfo already present by reference. Lookups
 * go by index, returning null when out of range, or by character type, returning the first match.
 * DeleteData clears everything, removes by index (ignoring bad indexes) or removes by reference.
 */
using UnityEngine;
using System.Collections.Generic;

// ヒーロー育成データの管理クラス
public class UpgradeHeroData
{
	public List<HeroInfo> m_pUpgradeHeroData;

	public UpgradeHeroData()
	{
		// ヒーロー育成情報を作成する
		m_pUpgradeHeroData = new List<HeroInfo>();
	}

	// 育成中のヒーローの数を取得
	public int GetUpgradeHeroNum()
	{
		return (m_pUpgradeHeroData.Count);
	}

	// ヒーロー情報を追加
	public void AddUpgradeHeroData( HeroInfo pHeroInfo )
	{
		for (int i = 0; i < GetUpgradeHeroNum(); ++i )
		{
			// 情報を取得し一致しているかを調べる
			HeroInfo pInfo = m_pUpgradeHeroData[i];
			// HeroInfo has no equality override, so two distinct objects for the same hero are
			// both stored.
			if (pHeroInfo == pInfo) return;
		}

		// 追加する
		m_pUpgradeHeroData.Add(pHeroInfo);
	}

	// ヒーロー情報の取得(インデックス参照)
	public HeroInfo GetUpgradeHeroData(int iIndex)
	{
		if ((iIndex < 0) || (GetUpgradeHeroNum() <= iIndex))
		{
			return null;
		}

		return m_pUpgradeHeroData[iIndex];
	}

	// ヒーロー情報の取得(ヒーローキャラクタから取得）null場合はなし）
	public HeroInfo GetUpgradeHeroData(CharacterType eType)
	{
		for ( int i = 0; i < GetUpgradeHeroNum(); ++i )
		{
			HeroInfo pInfo = m_pUpgradeHeroData[i];
			if( eType == pInfo.GetCharacterType() )
			{
				return pInfo;
			}
		}

		return null;
	}

	// データを削除
	public void DeleteData()
	{
		m_pUpgradeHeroData.Clear();
	}

	// データを削除
	public void DeleteData(int iIndex)
	{
		if ((iIndex < 0) || (GetUpgradeHeroNum() <= iIndex))
		{
			return;
		}

		// Since Add prevents repeated references, removing by value here removes exactly the entry
		// at iIndex.
		m_pUpgradeHeroData.Remove(m_pUpgradeHeroData[iIndex]);
	}

	// データを削除
	public void DeleteData(HeroInfo pHeroInfo)
	{
		m_pUpgradeHeroData.Remove(pHeroInfo);
	}
}
