/*
 * A UI row that summarizes one NPC save. Initialize must run first: it finds the child labels by
 * name and blanks them. SetData then fills those labels from a PlayerSaveData.
 */
using UnityEngine;

public class NpcListItem : MonoBehaviour
{
	// インデックス
	int m_index;

	// UIのラベル
	private UILabel m_pLabel;	// NPCIDラベル

	// UIのラベル
	private UILabel m_pName;	// プレイヤーの名前
	private UILabel m_pLevel;	// レベル
	private UILabel m_pMana;	// 魔力
	private UILabel m_pGold;	// ゴールド
	private UILabel m_pCrystal;	// クリスタル

	// データ
	private PlayerSaveData m_pData;

	//---------------------------------------------------------
	// 設定・取得
	//---------------------------------------------------------
	// インデックスを取得する
	public int GetIndex()
	{
		return (m_index);
	}

	// 持っているセーブデータを取得
	public PlayerSaveData GetData()
	{
		return (m_pData);
	}

	//---------------------------------------------------------
	// 初期化・設定
	//---------------------------------------------------------
	public void Initialize(int index)
	{
		// インデックスを設定
		m_index = index;

		// UIのラベルオブジェクトを取得
		// NPCID
		m_pLabel	= this.transform.FindChild("Label").GetComponent<UILabel>();

		// UIのラベル
		m_pName		= this.transform.FindChild("Name").GetComponent<UILabel>();	// プレイヤーの名前
		m_pLevel	= this.transform.FindChild("Level").GetComponent<UILabel>();	// レベル
		m_pMana		= this.transform.FindChild("Mana").GetComponent<UILabel>();		// 魔力
		m_pGold		= this.transform.FindChild("Gold").GetComponent<UILabel>();		// ゴールド
		m_pCrystal	= this.transform.FindChild("Crystal").GetComponent<UILabel>();	// クリスタル

		// NoDataを設定
		m_pLabel.text	= "NoData";
		m_pName.text	= string.Empty;
		m_pLevel.text	= string.Empty;
		m_pMana.text	= string.Empty;
		m_pGold.text	= string.Empty;
		m_pCrystal.text	= string.Empty;
	}

	// セーブデータを設定
	public void SetData(PlayerSaveData pData)
	{
		// セーブデータを取得し、リストに設定する
		m_pData = pData;

		// NPCIDの設定をする
		m_pLabel.text	= "NPC_" + m_index.ToString("d3");

		// 持っているセーブデータから、リストに設定する
		m_pName.text	= m_pData.GetPlayerName();
		m_pLevel.text	= m_pData.sLevel.GetValue().ToString();
		m_pMana.text	= m_pData.sMana.GetValue().ToString();
		m_pGold.text	= m_pData.sGold.GetValue().ToString();
		m_pCrystal.text = m_pData.sResource.GetValue().ToString();
	}
}
