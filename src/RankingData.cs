using UnityEngine;

// ランキングデータ
public class RankingData
{
	public string			ranktype	= string.Empty;	//	ランキングタイプ
	public string			rank		= string.Empty;	//	順位
	public string			oldrank		= string.Empty;	//	前回の順位
	public string			point		= string.Empty;	//	得点
	public string			atk			= string.Empty;	//	攻撃力
	public string			def			= string.Empty;	//	防御力
	public string			pid			= string.Empty;	//	プレイヤーID
	/// <summary>
	/// Base64 text; it is decoded before it is shown.
	/// </summary>
	public string			name		= string.Empty;	//	プレイヤー名
	public string			lv			= string.Empty;	//	プレイヤーレベル
	public string			heropoint	= string.Empty;	//	ヒーロー獲得数
	public string			unitid		= string.Empty;	//	ユニットＩＤ
	public string			unitrank	= string.Empty;	//	ユニットレベル
	public string			facebookid	= string.Empty;	//	FacebookID
}
