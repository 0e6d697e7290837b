/*
 * Holds the reply to the full ranking download; _LoadFromJsonString parses base.data with
 * JsonMapper and copies result, code, remaining refresh time and grouped ranking lists onto this
 * object.
 */
using System.Collections.Generic;
using UnityEngine;

// 通信応答情報：ランキング全体ダウンロード
public class ResultRankingTotalDownload : ResultBase 
{
	public string remaintaime;                          // リフレッシュまでの残り時間
	public List<List<RankingData>> rankingdata;         // ランキング情報

	public ResultRankingTotalDownload()
	{
	}

	// JSONデータからのセットを行います
	protected override void _LoadFromJsonString()
	{
		ResultRankingTotalDownload data = JsonMapper.ToObject<ResultRankingTotalDownload>(base.data);

		result                    = data.result  ;
		code                      = data.code    ;
		remaintaime               = data.remaintaime;
		rankingdata               = data.rankingdata;
	}
}
