/*
 * Displays one achievement row: its title, reward amounts, progress gauge, and cleared or claimed
 * look. Awake caches every widget and sets the in-progress layout. Initialize compares the
 * player's progress against the achievement's threshold to choose between that layout and
 * SetClearType. The menu fills in text through the setters, reads GetClearMode, GetAchieveID and
 * the stored rewards when the row is tapped, and re-runs Initialize after a claim. Update rewrites
 * the slider from the stored counts every frame.
 */
using UnityEngine;

public class RecordItemManager : MonoBehaviour {

	// 実績ID
	Achieve m_eAchieveID;

	// カウントゲージ用
	int m_iBarNum;		// 現在値
	/// <summary>
	/// Together with m_iBarNum, set through SetBarLabel and SetBarNum, this feeds the slider in
	/// Update.
	/// </summary>
	int m_iBarMaxNum;	// 最大値

	// ラベル
	UILabel	m_pTitleLabel;
	UILabel	m_pTitleNum;
	UILabel	m_pExpNum;
	UILabel	m_pCrystalNum;
	UILabel	m_pBarLabel;
	UILabel	m_pBarNum;
	UILabel	m_pLabel;

	// オブジェクト
	GameObject	m_pClearTypeObj;
	GameObject	m_pUnlockTypeObj;
	UISprite	m_pIconObj;
	UISlider	m_pBarUI;

	// クリア状態か (開封はスルー)
	bool	m_bClearMode;
	int		m_iGetExpValue;		// 実績をクリアすると得られる経験値
	int		m_iGetCrystalValue;	// 実績をクリアすると得られるクリスタル

