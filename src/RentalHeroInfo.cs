/*
 * A record of a hero offered for rental, filled once by Initialize and read through getters. The
 * original cost has no getter and is only included in the server payload built by
 * CreateServerHeroData.
 */
using UnityEngine;

//---------------------------
//貸出可能ヒーロー情報
//プレイヤー情報を1つ持たないため単純な構成
//--------------------------
public class RentalHeroInfo
{
	//ユーザーID
	string m_strUserID;

	//ユーザー名。複合情報は描画専用のため表示にのみ使用
	string m_strUserName;

	//使用キャラクタータイプ
	CharacterType m_eHeroType;

	//レベル
	int m_iLevel;

	//使用魔力数
	int m_iCostNum;

	//元の使用魔力数
	int m_iOriginalCost;

	//フレンドフラグ
	bool m_bFriend;

	public RentalHeroInfo()
	{
	}

	//初期化
	public void Initialize(string userID,string userName,CharacterType eCharaType, int iLevel , int iCostNum, int iOriginalCost, bool bFriend)
	{
		m_strUserID = userID;
		m_strUserName = userName;
		m_eHeroType = eCharaType;
		m_iLevel = iLevel;
		m_iCostNum = iCostNum;
		m_iOriginalCost = iOriginalCost;
		m_bFriend = bFriend;
	}

	//取得関数群

	//レンタルした人のID
	public string	GetUserID()		{ return m_strUserID; }

	//レンタルした人の名前（Item管理の為、他の情報と合わせて取得するだけ。本質的には必要ない）
	public string	GetUserName()	{ return m_strUserName; }

	//ヒーローのタイプ
	public CharacterType GetHeroType()	{ return m_eHeroType; }

	//レベル
	public int		GetLevel()		{ return m_iLevel; }

	//コスト
	public int		GetCost()		{ return m_iCostNum; }

	// フレンドフラグの取得
	public bool GetFriendFlag()		{ return( m_bFriend ); }

	// サーバーに送信するデータを作る
	public ServerHeroData CreateServerHeroData() {
		// Every field is sent as a string. The hero type is sent as its enum's integer value, so a
		// value of 12 becomes "12".
		return (new ServerHeroData() {
			pid = m_strUserID,
			id = ((int)m_eHeroType).ToString(),
			lv = m_iLevel.ToString(),
			cost = m_iCostNum.ToString(),
			cost2 = m_iOriginalCost.ToString() } );
	}
}
