/*
 * Keeps the top status bar in step with the player's values held by GlobalVariable. Initialize
 * looks up each plate, sets up the optional stamina display, draws every value with its maximum
 * through Reflesh, and then lets Update run. Update afterwards pushes only the current gold, hero,
 * mana, crystal and resource values each frame. Reflesh can be called again to redraw the maxima,
 * name, level, free workers and shield icon, and a map editor set through SetMapEditor changes how
 * the free worker count is worked out.
 */
using UnityEngine;

/// <summary>
/// InfomationMenuクラス.
/// </summary>
public class InfomationMenuManager : MonoBehaviour
{
	#region メンバ変数
    /// <summary>
    /// Update does nothing until Initialize sets this, because the plate references and the
    /// GlobalVariable reference are filled only there.
    /// </summary>
    private bool                m_bInitialize;          //!< Initializeを一度でも通ったかどうか

	private PlateMenuBase	    m_pCarpenterNumUI;	    //!< CarpenterNumUI
    private PlateMenuBase	    m_pCrystalNumUI;	    //!< CrystalNumUI
    private PlateMenuBase	    m_pGoldUI;		        //!< GoldUI
	private PlateMenuBase	    m_pHeroLevelUI;		    //!< HeroLevelUI
	private PlateMenuBase	    m_pManaNumUI;		    //!< ManaNumUI
    private PlateMenuBase	    m_pResourceNumUI;		//!< ResourceNumUI
    private PlateMenuBase	    m_pNamePlateUI;	        //!< NamePlateUI
    private UISprite            m_pShieldUI;            //!< シールド数
    private StaminaDispManager  m_pStaminaUI;           //!< スタミナ表示用

    private GlobalVariable      m_pGlobalVariableMng;   //!< globalvariable格納用

    private MapEditorProc       m_pMapEditor;           //!< マップエディターへの参照
	#endregion

	#region メンバ関数

    /// <summary>
    /// SetMapEditor
    /// </summary>
    public void SetMapEditor(MapEditorProc pVal)
    {
        m_pMapEditor = pVal;
    }

    /// <summary>
    /// Initialize
    /// </summary>
	public void Initialize()
	{
        // インスタンスをメンバ変数にセット
        m_pGlobalVariableMng = GlobalVariable.Instance;

        // 各PlateMenuクラスをメンバ変数にセット
		m_pCarpenterNumUI   = transform.FindChild( "CarpenterNumUI"     ).GetComponent<PlateMenuBase>();
		// The crystal plate and the stamina display are optional; if either is absent its field
		// stays null and every later use of it is skipped.
		if( transform.FindChild( "CrystalNumUI" ) )
            m_pCrystalNumUI     = transform.FindChild( "CrystalNumUI"       ).GetComponent<PlateMenuBase>();
		m_pGoldUI			= transform.FindChild( "GoldUI"		 ).GetComponent<PlateMenuBase>();
        m_pHeroLevelUI      = transform.FindChild( "HeroLevelUI"    ).GetComponent<PlateMenuBase>();
        m_pManaNumUI        = transform.FindChild( "ManaNumUI"      ).GetComponent<PlateMenuBase>();
        m_pResourceNumUI    = transform.FindChild( "ResourceNumUI"  ).GetComponent<PlateMenuBase>();
        m_pNamePlateUI      = transform.FindChild( "NamePlateUI"    ).GetComponent<PlateMenuBase>();
        m_pShieldUI         = transform.FindChild("ShieldTimeUI").GetComponent<UISprite>();

        m_pStaminaUI = (transform.FindChild("StaminaUI")) ? transform.FindChild("StaminaUI").GetComponent<StaminaDispManager>() : null ;
        if (m_pStaminaUI)
        { 
            // The stamina display starts hidden and is shown only through ShowStaminaUI.
            m_pStaminaUI.Initialize(StaminaDispMode.MyParam, StaminaDispSize.Big, 0);
            m_pStaminaUI.SetDisp(false);
        }
       
        Reflesh();

        m_bInitialize = true;

        if (MapManager.Instance.GetSceneMode() == SceneMode.MapViewer)
        {
            // In the map viewer the gold, mana and resource plates are hidden after Reflesh,
            // although Update still feeds them values.
            transform.FindChild("GoldUI").gameObject.SetActive(false);
            transform.FindChild("ManaNumUI").gameObject.SetActive(false);
            transform.FindChild("ResourceNumUI").gameObject.SetActive(false);
        }
	}    
    
