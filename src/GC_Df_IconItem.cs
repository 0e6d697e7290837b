/*
 * Manages one icon slot for a unit, showing the unit's icon texture, a count label and an erase
 * button, and keeping the UnitInfo behind them. Initialize must run first, to store the slot index
 * and find the base, image, Num and EraseBtn children. SetCharacter fills the slot. AddCharaNum,
 * SubCharaNum and UpdateNumber rewrite the count from the UnitInfo, and DeleteChara empties the
 * slot. SwapItem takes another slot's UnitInfo and texture into this one. Writing a count enables
 * the erase sprite, and clearing the slot disables it.
 */
using UnityEngine;

public class GC_Df_IconItem : MonoBehaviour {
	// ユニットデータ
	private UnitInfo m_sUnitInfo;
	// インデックス記憶用
	int m_iIndex;
	/// <summary>
	/// SetPosition and ResetPos move this child, while this object's own transform stays put.
	/// </summary>
	GameObject m_pBaseObj;
	UITexture m_pTexture;
	UILabel m_pUnitNumString;

	UISprite	m_pEraseBtn;
	
	public void Initialize(int index){
		// インデックス記憶
		m_iIndex = index;
		// 画像と数字情報を取り出す（見つからない場合はエラーが出ます）
		m_pBaseObj = transform.FindChild("base").gameObject;
		m_pTexture = m_pBaseObj.transform.FindChild("image").GetComponent<UITexture>();
		m_pUnitNumString = m_pBaseObj.transform.FindChild("Num").GetComponent<UILabel>();
		m_pEraseBtn		= m_pBaseObj.transform.FindChild("EraseBtn").GetComponent<UISprite>();
	}
	
	/// <summary>
	/// キャラキャラターセット
	/// </summary>
	/// <param name="eCharaType">キャラクタータイプ</param>
	/// <param name="iLevel">キャラクターのレベル</param>
	/// <remarks>キャラクター選択中のセット</remarks>
    public void SetCharacter(CharacterType eCharaType, int iLevel)
    {
        // Fills the slot from a type alone with a new UnitInfo, an empty count and erase disabled.
        string szFile = CharacterManager.Instance.CreateIconFileName(eCharaType, iLevel);
        Texture2D pTexture = (Texture2D)Resources.Load("design/UI/CharaIcon/" + szFile);
        m_pTexture.mainTexture = pTexture;
        m_sUnitInfo = new UnitInfo();
        m_sUnitInfo.Initialize(eCharaType, 0, 0, false);
        // 人数をクリア
        m_pUnitNumString.text = string.Empty;

        // 消すボタンを押せなくする
        m_pEraseBtn.enabled = false;
    }
	/// <summary>
	/// Stores the passed reference itself, so later count changes through this slot also change
	/// that same UnitInfo object.
	/// </summary>
	public void SetCharacter(UnitInfo unitInfo, int iLevel){
		m_sUnitInfo = unitInfo;
		// キャラクタータイプを取ってファイル名にする
		string szFile = CharacterManager.Instance.CreateIconFileName(m_sUnitInfo.GetCharacterType(), iLevel);
		// キャラクターアイコンを読み込む
		Texture2D pTexture = (Texture2D)Resources.Load("design/UI/CharaIcon/" + szFile);
		// 取得したキャラクターアイコンをUITextureモードに変更
		m_pTexture.mainTexture = pTexture;
		// 人数をクリア
		m_pUnitNumString.text = string.Empty;

		// 消すボタンを押せなくする
		m_pEraseBtn.enabled	= false;

		// ユニット情報から人数を受け取り戻してもかまわず書き込む
		m_pUnitNumString.text = m_sUnitInfo.GetCapacityNum().ToString();
		
		// 消すボタンを押せるようにする
		m_pEraseBtn.enabled = true;
	}
	
	/// <summary>
	/// 人数返し
	/// </summary>
	/// <returns>人数数を返す</returns>
	public int GetCharaNum(){
		// ユニットデータ情報が入っていないか調べる
		if(m_sUnitInfo == null){
			return (0);	
		}
		return m_sUnitInfo.GetCapacityNum();
	}
	
	// １人追加処理
	public void AddCharaNum(){
		// ユニットデータあるか外側で確認しているのでいないパターンはないのできにしていない
		m_sUnitInfo.AddCapacityNum(1);
		// 変わったデータを加味して書き直す
		m_pUnitNumString.text = m_sUnitInfo.GetCapacityNum().ToString();

		// 消すボタンを押せるようにする
		m_pEraseBtn.enabled = true;
	}
	// １人減らし処理
	public void SubCharaNum(){
		// This method and AddCharaNum do not check for null, so a UnitInfo must already be set by
		// SetCharacter or SwapItem.
		m_sUnitInfo.SubCapacityNum(1);
		// 変わったデータを加味して書き直す
		m_pUnitNumString.text = m_sUnitInfo.GetCapacityNum().ToString();

		// 消すボタンを押せるようにする
		m_pEraseBtn.enabled = true;
	}
	
