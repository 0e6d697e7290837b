/*
 * Shows one magic entry with its icon, cost and lock state. Initilaze fills in the cost and loads
 * the level-0 magic icon. It then uses the unlock flag to show either the grey cover or the cost
 * label, icon and belt. The caller switches between On and Off with SetItemType and calls DispCost
 * to recolour the cost.
 */
using UnityEngine;

public class MagicItemManager : MonoBehaviour {

	RecoveryItemType			m_eType;					// 押しているか
	MagicType					m_eMagicType;				// キャラの種類（MAXなどあるので、表示側で変更する予定）
	GameObject					m_pInfoBtn;					// 説明情報ボタンオブジェクト
	int							m_iCost;					// アイテムの値段
	bool						m_bUnlock;

	void Awake () {
		// Cached once here, so GetInfoBtnObj works even before Initilaze has run.
		this.m_pInfoBtn = transform.FindChild ("InfoBtn").gameObject;
	}

	/// <summary>
	/// アイテム情報を初期化
	/// </summary>
	public void Initilaze(MagicType eMagicType, int iCost, bool bUnlock){
		m_eType = RecoveryItemType.On;
		m_eMagicType = eMagicType;
		m_iCost = iCost;
		m_bUnlock = bUnlock;

		// コスト設定
		UILabel costLabel = transform.FindChild ("Label").GetComponent<UILabel> ();
		costLabel.text = m_iCost.ToString ();
		costLabel.color = new Color (255f, 255f, 255f);

		// 魔法アイコン切替え
		string fileName = MagicManager.Instance.CreateIconFileName(eMagicType, 0);
		Texture2D texture = Resources.Load("design/UI/MagicIcon/" + fileName) as Texture2D;
		transform.FindChild ("image").GetComponent<UITexture>().mainTexture = texture;

		// アイコン等は切り替える
		transform.FindChild ("Gray").gameObject.SetActive (!m_bUnlock);
		// A locked entry (bUnlock false) shows only Gray. An unlocked one hides Gray and shows the
		// label, icon and belt.
		transform.FindChild ("Label").gameObject.SetActive (m_bUnlock);
		transform.FindChild ("Icon").gameObject.SetActive (m_bUnlock);
		transform.FindChild ("Belt").gameObject.SetActive (m_bUnlock);
	}

	/// <summary>
	/// 值段表示変更
	/// </summary>
	public void DispCost(){
		Color costNum = new Color(255f, 255f, 255f);
		// Only Off turns the cost red, and any other state resets it to white, so calling this
		// after each state change keeps the colour current.
		if (m_eType == RecoveryItemType.Off) {
			costNum = new Color(255f, 0f, 0f);
		}
		(transform.FindChild ("Label").GetComponent<UILabel> ()).color = costNum;
	}

	/// <summary>
	/// 魔法の種類を取得
	/// </summary>
	public MagicType GetMagicType(){
		return this.m_eMagicType;
	}

	/// <summary>
	/// 現在タイプを設定
	/// </summary>
	public void SetItemType(RecoveryItemType eType){
		m_eType = eType;
	}

	/// <summary>
	/// アイテムタイプを取得
	/// </summary>
	public RecoveryItemType GetItemType(){
		return this.m_eType;
	}
	
	/// <summary>
	/// 魔法の値段を取得
	/// </summary>
	public int GetCost(){
		return m_iCost;
	}

	/// <summary>
	/// 解禁フラグを取得
	/// </summary>
	public bool IsUnlock(){
		return m_bUnlock;
	}

	/// <summary>
	/// 情報ボタンオブジェクトを取得
	/// </summary>
	public GameObject GetInfoBtnObj(){
		return this.m_pInfoBtn;
	}

	void Start () {
	}
	
	void Update () {
	}
}
