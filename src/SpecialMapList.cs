/*
 * Data types for a special map list response. ResultSpecialMapList._LoadFromJsonString parses
 * this.data with LitJson into a second instance and copies result, code and SpecialMapList onto
 * itself. Each SpecialMapItem carries one stage's ID, name and stamina cost.
 */
using System.Collections.Generic;

public class SpecialMapData
{
	public	int						iStartIndex;
	public	int						iStageNum;
	public	List<SpecialMapItem>	StageList;	

}

public class SpecialMapItem
{
	public	string		StageId;			// マップID
	public	string		StageName;			// マップ名
	public	int			iStageStamina;		// マップ支配に必要なスタミナ
}

public class ResultSpecialMapList : ResultBase
{
	public	SpecialMapData		SpecialMapList;								// マップリスト

	protected override void _LoadFromJsonString()
	{
		ResultSpecialMapList	data = LitJson.JsonMapper.ToObject<ResultSpecialMapList>( this.data);	// JSONデータからクラスを取得

		this.result				= data.result;
		this.code				= data.code;
		this.SpecialMapList			= data.SpecialMapList;							// マップリスト
	}

}