    /// <summary>
    /// Update
    /// </summary>
	private void Update()
	{
        // Initializeに通ったことがあるか
        if (!m_bInitialize)
        {
            return;
        }

        // 各インゲーム情報を更新
        m_pGoldUI.UpdateSlider( m_pGlobalVariableMng.GetGoldValue().GetValue() );
        m_pHeroLevelUI.UpdateSlider( m_pGlobalVariableMng.GetHeroValue().GetValue() );
        m_pManaNumUI.UpdateSlider( m_pGlobalVariableMng.GetManaValue().GetValue() );
        if( m_pCrystalNumUI )
            m_pCrystalNumUI.UpdateSlider( m_pGlobalVariableMng.GetCrystalValue() );
        m_pResourceNumUI.UpdateSlider( m_pGlobalVariableMng.GetResourceInfoValue().GetValue() );
    }

    /// <summary>
    /// Reflesh
    /// </summary>
    public void Reflesh()
    {
        // 各インゲーム情報を更新
        m_pGoldUI.InitNumber( m_pGlobalVariableMng.GetGoldValue().GetValue(), m_pGlobalVariableMng.GetGoldValue().GetMaxValue(), true );
        m_pHeroLevelUI.InitNumber( m_pGlobalVariableMng.GetHeroValue().GetValue(), m_pGlobalVariableMng.GetHeroValue().GetMaxValue(), true );
        m_pManaNumUI.InitNumber( m_pGlobalVariableMng.GetManaValue().GetValue(), m_pGlobalVariableMng.GetManaValue().GetMaxValue(), true );
        if( m_pCrystalNumUI )
            m_pCrystalNumUI.InitNumber( m_pGlobalVariableMng.GetCrystalValue(), 0, true );
        m_pResourceNumUI.InitNumber( m_pGlobalVariableMng.GetResourceInfoValue().GetValue(), m_pGlobalVariableMng.GetResourceInfoValue().GetMaxValue(), true );

        // The stored player level is zero-based and shown one-based.
        m_pNamePlateUI.UpdateSliderText( ( m_pGlobalVariableMng.GetLevelValue().GetValue() + 1 ).ToString() );
        m_pNamePlateUI.UpdatePlateText( m_pGlobalVariableMng.GetPlayerInfo().GetPlayerName() );
       
        m_pCarpenterNumUI.InitNumber( _GetFreeWorkerNum(), m_pGlobalVariableMng.GetWorkerValue().GetMaxValue(), true );

        m_pShieldUI.enabled = false;
        // The shield icon shows only when the map view id is empty and shield time is active.
        if (m_pGlobalVariableMng.GetMapViewPID() == string.Empty && m_pGlobalVariableMng.IsShieldTime())
        {
            m_pShieldUI.enabled = true;
        }

        // During tutorial types 1 through 6 the icon is shown regardless of the check above.
        if (0 < (int)TutorialManager.Instance.GetTutorialType() && (int)TutorialManager.Instance.GetTutorialType() <= 6)
        {
            m_pShieldUI.enabled = true;
        }
    }

    /// <summary>
    /// フリーのワーカーの数を取得
    /// </summary>
    private int _GetFreeWorkerNum()
    {
        if (m_pMapEditor != null)
        { 
            // With a map editor attached, the idle worker count comes from it; without one, the
            // full worker maximum is shown as free.
            return m_pMapEditor.GetFreeWorkerNum(false);
        }
        
        return m_pGlobalVariableMng.GetWorkerValue().GetMaxValue();
    }

    /// <summary>
    /// スタミナUIの表示化
    /// </summary>
    public void ShowStaminaUI()
    {
        if (m_pStaminaUI)
        {
            m_pStaminaUI.SetDisp(true);
        }
    }
	#endregion
}
