/*
 * A scene-persistent singleton, deduplicated by tag like the collision manager, that builds the
 * list of employable units. CreateEmployUnitList rebuilds m_pUnitData from GlobalVariable in two
 * passes. The first pass collapses employed units into one entry per character type. The second
 * pass adds heroes, filtered by wait time and play type. The getters delegate to m_pUnitData and
 * need CreateEmployUnitList to have run first, since the field is null until then.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitManager : MonoBehaviour
{
	// 参照
	static protected UnitManager instance;

	public static UnitManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (UnitManager)FindObjectOfType(typeof(UnitManager));
				if (instance == null)
				{
					DebugLog.LogError("UnitManager Instance Error");
				}
			}

			return instance;
		}
	}

	// 所持ユニットデータ
	UnitEmployData m_pUnitData;

	void Awake()
	{
		GameObject[] objs = GameObject.FindGameObjectsWithTag("UnitManager");

		if ( objs.Length> 1 )
		{
			DestroyObject( this.gameObject );
		}
		else
		{
			DontDestroyOnLoad( this.gameObject );
		}
	}

	// 雇用可能なユニットリストの作成を行う
	public void CreateEmployUnitList()
	{
		//ユニットの合計値を計算
		int i, w0, iNum;
		UnitInfo pInfo, pEmployInfo;
		GlobalVariable pGB = GlobalVariable.Instance;

		// 初期化
		m_pUnitData = null;
		// Each call discards the previous list, so this is a full rebuild.
		m_pUnitData = new UnitEmployData();

		// キャラクタの個数を数える
		bool bAddFlag;
		List<UnitInfo> pMergeUnitList = new List<UnitInfo>();
		iNum = pGB.GetEmploymentUnitCount();
		for (i = 0; i < iNum; ++i)
		{
			bAddFlag = true;
			EmploymentUnitInfo pUnitEmploy = pGB.GetEmploymentUnit(i);
			if (pUnitEmploy == null) continue;
			// A linear search merges repeats: three employed units of one type give one UnitInfo,
			// with AddCapacityNum(1) called for the second and third.
			for (int j = 0; j < pMergeUnitList.Count; ++j)
			{
				if (pMergeUnitList[j].GetCharacterType() == pUnitEmploy.GetCharacterType())
				{
					bAddFlag = false;
					pMergeUnitList[j].AddCapacityNum(1);
					break;
				}
			}

			if (bAddFlag)
			{
				// インスタンスを生成
				pInfo = new UnitInfo();
				pInfo.Initialize(pUnitEmploy.GetCharacterType(), 1, 0, false);
				pMergeUnitList.Add(pInfo);
			}
		}

		// キャラクタの雇用状態を保持する
		iNum = pMergeUnitList.Count;
		for (i = 0; i < iNum; ++i)
		{
			pInfo = pMergeUnitList[i];
			if (pInfo.GetCapacityNum() <= 0)
			{
				continue;
			}

			// ユニットを登録し有効にする
			pEmployInfo = m_pUnitData.GetEmployUnit(pInfo.GetCharacterType());
			w0 = CharacterManager.Instance.GetUnitLevel(pInfo.GetCharacterType());
			if (pEmployInfo == null) {
				// Regular units are added at level 0 and as non-rental.
				pEmployInfo = m_pUnitData.AddEmployUnit(pInfo.GetCharacterType(), 0, false);
			}
			pEmployInfo.SetCapacityNum(pInfo.GetCapacityNum());
			pEmployInfo.SetMaxCapacity();
		}

		// ヒーローの登録を行う
		iNum = pGB.GetUnitDataNum();
		for (i = 0; i < iNum; ++i)
		{
			pInfo = pGB.GetUnitData(i);

			// ヒーロー以外は省く
			if (!CharacterManager.Instance.IsHeroType(pInfo.GetCharacterType()))
			{
				continue;
			}

			// ユニットを登録し有効にする(ヒーロー)
			pEmployInfo = m_pUnitData.GetEmployUnit(pInfo.GetCharacterType());
			w0 = CharacterManager.Instance.GetUnitLevel(pInfo.GetCharacterType());

			// レンタルヒーローはレンタル時のレベルを使う
			if (pInfo.IsRental())
			{
				w0 = pInfo.GetLevel();
			}

			if ( CharacterManager.Instance.IsHeroType( pInfo.GetCharacterType() ) && !pInfo.IsRental() )
			{
				// クリア済みなので使える
				if(pGB.GetBattlePlayType() != BattlePlayType.Recovery &&
				   pGB.GetBattlePlayType() != BattlePlayType.Replay )
				{
					if (CharacterManager.Instance.IsHeroWaitTime(pInfo.GetCharacterType()))
					{
						// 含有個数をマイナスにして非表示に
						pInfo.SetCapacityNum(-1);
						continue;
					}
				}
				else
				{
					if (pInfo.GetCapacityNum() < 0)
					{
						continue;
					}
				}

				// Owned heroes that pass these checks are made available with a capacity of 1.
				pInfo.SetCapacityNum(1);
			}

			if (pInfo.GetCapacityNum() <= 0)
			{
				continue;
			}

			// 雇用リストに追加(ヒーロー)
			if ( pEmployInfo == null || pInfo.IsRental() )
			{
				pEmployInfo = m_pUnitData.AddEmployUnit(pInfo.GetCharacterType(), w0, pInfo.IsRental());
			}
			pEmployInfo.SetCapacityNum(pInfo.GetCapacityNum());
			pEmployInfo.SetMaxCapacity();
		}
	}

	// 最大雇用個数を取得
	public int GetEmployAllUnitNum()
	{
		UnitInfo pInfo;
		int iCnt, i;
		int iNum = 0;
		// Sums the capacities of all entries. Entries with capacities 3 and 1 give 4.
		for (i = 0, iCnt = m_pUnitData.GetEmployUnitNum(); i < iCnt; ++i)
		{
			pInfo = m_pUnitData.GetEmployUnit(i);
			iNum += pInfo.GetCapacityNum();
		}
		return iNum;
	}

	// 雇用ユニットの数の取得
	public int GetEmployUnitNum()
	{
		return m_pUnitData.GetEmployUnitNum();
	}

	// 雇用リストにあるユニットデータの取得
	public UnitInfo GetEmployUnit(int index)
	{
		return m_pUnitData.GetEmployUnit(index);
	}

	// 指定のキャラクタの情報を取得
	public UnitInfo GetEmployUnit(CharacterType eType)
	{
		return m_pUnitData.GetEmployUnit(eType);
	}
}
