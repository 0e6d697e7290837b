/*
 * Drives one selectable hero entry in a list. Initilaze caches the child widgets, fills in the
 * name, cost, rental count and levels, and picks the friend or normal frame and icon. The caller
 * then switches the entry between the On and Off states with SetItemType. It must then call
 * DispBase and DispColor to redraw, because SetItemType only stores the value. The set-window flag
 * is separate state, switched by DistSetWindow and read back by IsSet.
 */
using UnityEngine;

public class HeroItemManager : MonoBehaviour {

	RecoveryItemType			m_eType;					// 押しているか
	CharacterType				m_eHeroType;				// キャラの種類（MAXなどあるので、表示側で変更する予定）
	int							m_iHeroLevel;				// キャラレベル
	GameObject					m_pSetWindow;				// セットしているか
	/// <summary>
	/// Index 0 holds the "On" child and index 1 the "Off" child, and m_eType cast to int is used as
	/// the index. This only lines up while RecoveryItemType lists On and Off in that order.
	/// </summary>
	GameObject[]				m_pBaseObj;					// 表示段階のオブジェクト
	GameObject[]				m_pInfoBtnObj;				// 説明ボタンのオブジェクト
	UILabel						m_pName;					// 名前ラベル
	UILabel						m_pLevel;					// レベルラベル
	UILabel						m_pRentalNum;				// 借りられた回数ラベル
	bool						m_bFriend;					// フレンドさん
	bool						m_bSet;						// セットしたか
	int							m_iCost;					// アイテムの値段
	
	void Awake () {
		m_pBaseObj = new GameObject[2];
		m_pInfoBtnObj = new GameObject[2];
		(transform.FindChild ("RentalLabel").GetComponent<UILabel> ()).text = MessageManager.Instance.GetText (Msg.PRO_BORROWED_NUM);
		(transform.FindChild ("SetWindow/Label").GetComponent<UILabel> ()).text = MessageManager.Instance.GetText (Msg.IFO_SET_COMP);
	}

	/// <summary>
	/// アイテム情報を初期化
	/// </summary>
	public void Initilaze(string strName, CharacterType eCharaType, int iHeroLevel, int iCost, int iLevel, int iRentalNum, bool bFriend){
		// Both children are switched on here, and DispBase, called further down, turns off
		// whichever one does not match m_eType.
		m_pBaseObj [0] = transform.FindChild ("On").gameObject;
		m_pBaseObj [1] = transform.FindChild ("Off").gameObject;
		m_pBaseObj [0].SetActive (true);
		m_pBaseObj [1].SetActive (true);
		m_pSetWindow = transform.FindChild ("SetWindow").gameObject;
		m_pName = transform.FindChild ("NameLabel").GetComponent<UILabel> ();
		m_pLevel = transform.FindChild ("Level").GetComponent<UILabel> ();
		m_pRentalNum = transform.FindChild ("RentalNum").GetComponent<UILabel> ();
		m_eType = RecoveryItemType.On;
		m_pName.text = strName;
		// Levels are zero-based, so a stored level of 0 is shown as "1". The hero level label
		// below follows the same rule.
		m_pLevel.text = (iLevel + 1).ToString ();
		m_pRentalNum.text = iRentalNum.ToString ();
		m_eHeroType = eCharaType;
		m_iHeroLevel = iHeroLevel;
		m_iCost = iCost;
		m_bFriend = bFriend;
		// フレンドアイコン切替え
		UISprite friendIcon = transform.FindChild ("On/FriendIcon").GetComponent<UISprite> ();
		friendIcon.spriteName = "btn_0009";
		if (m_bFriend == false) {
			friendIcon.spriteName = "btn_0010";
		}
		// This runs while m_eType is still On, so it only chooses the friend or normal frame. The
		// hero-level icon loaded next is not overwritten.
		DispBase ();
		UILabel costLabel = transform.FindChild ("CostNum").GetComponent<UILabel> ();
		costLabel.text = m_iCost.ToString ();
		costLabel.color = new Color(255f, 255f, 255f);
		
		// キャラアイコン切替え
		string fileName = CharacterManager.Instance.CreateIconFileName(m_eHeroType, iHeroLevel);
		Texture2D texture = Resources.Load("design/UI/CharaIcon/" + fileName) as Texture2D;
 		transform.FindChild ("image").GetComponent<UITexture>().mainTexture = texture;

		// A freshly initialised entry always starts unset, with its set window hidden.
		m_bSet = false;
		m_pSetWindow.SetActive (m_bSet);
		// キャラレベル表示
		(transform.FindChild("HeroLevel/Num").GetComponent<UILabel>()).text = (m_iHeroLevel + 1).ToString();

	}

