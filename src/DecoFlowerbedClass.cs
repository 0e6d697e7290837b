/*
 * Flowerbed decoration facility: it persists its core state plus the effect end time as version-1
 * JSON and initialises a single renderer, collider bounds, grid sizes and the time-limit flag from
 * the item tables. In the Edit scene, _Process shows a remaining-time label while IsDecoEffect
 * holds. Once the effect lapses, it deletes the label and asks MapManager to rebuild the deco
 * effects.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;

//施設「花壇」クラス
public class DecoFlowerbedClass : FacilityBaseClass
{
	bool			m_bEffectTime;
	/// <summary>
	/// Starts as DateTime's default (year 1); if no setter or save replaces it, a time-limited
	/// effect is treated as ended.
	/// </summary>
	DateTime		m_tEndEffectTime = new DateTime();
	GameObject		m_pTimeObj;
	TextMesh		m_pTimeText;

	//コンストラクタ
	public DecoFlowerbedClass():base(){
	}

	//---------
	//セーブ作成用.
	public override string ToJsonString()
	{
		FacilityDecoSaveData sav_data = new FacilityDecoSaveData();
		sav_data.Ver = 1;
		sav_data.Hp = m_iHitPoint.GetValue();
		sav_data.Lv = m_iLevel;
		sav_data.Type = (int)m_eFacilityType;
		sav_data.Date = m_completeDate.ToBinary().ToString();
		sav_data.Make = m_iMakingFlag;
		// Both dates become ToBinary numbers written as strings, which the loader turns back with
		// long.Parse and FromBinary.
		sav_data.sEndEffectTime = m_tEndEffectTime.ToBinary().ToString();
		string json = JsonMapper.ToJson(sav_data);
		return json;
	}
	
	public override void LoadFromJsonString(string data)
	{
		FacilityDecoSaveData sav_data = JsonMapper.ToObject<FacilityDecoSaveData>(data);
		// Only Ver 1 is applied; a save without sEndEffectTime keeps whatever end time is already
		// held.
		if (sav_data.Ver == 1) {
			SetLevel(sav_data.Lv);
			SetHitPoint(sav_data.Hp);
			SetFacilityType((FacilityType)sav_data.Type);
			m_completeDate = System.DateTime.FromBinary(long.Parse(sav_data.Date));
			m_iMakingFlag = sav_data.Make;
			if(sav_data.sEndEffectTime!=null){
				m_tEndEffectTime = System.DateTime.FromBinary(long.Parse(sav_data.sEndEffectTime));
			}
		}
	}
	
	protected override void _Initialize()
	{
		FacilityItem item = FacilityItemManager.Instance.GetItem(FacilityType.DecoFlowerbed);
		FacilityLevelInfo info =  FacilityItemManager.Instance.GetLevelInfo(item.GetItemID());
		
		m_pRootObj = transform.FindChild("offset").gameObject;
		GameObject skin = m_pRootObj.transform.FindChild("chr_skin").gameObject;
		m_pRenderer = new List<Renderer>();
		// Only chr_skin itself supplies a renderer.
		MeshRenderer mesh = skin.GetComponent<MeshRenderer>();
		m_pRenderer.Add(mesh);
		
		m_pCollider = GetComponent<BoxCollider>();
		m_vCenterPos = m_pCollider.bounds.center;
		m_vSize = m_pCollider.bounds.extents;
		
		m_pAnimation = skin.GetComponent<Animation>();
		
		m_iBlockSize = item.GetBlockSize();
		m_iZocSize = item.GetZocSize();
		InitHitPoint(item.GetHP(0));
		m_eMenuMode = OperationMenuMode.Default;
		
		DecoEffectInfo coeffi = FacilityItemManager.Instance.GetDecoEffectInfo(FacilityType.DecoFlowerbed);
		// Looks up the effect entry for the current level, so the flag reflects the level held
		// when _Initialize runs.
		DecoEffectItem citem = coeffi.GetLevelItem(GetLevel());
		m_bEffectTime = citem.IsTimeActive();
		
		_initFacilityBase();
		SetGroupMask((int)GroupMaskType.Facility);
	}
	
	protected override void _Process()
	{
		// The countdown only exists in the Edit scene, and only for decos with a timed effect.
		if(m_eSceneType!=FactorySceneType.Edit) return;
		if(m_bEffectTime == false) return;//消失タイム持ちじゃないからパス.
		
		if(IsDecoEffect()==true) {
			//効果時間オブジェクトを表示する.
			if(m_pTimeObj==null) {
				// Instantiated just once, while m_pTimeObj is null; later calls reuse the same
				// TextMesh.
				GameObject obj = (GameObject)GameObject.Instantiate(m_pMapMng.GetTimeFontObject());
				obj.SetActive(true);
				obj.name = "EffectTime";
				obj.transform.parent = transform;
				m_pTimeText = obj.GetComponent<TextMesh>();
				m_pTimeText.transform.localPosition = new Vector3(0f,5.7f,-5f);
				m_pTimeObj = obj;
			}
			// Recomputed every call: an end of 09:45 with now at 09:40 formats 5 minutes.
			TimeSpan nokori_time = m_tEndEffectTime.Subtract(GlobalVariable.Instance.GetNowTime());
			m_pTimeText.text = GlobalVariable.Instance.GetTimeStr(nokori_time,true);
		}else{
			//表示されているかもしれないので消しておく.
			if(m_pTimeObj!=null) {
				// Clearing the field keeps this teardown and the MapManager refresh from repeating
				// on later calls.
				Destroy(m_pTimeObj);
				m_pTimeObj = null;
				MapManager.Instance.InitDecoEffect();
				MapManager.Instance.SetDecoEffect();
			}
		}
	}
	
	public override bool IsStorageType()
	{
		return true;
	}

	public override void CreateAttackZoneZoc(ref int[,] zocOutTable)
	{
		int _x;
		int _y = m_sBlockPos.y;
		// Sets column x-1 and then x+1 of row y to 1, clamping each into the grid; at x=0 the left
		// cell clamps onto the facility's own column.
		for (int i = 0; i < 2; i++) {
			
			if(i==0) {
				//左右のzocをつくる.
				_x = m_sBlockPos.x-1;
			}else{
				//左右のzocをつくる.
				_x = m_sBlockPos.x+1;
			}
			if(_x<0) _x = 0;
			if(_x>=m_pMapMng.GetWorldBlockWidthNum()) _x = m_pMapMng.GetWorldBlockWidthNum()-1;
			
			if(_y<0) _y = 0;
			if(_y>=m_pMapMng.GetWorldBlockHeightNum()) _y = m_pMapMng.GetWorldBlockHeightNum()-1;
			
			zocOutTable[_y,_x] = 1;
		}
	}

	protected override void _SetDecoEffectTime(DateTime tTime) {
		m_tEndEffectTime = tTime;
	}
	public override DateTime GetEndEffectTime() {
		return m_tEndEffectTime;
	}
	//効果終了したかのチェック
	public override bool IsDecoEffect() 
	{
		// Returns false only for a timed effect whose end is strictly before now, so an end equal
		// to now is still active.
		if(m_bEffectTime==true && m_tEndEffectTime<GlobalVariable.Instance.GetNowTime()) {
			return false;
		}
		return true;
	}
}
