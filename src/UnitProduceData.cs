/*
 * Holds an ordered list of production units that round-trips through LitJson. FromString replaces
 * the list with the deserialized one and calls Initialize on each entry. Entries are found by
 * index, by reference or by character type. PopUnitList moves contents forward with adjacent
 * SwapItem calls and drops the tail. The sort order comes from ProductionUnitInfoComparer.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class UnitProduceData
{
	// データで保持するための生産ユニットリスト
	public List<ProductionUnitInfo> m_pProductionUnit;

	public UnitProduceData()
	{
		// ユニットリストを生成
		m_pProductionUnit = new List<ProductionUnitInfo>();
	}

	// Json形式にして文字列を返す
	public string ToJsonString() {
		// Jsonに変換した文字の文字列
		string jsonStr = JsonMapper.ToJson(this);

		// 作った文字列を返す
		return jsonStr;
	}

	// 文字列からデータ構造を生成
	public void FromString(string data) {
		// Jsonから生成
		UnitProduceData upd = JsonMapper.ToObject<UnitProduceData>(data);

		// リストを置き換え
		m_pProductionUnit = upd.m_pProductionUnit;

		// すべてのユニットを初期化
		for (int i = 0; i < m_pProductionUnit.Count; i++) {
			m_pProductionUnit[i].Initialize();
		}
	}

	// 生産ユニットの数を取得
	public int GetProductionUnitNum() {
		return m_pProductionUnit.Count;
	}

	// 指定のアイテムを消去
	public void EraseProductionUnit(ProductionUnitInfo pItem)
	{
		int iSeqNo = m_pProductionUnit.IndexOf(pItem);
		if (iSeqNo >= 0) {
			m_pProductionUnit.RemoveAt(iSeqNo);
		}
	}

	// 雇用可能なユニットを登録
	public ProductionUnitInfo AddEmployUnit(ProductionUnitInfo unitInfo)
	{
		ProductionUnitInfo pRetUnit = null;

		// 既に登録されているかを調べる
		pRetUnit = GetProductionUnit(unitInfo);
		if (pRetUnit != null) {
			return pRetUnit;
		}

		// 生産ユニットリストに追加する
		m_pProductionUnit.Add(unitInfo);

		return unitInfo;
	}

	// 生産可能なユニットを登録する
	public ProductionUnitInfo AddProductionUnit(CharacterType eType)
	{
		ProductionUnitInfo pRetUnit = null;

		// 生産情報があるかを調べ、なかったら生成する
		pRetUnit = GetProductionUnit(eType);
		if (pRetUnit != null) {
			return pRetUnit;
		}

		// 生産情報を作成
		pRetUnit = new ProductionUnitInfo();
		pRetUnit.Initialize(eType);

		// 生産ユニットリストに追加する
		m_pProductionUnit.Add(pRetUnit);

		return pRetUnit;
	}

	// 指定のインデックスの生産ユニットデータを取得
	public ProductionUnitInfo GetProductionUnit(int index)
	{
		// An out-of-range index returns null instead of throwing.
		if ((index < 0) || (index >= GetProductionUnitNum())) {
			return null;
		}
		return m_pProductionUnit[index];
	}

	// ユニットデータからユニット情報を取得
	public ProductionUnitInfo GetProductionUnit(ProductionUnitInfo unitInfo)
	{
		ProductionUnitInfo pCheckInfo = null;
		for (int i = 0, iCnt_i = GetProductionUnitNum(); i < iCnt_i; ++i)
		{
			pCheckInfo = GetProductionUnit(i);
			if (pCheckInfo == unitInfo)
			{
				return pCheckInfo;
			}
		}

		return null;
	}

	// 指定のキャラクタの生産ユニット情報を取得
	public ProductionUnitInfo GetProductionUnit(CharacterType eType)
	{
		ProductionUnitInfo pUnitInfo = null;
		for (int i = 0, iCnt_i = GetProductionUnitNum(); i < iCnt_i; ++i) {
			pUnitInfo = GetProductionUnit(i);
			// Entries are assumed non-null here. The first match in list order wins.
			if (pUnitInfo.GetCharacterType() == eType) {
				return pUnitInfo;
			}
		}

		return null;
	}

	// 生産ユニットリストの先頭要素を消す
	public void PopUnitList()
	{
		// リストに詰める
		int i = 0;
		ProductionUnitInfo pMoveUnit = null;
		// Calls SwapItem on each adjacent pair from front to back. The last slot is then reset to
		// CHR_NONE and removed.
		for ( i = 0; i < m_pProductionUnit.Count - 1; ++i )
		{
			pMoveUnit = m_pProductionUnit[i+1];
			m_pProductionUnit[i].SwapItem(pMoveUnit);
		}

		// 最後の要素を削除
		if (m_pProductionUnit.Count - 1 >= 0) {
			m_pProductionUnit[m_pProductionUnit.Count - 1].Initialize(CharacterType.CHR_NONE);
			m_pProductionUnit.RemoveAt(m_pProductionUnit.Count - 1);
		}
	}

	// 生産ユニットを時間順のソートを行う
	public void SortProductionUnitList()
	{
		ProductionUnitInfoComparer pCompare = new ProductionUnitInfoComparer();
		m_pProductionUnit.Sort(pCompare);
	}

	// 生産可能なリストを消去する
	public void ClearProductionUnitList()
	{
		m_pProductionUnit.Clear();
	}
}