	/// <summary>
	/// 表示段階で切り替え
	/// </summary>
	public void DispBase(){
		for (int i = 0; i < (int)RecoveryItemType.Max; i++) {
			if (i == (int)m_eType) {
				m_pBaseObj [i].SetActive (true);
			} else {
				m_pBaseObj [i].SetActive (false);
			}
		}
		// 段階が進んだ際に非表示にしておかないとたまに消えないので対応
		if (m_eType == RecoveryItemType.On) {
			// Friend entries show FriendWindow and hide Window, and others do the reverse; both
			// are set on every call.
			if (m_bFriend == true) {
				m_pBaseObj [(int)m_eType].transform.FindChild ("FriendWindow").gameObject.SetActive (true);
				m_pBaseObj [(int)m_eType].transform.FindChild ("Window").gameObject.SetActive (false);
			} else {
				m_pBaseObj [(int)m_eType].transform.FindChild ("FriendWindow").gameObject.SetActive (false);
				m_pBaseObj [(int)m_eType].transform.FindChild ("Window").gameObject.SetActive (true);
			}
		} else {
			// キャラアイコン切替え
			string fileName = CharacterManager.Instance.CreateIconFileName(m_eHeroType, 0);
			// In any state other than On, the icon is reloaded for level 0, replacing the
			// hero-level icon that Initilaze set. It stays that way until Initilaze runs again.
			Texture2D texture = Resources.Load("design/UI/CharaIcon/" + fileName) as Texture2D;
			transform.FindChild ("image").GetComponent<UITexture> ().mainTexture = texture;
		}
	}

	/// <summary>
	/// 現段階によって色設定
	/// </summary>
	public void DispColor(){
		// Off turns the cost red and the name grey, and every other state gets the default
		// colours. Hex channel values are divided by 255 because Color takes components from 0 to
		// 1.
		Color costNum = new Color(255f, 255f, 255f);
		Color name = new Color(0x53/255f, 0x48/255f, 0x26/255f);
		if( m_eType == RecoveryItemType.Off ){
			costNum = new Color(255f, 0f, 0f);
			name = new Color(0x50/255f, 0x50/255f, 0x50/255f);
		}
		(transform.FindChild ("CostNum").GetComponent<UILabel> ()).color = costNum;
		(transform.FindChild ("NameLabel").GetComponent<UILabel> ()).color = name;
	}

	/// <summary>
	/// セットウィンドウを表示
	/// </summary>
	public void DistSetWindow(bool bFlag){
		// Only the flag and the window's visibility change.
		m_bSet = bFlag;
		m_pSetWindow.SetActive (m_bSet);
	}

	/// <summary>
	/// Setされているか取得
	/// </summary>
	public bool IsSet(){
		return m_bSet;
	}


	/// <summary>
	/// 現在タイプを設定
	/// </summary>
	public void SetItemType(RecoveryItemType eType){
		// Stores the state only; DispBase and DispColor must be called afterwards for the display
		// to follow.
		m_eType = eType;
	}

	/// <summary>
	/// アイテムタイプを取得
	/// </summary>
	public RecoveryItemType GetItemType(){
		return this.m_eType;
	}

	/// <summary>
	/// ヒーローの種類を取得
	/// </summary>
	public CharacterType GetHeroType(){
		return this.m_eHeroType;
	}
	
	/// <summary>
	/// ヒーローのレベルを取得
	/// </summary>
	public int GetHeroLevel(){
		return this.m_iHeroLevel;
	}

	/// <summary>
	/// ヒーローの値段を取得
	/// </summary>
	public int GetCost(){
		return m_iCost;
	}

	/// <summary>
	/// 情報ボタンオブジェクトを取得
	/// </summary>
	public GameObject GetInfoBtnObj(){
		return m_pInfoBtnObj [(int)m_eType];
	}

	void Start () {
	}

	void Update () {
	}

}
