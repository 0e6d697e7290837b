using UnityEngine;

public class GC_Of_IconItem : ButtonBaseClass {
	// インデックス
	int m_iIndex;
	// キャラクタータイプ
	CharacterType m_eCharaType;
	// キャラクターのレベル
	int m_iLevel;
	// 上げ下げ数値
	int m_iCapacityNum;
	// 文字領域
	UILabel m_pNumLabel;
	// 画像
	UITexture m_pTexture;
	// 赤い文字にするかどうか
	bool m_bNote;
	
	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="iLevel"></param>
	/// <param name="iNum"></param>
	/// <param name="eCharaType"></param>
	/// <remarks>必要情報を受け取り初期処理を行う</remarks>
	public void Initialize(int index, CharacterType eCharaType, int iLevel, int iNum, bool bNote, bool bRental=false){
		// Color takes values from 0 to 1, so 255 and 255,0,0 work out to white and red.
		Color color = new Color(255, 255, 255);

		string szFile = "";
		// ファイル用
		string szRentalFile = "";

		// バッファ
		Texture2D pTexture;
		// ユニットマネージャー取得
		GlobalVariable pUnitMng = GlobalVariable.Instance;
		// インデックス値確保
		m_iIndex = index;
		// キャラクタータイプ確保
		m_eCharaType = eCharaType;
		// 本体でレベル確保
		m_iLevel = iLevel;

		// 基本処理
		_Awake();
		
		// レンタルだったら違う画像にする
		if(bRental){
			// Rental units load the icon file with "_f" added to its name.
			szRentalFile = "_f";
		}
		szFile = CharacterManager.Instance.CreateIconFileName(m_eCharaType, m_iLevel);
		
		// キャラクターアイコンを読み込む
		pTexture = (Texture2D)Resources.Load("design/UI/CharaIcon/" + szFile + szRentalFile);
		
		// 画像領域を取得
		m_pTexture = transform.FindChild("image").GetComponent<UITexture>();

		// 取得したキャラクターアイコンをUITextureモードに変更
		m_pTexture.mainTexture = pTexture;

		// The label shows iNum, which is also stored, so GetCapacityNum reads it back without
		// touching the label.
		m_pNumLabel = transform.FindChild("Label").GetComponent<UILabel>();

		// 人数をクリア
		m_pNumLabel.text = string.Empty;
		// 数書き込み
		m_pNumLabel.text = iNum.ToString();
		//数記録
		m_iCapacityNum = iNum;
		// 赤くする
		if(bNote){
			color = new Color(255, 0, 0);
		}

		// 赤出力記録
		m_bNote = bNote;

		// The Gray overlay is optional; when it exists it is shown exactly when bNote is set.
		if(transform.FindChild("Gray")){
		transform.FindChild("Gray").gameObject.SetActive(m_bNote);
		}

		// 決定しとく
		m_pNumLabel.color = color;
	}
	
	/// <summary>
	/// インデックス値返し
	/// </summary>
	/// <returns>インデックス値</returns>
	public int GetIndex(){
		// 指定された番号返す
		return (m_iIndex);
	}
	/// <summary>
	/// キャラクタータイプゲット
	/// </summary>
	/// <returns>キャラクタータイプ</returns>
	public CharacterType GetCharacterType(){
		// 指定された番号返す
		return (m_eCharaType);
	}
	/// <summary>
	/// キャラクターレベルゲット
	/// </summary>
	/// <returns>キャラクターレベル</returns>
	public int GetLevel(){
		// 指定された番号返す
		return (m_iLevel);
	}
	/// <summary>
	/// 赤かどうか
	/// </summary>
	/// <returns>赤文字か、お知らせマークかのどちらか</returns>
	public bool IsNote(){
		// 赤文字か、お知らせマークかのどちらか
		return (m_bNote);
	}
	/// <summary>
	/// 数をセットする
	/// </summary>
	/// <param name="iVal"></param>
	public void SetNumber(int iVal){
		//数書き込み
		m_pNumLabel.text = iVal.ToString();
		//数記録
		m_iCapacityNum = iVal;		
	}
	/// <summary>
	/// 人数返し
	/// </summary>
	/// <returns>人数数を返す</returns>
	public int GetCapacityNum(){
		return m_iCapacityNum;
	}
	/// <summary>
	/// 人数の反映
	/// </summary>
	/// <remarks>外部から更新があったら表示する人数を更新する</remarks>
	public void	UpdateNumber(){
		UnitInfo pInfo;
		// ユニットマネージャー取得
		GlobalVariable pUnitMng = GlobalVariable.Instance;
		// When no unit data exists, the label keeps its old text, and m_iCapacityNum is never
		// changed here.
		pInfo = pUnitMng.GetUnitData(m_eCharaType);
		// ユニットデータあった場合は、その人数を表示する
		if(pInfo != null){
			m_pNumLabel.text = pInfo.GetCapacityNum().ToString();
		}
	}
	/// <summary>
	/// 更新処理毎フレーム
	/// </summary>
	private void Update(){
		// ボタンスライド処理を実行
		_Update();
	}
}
