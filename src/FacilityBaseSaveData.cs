/*
 * Holds a facility's save fields and builds them from JSON with LitJson, by parsing into a
 * temporary instance and copying each field; FacilityDecoSaveData adds an effect end time stored
 * as a DateTime.ToBinary string.
 */
using UnityEngine;
using LitJson;

public class FacilityBaseSaveData
{
	// 建造物データバージョン
	public int Ver;
	// 建造物HP
	public int Hp;
	// 建造物レベル
	public int Lv;
	// 建造物種類
	public int Type;
	// 製作時間
	public string Date;
	// 製作中か
	public int Make;
	
	public FacilityBaseSaveData()
	{
		this.Ver = 0;
		this.Hp = 0;
		this.Lv = 0;
		this.Type = 0;
		this.Date = string.Empty;
		this.Make = 0;
	}
	public FacilityBaseSaveData (string data)
	{
		FacilityBaseSaveData root = JsonMapper.ToObject<FacilityBaseSaveData>(data);
		Ver = root.Ver;
		Hp = root.Hp;
		Lv = root.Lv;
		Type = root.Type;
		Date = root.Date;
		Make = root.Make;
	}
	
	// バージョン確認
	public int GetVersion ()
	{
		return Ver;
	}
	// 建造物HP
	public int GetHitPoint ()
	{
		return Hp;
	}
	// 建造物レベル
	public int GetLevel ()
	{
		return Lv;
	}
	// 建造物種類
	public FacilityType GetFacilityType (){
		return (FacilityType)Type;
	}
    // 建造時間
    public string GetCompliteDateTime()
    {
        return Date;
    }
	// 建造物HPセット
	public void SetHitPoint (int iVal)
	{
		Hp = iVal;
	}
}
public class FacilityDecoSaveData : FacilityBaseSaveData{
	// 建造物効果終了時間
	public string sEndEffectTime;

	public FacilityDecoSaveData():base(){
		this.sEndEffectTime = string.Empty;
	}
	
	/// <summary>
	/// The base parameterless constructor runs implicitly, so the base fields start at their
	/// defaults.
	/// </summary>
	public FacilityDecoSaveData (System.DateTime time)
	{
		this.sEndEffectTime = time.ToBinary().ToString();
	}
	
	// 効果終了時間取得.
	public System.DateTime GetEffectTime ()
	{
		// Throws if sEndEffectTime is empty or not a number, as it is after the parameterless
		// constructor.
		return System.DateTime.FromBinary( long.Parse( sEndEffectTime ) );
	}
}
