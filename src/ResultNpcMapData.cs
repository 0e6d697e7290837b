/// <summary>
/// Response holding a regular map result. _LoadFromJsonString parses the raw JSON in this.data into
/// a second instance with LitJson, then copies result, code and each field onto this object. Reward
/// counts and the recovery time stay strings; NpcInfoWindow parses them with int.Parse and
/// long.Parse.
/// </summary>
public class ResultNpcMapData : ResultBase
{
	public	string				eventid;			// イベントID
	public	string				mapid;				// マップID
	public	string				mapname;			// マップ名
	public	PlayerSaveData		mapdata;			// マップ花瓶データ
	public	string				mana;				// 取得マナ数
	public	string				gold;				// 取得ゴールド数
	public	string				resource;			// 回収リソース数
	public	string				garnestone;			// 取得ガーネットストーン数

	public	string				recoverydate;		// スタミナ最大まで回復したときの時間

	protected override void _LoadFromJsonString()
	{
		ResultNpcMapData	data = LitJson.JsonMapper.ToObject<ResultNpcMapData>( this.data);	// JSONデータからクラスを取得

		this.result				= data.result;
		this.code				= data.code;
		this.eventid				= data.eventid;			// イベントID
		this.mapid				= data.mapid;			// マップID
		this.mapname				= data.mapname;			// マップ名
		this.mapdata				= data.mapdata;			// マップ花瓶データ
		this.mana				= data.mana;			// 取得マナ数
		this.gold				= data.gold;			// 取得ゴールド数
		this.resource				= data.resource;		// 回収リソース数
		this.garnestone				= data.garnestone;		// 取得ガーネットストーン数
		this.recoverydate			= data.recoverydate;	// スタミナ最大まで回復したときの時間
	}

}