	/// <summary>
	/// キャラクター削除
	/// </summary>
	/// <remarks>キャラクター削除する</remarks>
	public void DeleteChara(){
		// ユニットデータを開放
		m_sUnitInfo = null;
		// 画像情報が指定されていたら削除する
		if(m_pTexture){
			m_pTexture.mainTexture = null;
		}
		// 人数をクリア
		m_pUnitNumString.text = string.Empty;		

		// 消すボタンを押せなくする
		m_pEraseBtn.enabled = false;
	}

	/// <summary>
	/// インデックス値返し
	/// </summary>
	/// <returns>インデックス値</returns>
	public int GetIndex(){
		return m_iIndex;
	}
	
	/// <summary>
	/// キャラクタータイプRetuen
	/// </summary>
	/// <returns>このIconが格納しているキャラクタータイプ</returns>
	public CharacterType GetCharaType()
    {
		// ユニットデータ情報が入っていないか調べる
		if(m_sUnitInfo == null){
			return CharacterType.CHR_NONE;	
		}
		return m_sUnitInfo.GetCharacterType();	
	}
	
	public Texture2D GetTexture()
    {
        // Returns null for a missing image component or an empty slot. Otherwise it casts to
        // Texture2D, matching what SetCharacter loads.
        if (m_pTexture == null)
        {
            return null;
        }
        if (m_pTexture.mainTexture == null)
        {
            return null;
        }
        return (Texture2D)m_pTexture.mainTexture;
	}
	
	/// <summary>
	/// ユニットデータ返し
	/// </summary>
	/// <returns>ユニットデータを返す</returns>
	public UnitInfo GetUnitInfo(){
		return m_sUnitInfo;
	}
    
    public GameObject GetEraseBtn()
	{
		return m_pEraseBtn.gameObject;
	}
	
	/// <summary>
	/// ポジション座標受け取り移動
	/// </summary>
	/// <remarks>指定された座標にbaseが来るように自分自身をずらす</remarks>
	public	void	SetPosition(Vector3 vPos){
		// Subtracts the screen centre and this object's local position from vPos. For example,
		// with a 1280×720 screen, vPos (700,400,0) and a local position of zero, base moves to
		// (60,40,-10).
		Vector3 vCenter = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		Vector3 vNewPos = vPos - vCenter - transform.localPosition;
		// 指定座標を保持
		vNewPos.z = -10;
		m_pBaseObj.transform.localPosition = vNewPos;
	}
	
	/// <summary>
	/// PositionReset
	/// </summary>
	public	void	ResetPos(){
		// Puts base back at its parent's origin, undoing SetPosition.
		m_pBaseObj.transform.localPosition = new Vector3(0, 0, 0);
	}

	/// <summary>
	/// 数を更新表示
	/// </summary>
	public void UpdateNumber()
	{
		// 変わったデータを加味して書き直す
		m_pUnitNumString.text = m_sUnitInfo.GetCapacityNum().ToString();
	}
	
	/// <summary>
	/// ユニットデータ交換
	/// </summary>
	/// <remarks>渡された所持ユニットIconとデータの交換処理を行う</remarks>
	public void SwapItem(GC_Df_IconItem item)
	{
		// データ交換
		m_sUnitInfo = item.GetUnitInfo();
		// そのままだと人数はNULLデータ扱いだからデータ入ってたら番号入れてやる必要あり
		if(m_sUnitInfo != null){
			// The incoming UnitInfo is renumbered to this slot's index. Only this side is updated,
			// and the passed item keeps its own UnitInfo and texture.
			m_sUnitInfo.SetIndex(m_iIndex);
		}
		// テクスチャバーを交換してやる
		m_pTexture.mainTexture = item.GetTexture();
		// 人数を文字を上書きする
		m_pUnitNumString.text = string.Empty;

		// 消すボタンを押せなくする
		m_pEraseBtn.enabled = false;

		// ユニットデータが存在していたら情報取ってきて表示する
		if(m_sUnitInfo != null){
			m_pUnitNumString.text = m_sUnitInfo.GetCapacityNum().ToString();
			
			// 消すボタンを押せるようにする
			m_pEraseBtn.enabled = true;
		}
	}
	
}
