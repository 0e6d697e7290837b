/*
 * Gold tank facility whose model shows how full the global gold store is, using four fill levels.
 * Its animation clips are used in the order the Animation component enumerates them. Indices 0–3
 * play when the level changes, 4–7 play on creation, and 8–11 are blended as the idle for an
 * unchanged level. _SetInitAnimation picks the starting level and plays its creation clip.
 * _Process then waits for that clip, and for each level-change clip, before committing the next
 * level. A separate resource value passes only through the save data and its setter and getter.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

//---------------------------------------------------------------------------
//!	ゴールドタンク定義ファイル.
//---------------------------------------------------------------------------

public class GoldTankClass : FacilityBaseClass
{
	private class GoldTankSaveData : FacilityBaseSaveData
	{
		public int		iResourceValue;
	}

	private		bool		m_bInitAnime;
	private		bool		m_bUpdateAnime;
	//リソース量最大値を4分割し、何分割目に所属するか
	//0から順に最大値未満〜最大値の範囲に対応（3なら最大値の3/4）
	private		int			m_iAnimIndex;
	/// <summary>
	/// Level that becomes m_iAnimIndex once the current level-change clip finishes; it is read only
	/// while m_bUpdateAnime is set.
	/// </summary>
	private		int			m_iAnimNextIndex;
	/// <summary>
	/// Clip names in the Animation component's enumeration order; the index offsets 0, 4 and 8
	/// depend on this order.
	/// </summary>
	private		List<string>	m_pAnimNameList;

	// 内部で持っているリソース値.
	private		int			m_iResourceValue;

	// コンストラクタ.
	public GoldTankClass() : base()
	{
	}

	//!	セーブデータを作成.
	public override string ToJsonString()
	{
		string str= "";
		GoldTankSaveData savedata	= new GoldTankSaveData();
		savedata.Ver				= 1;

		savedata.Hp				= m_iHitPoint.GetValue();
		savedata.Lv				= m_iLevel;
		savedata.Type			= (int)m_eFacilityType;
		// Completion time is stored as the DateTime.ToBinary long written as a decimal string;
		// LoadFromJsonString reverses it with long.Parse and FromBinary.
		savedata.Date			= m_completeDate.ToBinary().ToString();
		savedata.Make			= m_iMakingFlag;
		savedata.iResourceValue	= m_iResourceValue;

		str	= JsonMapper.ToJson(savedata);

		return str;
	}
	//!	セーブデータから作成.
	public override void LoadFromJsonString(string data)
	{
		GoldTankSaveData	savedata	=JsonMapper.ToObject<GoldTankSaveData>(data);

		// Only version 1 is read; any other version leaves every field as it was.
		if (savedata.Ver == 1)
		{
			SetLevel(savedata.Lv);
			SetHitPoint(savedata.Hp);
			SetFacilityType((FacilityType)savedata.Type);
			m_completeDate	= DateTime.FromBinary(long.Parse(savedata.Date));
			m_iMakingFlag	= savedata.Make;

			m_iResourceValue	= savedata.iResourceValue;
		}
	}

	//! 初期化.
	protected override void _Initialize()
	{
		FacilityItem		pFacilityItem;
		FacilityLevelInfo	pLevelInfo;
		pFacilityItem	= FacilityItemManager.Instance.GetItem(FacilityType.GoldTank);
		pLevelInfo		= FacilityItemManager.Instance.GetLevelInfo(pFacilityItem.GetItemID());

		m_pRootObj		 = base.transform.FindChild("offset").gameObject;

		GameObject pMeshObj		 = m_pRootObj.transform.FindChild("chr_skin").gameObject;

		m_pRenderer		= new List<Renderer>();
		{
			MeshRenderer	pMeshRend;
			// Adds one entry per child of chr_skin; a child without a MeshRenderer adds null.
			for(int i=0; i<pMeshObj.transform.childCount; i++)
			{
				pMeshRend	= pMeshObj.transform.GetChild(i).GetComponent<MeshRenderer>();
				m_pRenderer.Add(pMeshRend);
			}
		}

		m_pCollider		= GetComponent<BoxCollider>();

		m_vCenterPos	= m_pCollider.bounds.center;
		m_vSize			= m_pCollider.bounds.extents;

		m_pAnimation	= pMeshObj.GetComponent<Animation>();

		m_pAnimNameList	= new List<string>();
		// Enumerating an Animation yields one AnimationState per clip, which fixes the name order
		// that the index offsets rely on.
		foreach(AnimationState state in m_pAnimation)
		{
			m_pAnimNameList.Add(state.name);
		}

		m_iBlockSize		= pFacilityItem.GetBlockSize();
		m_iZocSize			= pFacilityItem.GetZocSize();
		InitHitPoint(pFacilityItem.GetHP(m_iLevel));

		m_eMenuMode			= OperationMenuMode.Default;

		_initFacilityBase();

		// The collision radius is 30% of the footprint width, e.g. 2 blocks of width 10 give 6.
		initCollision((float)(m_iBlockSize * m_pMapMng.GetBlockWidth()) * 0.3f);
		AddCollision();
		SetGroupMask(2);
	}

	//! 更新処理.
	protected override void _Process()
	{
		//全体停止中は処理しない
		if (m_bAllStop) { return; }

		if (m_bInitAnime == false)
		{
			// Init phase: once the creation clip (offset 4) stops, switch to the idle clip or a
			// level-change clip.
			if (m_pAnimation.IsPlaying(m_pAnimNameList[m_iAnimIndex+4]) == false)
			{
				ChengeWaitAnime();
				m_bInitAnime = true;
			}
		}
		else if (m_bUpdateAnime)
		{
			// A level-change clip is running. When it ends, the pending level is committed and
			// ChengeWaitAnime is re-evaluated, which blends the idle if gold has not moved again.
			if (m_pAnimation.IsPlaying(m_pAnimNameList[m_iAnimIndex]) == false)
			{
				m_iAnimIndex = m_iAnimNextIndex;
				ChengeWaitAnime();
				m_bUpdateAnime = false;
			}
		}
	}

	//!	生成初期アニメーション再生.
	protected override void _SetInitAnimation(bool bLoopAnime)
	{
		// Fill ratio of the global gold, e.g. 600 of 1000 gives 0.6 and level 2. A zero maximum
		// makes the float division infinite or NaN, and both fall through to level 3.
		float	fTanko	= (float)GlobalVariable.Instance.GetGoldValue().GetValue() / (float)GlobalVariable.Instance.GetGoldValue().GetMaxValue();
		if (fTanko < 0.25f) {
			m_iAnimIndex	= 0;
		} else if (fTanko < 0.50f) {
			m_iAnimIndex	= 1;
		} else if (fTanko < 0.75f) {
			m_iAnimIndex	= 2;
		} else {
			m_iAnimIndex	= 3;
		}
		m_pAnimation.Play(m_pAnimNameList[m_iAnimIndex+4]);
		
		m_bInitAnime	= false;
	}
	//! 待機アニメーションに切り替える.
	public void ChengeWaitAnime()
	{
		ChengeWaitAnime(GlobalVariable.Instance.GetGoldValue().GetValue(), GlobalVariable.Instance.GetGoldValue().GetMaxValue());
	}
	//! 待機アニメーションに切り替える.
	public void ChengeWaitAnime(float fNowValue, float fMaxValue)
	{
		int index = 0;
		float fTanko = fNowValue / fMaxValue;
		if (fTanko < 0.25f) {
			index = 0;
		} else if (fTanko < 0.50f) {
			index = 1;
		} else if (fTanko < 0.75f) {
			index = 2;
		} else {
			index = 3;
		}
		
		if(m_iAnimIndex == index)
		{
			// Level unchanged: blend its idle clip at offset 8.
			m_pAnimation.Blend(m_pAnimNameList[m_iAnimIndex+8]);
		}
		else
		{
			//アニメ再生
			m_pAnimation.Play(m_pAnimNameList[m_iAnimIndex]);
			// The clip for the old level plays first; _Process swaps in this index once that clip
			// stops.
			m_iAnimNextIndex	= index;
			m_bUpdateAnime	= true;
		}
	}
	//初期アニメ終了判定.
	public bool IsInitAnime(){return m_bInitAnime;}

	// ゴールドの値.
	public NumberInfo GetGoldValue()
	{
		int iValue		= GlobalVariable.Instance.GetGoldValue().GetValue();
		int iMaxValue	= GlobalVariable.Instance.GetGoldValue().GetMaxValue();

		// Returns a new snapshot of the global gold, not m_iResourceValue.
		NumberInfo		pRet	= new NumberInfo(iValue, iMaxValue);

		return pRet;
	}
	// 内部リソース値を設定しておく.
	public void SetRespurceValue(int iValue)
	{
		m_iResourceValue	= iValue;
	}
	//! 内部リソース値を返す.
	public int GetResourceValue()
	{
		return m_iResourceValue;
	}
}