	void Awake()
	{
		// 各ラベルオブジェクトを取得しておく
		m_pTitleLabel = transform.FindChild ("Title/Label").GetComponent<UILabel> ();
		m_pTitleNum = transform.FindChild ("Title/Num").GetComponent<UILabel> ();
		m_pExpNum = transform.FindChild ("Pram/Exp/Num").GetComponent<UILabel> ();
		m_pCrystalNum = transform.FindChild ("Pram/Crystal/Num").GetComponent<UILabel> ();
		m_pBarLabel = transform.FindChild ("Bar/Label").GetComponent<UILabel> ();
		m_pBarNum = transform.FindChild ("Bar/Num").GetComponent<UILabel> ();
		m_pLabel = transform.FindChild ("Message/Label").GetComponent<UILabel> ();
		m_pBarUI = transform.FindChild ("Bar").GetComponent<UISlider> ();
		m_pClearTypeObj = transform.FindChild ("Clear").gameObject;
		m_pUnlockTypeObj = transform.FindChild ("Unlock").gameObject;
		m_pIconObj = transform.FindChild ("Icon").GetComponent<UISprite> ();

		m_pUnlockTypeObj.SetActive (false);
		transform.FindChild ("Bar").gameObject.SetActive (true);
		transform.FindChild ("Message/Window").gameObject.SetActive (true);
		transform.FindChild ("Bar/Num").gameObject.SetActive (true);
		transform.FindChild ("Bar/Label").gameObject.SetActive (true);
		transform.FindChild ("Pram/Crystal/Window").GetComponent<UISprite> ().spriteName = "plt_0023";		// 00ddff
		transform.FindChild ("Pram/Exp/Window").GetComponent<UISprite> ().spriteName = "plt_0023";			// 00ddff
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Initialize(int iIndex){
		int progress;	// 進捗状況
		int setting;	// 設定値
		bool openMode = false;			// 開封開始しているかどうか
		this.m_eAchieveID = (Achieve)iIndex;
		// Progress and open state come from the player's saved data, and the threshold comes from
		// the achievement table. A row counts as cleared once progress reaches the threshold, e.g.
		// threshold 10 with progress 10 or 12.
		progress = GlobalVariable.Instance.GetPlayerInfo ().GetAchievementProgress (((int)this.m_eAchieveID));
		setting = AchievementManager.Instance.GetReleaseNum (this.m_eAchieveID);
		openMode = GlobalVariable.Instance.GetPlayerInfo ().GetAchievementOpenState (((int)this.m_eAchieveID));
		// This is reset before the branch, so a re-initialised row that is no longer cleared
		// reports false; SetClearType sets it back to true.
		this.m_bClearMode = false;

		// 進捗状況とセッティング条件が一致の場合
		if ( setting <= progress) {
			// クリア状態表示
			m_pClearTypeObj.SetActive (true);
			// The numbers beside the gauge are hidden for cleared rows, and when openMode is true
			// SetClearType also hides the whole bar.
			this.SetClearType (openMode);
			transform.FindChild ("Bar/Num").gameObject.SetActive (false);
			transform.FindChild ("Bar/Label").gameObject.SetActive (false);
		} else {
			/// ゲージを表示
			m_pClearTypeObj.SetActive (false);
			// Every widget SetClearType may have changed is restored here, because the same row
			// object can be re-initialised into another state.
			m_pUnlockTypeObj.SetActive (false);
			transform.FindChild ("Pram/Crystal/Window").GetComponent<UISprite> ().spriteName = "plt_0023";
			transform.FindChild ("Pram/Exp/Window").GetComponent<UISprite> ().spriteName = "plt_0023";
			transform.FindChild ("Message/Window").gameObject.SetActive (true);
			transform.FindChild ("Bar").gameObject.SetActive (true);
			transform.FindChild ("Bar/Num").gameObject.SetActive (true);
			transform.FindChild ("Bar/Label").gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// タイトル文言設定
	/// </summary>
	public void SetTitleLabel(string sValue){
		this.m_pTitleLabel.text = sValue;
	}

	/// <summary>
	/// タイトル数値設定
	/// </summary>
	public void SetTitleNum(string sValue){
		m_pTitleNum.text = sValue;
	}

	/// <summary>
	/// 得られる経験値設定
	/// </summary>
	public void SetExpNum(int iValue){
		// Kept as a number as well as displayed, because the menu grants this amount when the
		// reward is claimed.
		this.m_iGetExpValue = iValue;
		m_pExpNum.text = iValue.ToString();
	}

	/// <summary>
	/// 得られるクリスタル設定
	/// </summary>
	public void SetCrystalNum(int iValue){
		this.m_iGetCrystalValue = iValue;
		m_pCrystalNum.text = iValue.ToString ();
	}

	/// <summary>
	/// ゲージ横の数値
	/// </summary>
	public void SetBarLabel(int iValue){
		m_iBarNum = iValue;
		// The "/" suffix pairs with SetBarNum's label, so 3 and 10 read "3/10".
		this.m_pBarLabel.text = this.m_iBarNum.ToString() + "/";
	}

	/// <summary>
	/// ゲージ横の数値最大値
	/// </summary>
	public void SetBarNum(int iValue){
		this.m_iBarMaxNum = iValue;
		this.m_pBarNum.text = this.m_iBarMaxNum.ToString();
	}

	/// <summary>
	/// ゲージバー設定
	/// </summary>
	public void SetBar(int iValue, int iMaxValue){
		// Float division keeps fractions, e.g. 3 of 10 gives 0.3, and a zero maximum gives
		// infinity or NaN instead of an exception. Update overwrites this value on the next frame
		// from the counts stored by SetBarLabel and SetBarNum.
		float value = (float)iValue / (float)iMaxValue;
		this.m_pBarUI.value = value;
	}

	/// <summary>
	/// 実績に合わせた文言表示
	/// </summary>
	public void SetLabel(string sValue){
		this.m_pLabel.text = sValue;
	}

	/// <summary>
	/// クリア時の表示切替えとクリスタル取得表示追加
	/// </summary>
	public void SetClearType(bool bOpenMode){
		UILabel label;
		MessageManager msgMgr = MessageManager.Instance;

		// クリアオブジェクトの表示
		this.m_pClearTypeObj.SetActive (true);
		label = this.m_pClearTypeObj.transform.FindChild ("Text").GetComponent<UILabel> ();
		label.text = msgMgr.GetText (Msg.REC_TOUCH_MSG);
		// Until the reward is claimed, the row shows the touch prompt over a visible bar. Once it
		// is claimed, the bar goes, the prompt is blanked, and the unlock object appears with the
		// completion label.
		if (bOpenMode == true) {
			// ゲージの非表示
			transform.FindChild ("Bar").gameObject.SetActive (false);
			label.text = string.Empty;
			// 受け取りオブジェクト表示
			this.m_pUnlockTypeObj.SetActive (true);
			label = this.m_pUnlockTypeObj.transform.FindChild ("Label").GetComponent<UILabel> ();
			label.text = MessageManager.Instance.GetText (Msg.REC_COMPLETE_LABEL);
		}
		label = this.m_pClearTypeObj.transform.FindChild ("ClearWindow/Text").GetComponent<UILabel> ();
		label.text = "Clear!";

		// 各色変更
		transform.FindChild ("Pram/Crystal/Window").GetComponent<UISprite> ().spriteName = "plt_0128";		// ffcc00
		transform.FindChild ("Pram/Exp/Window").GetComponent<UISprite> ().spriteName = "plt_0128";			// ffcc00

		// 各文言を空にする
		m_pBarLabel.text = string.Empty;
		m_pBarNum.text = string.Empty;

		// 説明文言を空にする
		GameObject obj = transform.FindChild ("Message/Window").gameObject;
		// Only Initialize's in-progress branch or Awake makes this window visible again.
		obj.SetActive (false);
		// クリアフラグON
		this.m_bClearMode = true;
	}

	/// <summary>
	/// アイコンを設定
	/// true		: 完了
	/// </summary>
	public void SetIcon(bool bFlag){
		string iconName = "icon_0109";
		// The menu passes true when the clamped progress equals the threshold, which selects the
		// completed icon.
		if (bFlag == true) {
			iconName = "icon_0086";
		}
		m_pIconObj.spriteName = iconName;
	}

	/// <summary>
	/// クリア状態取得
	/// </summary>
	public bool GetClearMode(){
		return this.m_bClearMode;
	}

	/// <summary>
	/// 経験値の設定値を取得
	/// </summary>
	public int GetExpValue(){
		return this.m_iGetExpValue;
	}

	/// <summary>
	/// クリスタルの設定値を取得
	/// </summary>
	public int GetCrystalValue(){
		return this.m_iGetCrystalValue;
	}

	/// <summary>
	/// 実績IDを取得
	/// </summary>
	public Achieve GetAchieveID(){
		return this.m_eAchieveID;
	}

	void Update(){
		// ゲージ設定
		float value = (float)(m_iBarNum) / (float)(m_iBarMaxNum);
		m_pBarUI.value = value;
	}
}
