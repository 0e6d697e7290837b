/*
 * Fills a name plate with the player's level and name, both read from the GlobalVariable
 * singleton. Initialize looks up the "NamePlateUI" child and the singleton, then calls Reflesh, so
 * Initialize must run before any outside call to Reflesh.
 */
using UnityEngine;

public class FullEditInfoMenuManage : MonoBehaviour {
	
	//================================================================
	//	フィールド
	//================================================================
	private bool m_bInitialize = false;
	
	//管理
	private GlobalVariable m_pGlobalVariableMng;
	private PlateMenuBase m_pNamePlateUI;
	
	//================================================================
	//	初期化
	//================================================================
	public void Initialize()
	{
		m_pGlobalVariableMng = GlobalVariable.Instance;
		m_pNamePlateUI = transform.FindChild("NamePlateUI").GetComponent<PlateMenuBase>();
		
		//名前とレベルの初期化
		this.Reflesh();
		
		m_bInitialize = true;
	}
	
	//================================================================
	//	オーバーライド
	//================================================================
	void Update(){}
	
	//================================================================
	//	インターフェイス
	//================================================================
	/// <summary>
	/// Reflesh this instance.
	/// </summary>
	public void Reflesh()
	{
		// The stored level value is shown plus one, so a stored 4 is displayed as "5".
		m_pNamePlateUI.UpdateSliderText((m_pGlobalVariableMng.GetLevelValue().GetValue() + 1).ToString());
		m_pNamePlateUI.UpdatePlateText(m_pGlobalVariableMng.GetPlayerInfo().GetPlayerName());
	}
}
