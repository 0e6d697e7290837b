/*
 * Holds the reply to the ranking-period download. _LoadFromJsonString parses base.data with
 * JsonMapper into a separate instance and copies its result, code, count date, grouped ranking
 * lists, reward entries and received-reward entries onto this object. rewardClass and
 * getrewardClass give the JSON shape of the two reward lists.
 */
using System.Collections.Generic;
using UnityEngine;

// 通信応答情報：ランキング期間ダウンロード
public class rewardClass
{
	public string rewardid;
	public string rewardnum;
	public string rankingstart;
	public string rankingend;
}

// 通信応答情報：ランキング期間ダウンロード
public class getrewardClass
{
	public string rankingid;
	public string rewardflg;
	public string rewarddid;
	public string rewardnum;
}

public class ResultRankingPeriodDownload : ResultBase 
{
	public string countdate;
	/// <summary>
	/// Each inner list is one group of RankingData records.
	/// </summary>
	public List<List<RankingData>> rankingdata;
	public List<rewardClass> reward;
	public List<getrewardClass> getreward;

	
	public ResultRankingPeriodDownload()
	{
	}
	
	// JSONデータからのセットを行います
	protected override void _LoadFromJsonString()
	{
		ResultRankingPeriodDownload data = JsonMapper.ToObject<ResultRankingPeriodDownload>(base.data);
		
		result                    = data.result  ;
		code                      = data.code    ;

		countdate                 = data.countdate;
		rankingdata               = data.rankingdata;
		reward                    = data.reward;
		getreward                 = data.getreward;
	}
}
