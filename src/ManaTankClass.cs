/*
 * Tracks a mana tank facility whose animations mirror the player's global mana gauge rather than
 * any amount of its own. _Initialize gathers the model's renderers, collider bounds and animation
 * names and registers collision. _SetInitAnimation plays a start animation for the current fill
 * band, and _Process then switches to that band's wait animation. ChengeWaitAnime blends the wait
 * animation when the band is unchanged; otherwise it replays the old band's start animation and
 * lets _Process finish the switch when that animation ends. The ore spent on placement is saved
 * and restored through the JSON save methods.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;

//-----------------------------------------------------------
// マナタンククラス
// 最大マナ量の増加
//-----------------------------------------------------------
public class ManaTankClass : FacilityBaseClass
{
	/// <summary>
	/// Save record that adds the ore count to the common facility fields.
	/// </summary>
	private class ManaTankSaveData : FacilityBaseSaveData
	{
		public int		iResourceValue;				// 施設配置時に消費した鉱石の量(撤去時に使用する)
	}

	private bool	m_bInitAnime;			// 初期アニメーションしたか
	private bool	m_bUpdateAnime;			// アニメーションが更新されるか
	private int		m_iAnimIndex;			// 現在のアニメーションの位置
	private int		m_iAnimNextIndex;		// アニメーションが変更される場合の遷移先
	private List<string>	m_pAnimNameList;	// アニメーション名リスト

	// 向上施設の建設に使用した鉱石量
	private int		m_iResourceValue;	// 鉱石所持数

	// JSON変換処理
	public override string ToJsonString()
	{
		string jsonstring = "";

		// JSON出力用
		ManaTankSaveData saveData = new ManaTankSaveData();
		saveData.Ver = 1;
		saveData.Hp = m_iHitPoint.GetValue();
		saveData.Lv = m_iLevel;
		saveData.Type = (int)m_eFacilityType;
		saveData.Date = m_completeDate.ToBinary().ToString();
		saveData.Make = m_iMakingFlag;
		saveData.iResourceValue = m_iResourceValue;

		jsonstring = JsonMapper.ToJson(saveData);

		return jsonstring;
	}

	// JSON読み込み処理
	public override void LoadFromJsonString(string data)
	{
		ManaTankSaveData saveData = JsonMapper.ToObject<ManaTankSaveData>(data);

		// Other versions are ignored, leaving all fields unchanged.
		if (saveData.Ver == 1)
		{
			SetLevel(saveData.Lv);
			SetHitPoint(saveData.Hp);
			SetFacilityType((FacilityType)saveData.Type);
			m_completeDate = System.DateTime.FromBinary(long.Parse(saveData.Date));
			m_iMakingFlag = saveData.Make;
			m_iResourceValue = saveData.iResourceValue;
		}
	}

	// 初期化
	protected override void _Initialize()
	{
		FacilityItem	fitem = FacilityItemManager.Instance.GetItem(FacilityType.ManaTank);
		string iFacLevelID = fitem.GetItemID();	//レベルアップアイテムの初期化必要。
		FacilityLevelInfo	fInfo = FacilityItemManager.Instance.GetLevelInfo(iFacLevelID);

		m_pRootObj = transform.FindChild("offset").gameObject;
		GameObject	model = m_pRootObj.transform.FindChild("chr_skin").gameObject;
		m_pRenderer = new List<Renderer>();
		for (int i = 0; i < model.transform.childCount; i++)
		{
			MeshRenderer rend = model.transform.GetChild(i).GetComponent<MeshRenderer>();			
			m_pRenderer.Add(rend);
		}
		m_pCollider = GetComponent<BoxCollider>();
		m_vCenterPos = m_pCollider.bounds.center;
		m_vSize = m_pCollider.bounds.extents;

		m_pAnimation = model.GetComponent<Animation>();
		m_pAnimNameList = new List<string>();
		foreach (AnimationState state in m_pAnimation)
		{
			m_pAnimNameList.Add(state.name);
		}

		m_iBlockSize = fitem.GetBlockSize();	// 占有サイズ設定
		m_iZocSize = fitem.GetZocSize();	// 攻撃範囲

		InitHitPoint(fitem.GetHP(m_iLevel));			// 施設HP
		m_eMenuMode = OperationMenuMode.Default;

		_initFacilityBase();

		// Uses the same radius rule as the pump: 30% of the footprint width.
		float radius = m_iBlockSize * m_pMapMng.GetBlockWidth() * 0.3f;
		initCollision(radius);
		AddCollision();
		SetGroupMask( (int)GroupMaskType.Facility );
	}

	// 毎フレーム更新処理
	protected override void _Process()
	{
		if (m_bAllStop)
			return;

		// 初回アニメーションを認識する
		if (!m_bInitAnime)
		{
			// Waits for the start animation to finish before entering the wait animation for the
			// current band.
			if (!m_pAnimation.IsPlaying(m_pAnimNameList[m_iAnimIndex]))
			{
				ChengeWaitAnime();
				m_bInitAnime = true;
			}
		}
		// 待機アニメーション(ゲージ値に応じて変化する)
		else if(m_bUpdateAnime)
		{
			// A pending band change completes only after the transition animation has stopped;
			// ChengeWaitAnime then sees matching bands and blends the new wait animation.
			if (!m_pAnimation.IsPlaying(m_pAnimNameList[m_iAnimIndex]))
			{
				m_iAnimIndex = m_iAnimNextIndex;
				ChengeWaitAnime();
				m_bUpdateAnime = false;
			}
		}
	}

	// ゲージ量によって初期アニメーションを流す対象を変更する
	protected override void _SetInitAnimation(bool bLoopAnime)
	{
		// Fill ratio of the player's global mana, e.g. 600 of 1000 gives 0.6 and start animation
		// 2.
		float rate = (float)GlobalVariable.Instance.GetManaValue().GetValue() / (float)GlobalVariable.Instance.GetManaValue().GetMaxValue();
		
		if(rate < 0.25f)
		{
			m_iAnimIndex = 0;
		}
		else if(rate < 0.5f)
		{
			m_iAnimIndex = 1;
		}
		else if(rate < 0.75f)
		{
			m_iAnimIndex = 2;
		}
		else
		{
			m_iAnimIndex = 3;
		}

		m_pAnimation.Play(m_pAnimNameList[m_iAnimIndex]);
		
		m_bInitAnime = false;
	}

	// キャラクター全体の待機アニメーションを設定
	public void ChengeWaitAnime()
	{
		ChengeWaitAnime(GlobalVariable.Instance.GetManaValue().GetValue(), GlobalVariable.Instance.GetManaValue().GetMaxValue());
	}

	// ゲージ量によって待機アニメーションの対象を変更する
	public void ChengeWaitAnime(float fNowValue, float fMaxValue)
	{
		int iAnimIndex = 0;
		float rate = fNowValue / fMaxValue;

		if (rate < 0.25f)
		{
			iAnimIndex = 0;
		}
		else if (rate < 0.5f)
		{
			iAnimIndex = 1;
		}
		else if (rate < 0.75f)
		{
			iAnimIndex = 2;
		}
		else
		{
			iAnimIndex = 3;
		}
		
		// アニメーションを切り替える場合は、アニメーションが切るノードを含めたアニメーションの再生が終わってから行う
		if(m_iAnimIndex == iAnimIndex)
		{
			m_pAnimation.Blend(m_pAnimNameList[m_iAnimIndex + 4]);
		}
		else
		{
			m_pAnimation.Play(m_pAnimNameList[m_iAnimIndex]);
			m_iAnimNextIndex = iAnimIndex;
			m_bUpdateAnime = true;
		}
	}

	// 初期アニメーションフラグ取得
	public bool IsInitAnime()
	{
		return m_bInitAnime;
	}

	// マナ値取得
	public NumberInfo GetManaValue()
	{
        // Builds a new NumberInfo from the global value and cap on every call, so changes made to
        // the result do not reach the player's total.
        int iValue = GlobalVariable.Instance.GetManaValue().GetValue();
        int iMaxValue = GlobalVariable.Instance.GetManaValue().GetMaxValue();
        NumberInfo manaValue = new NumberInfo(iValue, iMaxValue);
        return manaValue;
    }

	// 施設を構築するために消費した鉱石量
	public void SetRespurceValue(int iValue)
	{
		m_iResourceValue = iValue;
	}

	// 施設を構築するために消費した鉱石量
	public int GetResourceValue()
	{
		return m_iResourceValue;
	}
}
