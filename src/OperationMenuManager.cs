/*
 * Drives the town-building operation menu: a row of buttons along the bottom of a window whose
 * width follows how many buttons are visible. Initialize must run first; it finds every button
 * under a fixed scene path and stores it in an array indexed by OperationMenuButton, sets their
 * localized titles, and caches the window widget and the facility-name label. The SetMenuMode
 * overloads hide every button, show the subset for a mode or a tutorial step at fixed x positions
 * on a shared y, and set the window width to 140 per visible button. The facility overload also
 * stores the facility and picks sprites from its state. Update reads that stored facility each
 * frame to refresh the boost button, and a tutorial arrow prefab is created, attached to the
 * highlighted button, and destroyed whenever the layout is rebuilt.
 */
using UnityEngine;

///<summary>
/// 町造り　操作メニュー
///</summary>
public class OperationMenuManager : MonoBehaviour
{
	/// <summary>
	/// 操作メニューボタン種別
	/// </summary>
	public enum OperationMenuButton
	{
		/// <summary>
		/// Numbering starts at 0, so every value before Max is a valid index into m_pButtonList.
		/// </summary>
		CrystalBtn = 0,			//クリスタルボタン	
		InfoBtn,				//情報ボタン	
		NoBtn,					//作成キャンセルボタン
		OnBtn,					//作成決定ボタン
		UpgradeBtn,				//アップグレードボタン
		ManaCollectionBtn,		//マナ集めボタン
		GoldCollectionBtn,		//ゴールド集めボタン
		LaboBtn,				//ラボボタン
		EmployBtn,				//雇用ボタン
		MagicBtn,				//魔法ボタン
		/// <summary>
		/// This slot is filled in Initialize with the same scene object as NoBtn. Showing, hiding
		/// or moving either slot therefore acts on one shared button.
		/// </summary>
		EraseBtn,		  		//拠点取り消しボタン
		TurnBtn,				//回転ボタン
		HeroBtn,				//ヒーロー配置ボタン
		HeroUpBtn,				//ヒーロー拠点アップグレードボタン 
		/// <summary>
		/// Initialize fills this slot from the child named "EraseBtn". The EraseBtn value above
		/// does not use that child.
		/// </summary>
		DebugEraseBtn,		  	//ブロック取り消しボタン
		BoostBtn,				//ブーストボタン	
		StairsBtn,				//階段置きかえボタン	
		TrapBtn,				//トラップボタン	
		TrapAllBtn,				//トラップ全壊ボタン	
		/// <summary>
		/// Initialize hides this button. Only the storage branches of _SetMenuMode show it again.
		/// </summary>
		StorageBtn,				//収納ボタン
		RemovalBtn,				//撤去ボタン

		/// <summary>
		/// Used as the array length and as the bound of the hide-all loops. A new button value must
		/// go before Max and must be filled in Initialize, or the loops hit a null entry and throw.
		/// </summary>
		Max,					//最大数
	}

	#region フィールド
	/// <summary>
	/// The menu layouts set its width to visible-button count × 140.
	/// </summary>
	private UIWidget				m_pWindowWidget;					//ウィンドウ
	/// <summary>
	/// Cleared in Initialize and filled by SetFacilityName.
	/// </summary>
	private UILabel					m_pFacilityLabel;					//施設名

	/// <summary>
	/// One entry per OperationMenuButton value, cast to int for the index. Entries are null until
	/// Initialize runs.
	/// </summary>
	private GameObject[]			m_pButtonList = new GameObject[(int)OperationMenuButton.Max];		//各ボタン
	/// <summary>
	/// Set only by SetMenuMode(FacilityBaseClass). The mode-only overload and the tutorial overload
	/// leave it unchanged, so Update may keep reading an earlier facility.
	/// </summary>
	private FacilityBaseClass		m_pBaseClass;						//施設のベースクラス
	/// <summary>
	/// The tutorial arrow instance owned by this menu. Every layout call destroys it before
	/// building a new layout, so at most one exists at a time.
	/// </summary>
	private GameObject				m_pYajirushiModel;					//矢印モデルデータ

	/// <summary>
	/// Written only by _SetMenuMode. Until then it holds the enum's zero value.
	/// </summary>
	private OperationMenuMode		m_eType;							//現在のメニュータイプ

	/// <summary>
	/// Starts true. After that it holds the last value stored by SetStairsBtn, after the tutorial
	/// override has been applied.
	/// </summary>
	private bool m_bStairsBtn = true;	// 置き換えボタンが押せるか？
	#endregion

	///<summary>
	/// 更新
	///</summary>
	void Update()
	{
		// Compares numeric enum values: any mode numbered below BoostMana returns here and leaves
		// the boost button as it is. The check depends on where BoostMana is declared in
		// OperationMenuMode.
		if( (int)m_eType < (int)OperationMenuMode.BoostMana )
		{
			return;
		}

		// Stays null until a facility is passed to SetMenuMode, so Update does nothing before
		// that.
		if( m_pBaseClass == null )
		{
			return;
		}

		// Defaults for a facility that is not boosting: the first sprite name and the plain boost
		// title, the same text Initialize gives the button.
		string sSpriteName = "btn_0210";
		string sText = MessageManager.Instance.GetText( Msg.IFO_GUIDE_BOOST_TITLE );
		
		// Both lookups repeat every frame. FindChild returns null if the "Title" child is missing,
		// and the following GetComponent call would then throw.
		UISprite oBoostBtnSprite = m_pButtonList[(int)OperationMenuButton.BoostBtn].GetComponent<UISprite>();
		UILabel oBoostBtnLabel = m_pButtonList[(int)OperationMenuButton.BoostBtn].transform.FindChild( "Title" ).GetComponent<UILabel>();

		// While a boost runs, the title shows a time string built from the boost end time instead
		// of the fixed label.
		if( m_pBaseClass.IsBoost() == true )
		{
			// ブースト中なら文言を変える
			sSpriteName = "btn_0211";

			// The second argument comes from IsDispTimeSecond for the same end time, so
			// GlobalVariable decides whether seconds appear. The four false flags are passed
			// unchanged.
			sText = GlobalVariable.Instance.GetTimeStr( m_pBaseClass.GetBoostEndTime(),
													     GlobalVariable.Instance.IsDispTimeSecond(m_pBaseClass.GetBoostEndTime()),
													     false, false, false, false);
		}

		// Label and sprite are assigned on every frame, so the boost title and sprite follow the
		// facility's boost state each frame while the mode passes the check above.
		oBoostBtnLabel.text = sText;
		oBoostBtnSprite.spriteName = sSpriteName;
	}

	///<summary>
	/// 初期化
	///</summary>
	public void Initialize()
	{
		// Must run before any other method. Every layout and Update index m_pButtonList and use
		// the cached widgets.
		MessageManager textCtrl = MessageManager.Instance;

		// GameObject.Find returns null when no active object matches the path, so the container
		// must exist and be active at this point. Otherwise reading .gameObject throws.
		GameObject btnParent = GameObject.Find( "UI/Camera/Anchor/Editor/OparationContainer/Oparation" ).gameObject;

		// Each slot is filled from a child of the container by name. A missing child makes
		// FindChild return null, and the .gameObject read then throws.
		m_pButtonList[(int)OperationMenuButton.CrystalBtn] = btnParent.transform.FindChild( "CrystalBtn" ).gameObject;
		m_pButtonList[(int)OperationMenuButton.InfoBtn] = btnParent.transform.FindChild( "InfoBtn" ).gameObject;
		m_pButtonList[(int)OperationMenuButton.NoBtn] = btnParent.transform.FindChild( "NoBtn" ).gameObject;
		m_pButtonList[(int)OperationMenuButton.OnBtn] = btnParent.transform.FindChild( "OnBtn" ).gameObject;
		m_pButtonList[(int)OperationMenuButton.UpgradeBtn] = btnParent.transform.FindChild( "UpgradeBtn" ).gameObject;
		m_pButtonList[(int)OperationMenuButton.ManaCollectionBtn] = btnParent.transform.FindChild( "ManaCollectionBtn" ).gameObject;
		m_pButtonList[(int)OperationMenuButton.GoldCollectionBtn] = btnParent.transform.FindChild( "GoldCollectionBtn" ).gameObject;
		m_pButtonList[(int)OperationMenuButton.LaboBtn] = btnParent.transform.FindChild( "LaboBtn" ).gameObject;
		m_pButtonList[(int)OperationMenuButton.EmployBtn] = btnParent.transform.FindChild( "EmployBtn" ).gameObject;
		m_pButtonList[(int)OperationMenuButton.MagicBtn] = btnParent.transform.FindChild( "MagicBtn" ).gameObject;
		//マジックモードと重複したので、バグ回避
		m_pButtonList[(int)OperationMenuButton.EraseBtn] = btnParent.transform.FindChild( "NoBtn" ).gameObject;
		m_pButtonList[(int)OperationMenuButton.TurnBtn] = btnParent.transform.FindChild( "TurnBtn" ).gameObject;
		m_pButtonList[(int)OperationMenuButton.HeroBtn] = btnParent.transform.FindChild( "HeroBtn" ).gameObject;
		m_pButtonList[(int)OperationMenuButton.HeroUpBtn] = btnParent.transform.FindChild( "HeroUpBtn" ).gameObject;
		// The DebugEraseBtn slot, not EraseBtn, gets the child actually named "EraseBtn".
		m_pButtonList[(int)OperationMenuButton.DebugEraseBtn] = btnParent.transform.FindChild( "EraseBtn" ).gameObject;
		m_pButtonList[(int)OperationMenuButton.BoostBtn] = btnParent.transform.FindChild( "BoostBtn" ).gameObject;
		m_pButtonList[(int)OperationMenuButton.StairsBtn] = btnParent.transform.FindChild( "StairsBtn" ).gameObject;
		m_pButtonList[(int)OperationMenuButton.TrapBtn] = btnParent.transform.FindChild( "TrapBtn" ).gameObject;
		m_pButtonList[(int)OperationMenuButton.TrapAllBtn] = btnParent.transform.FindChild( "TrapAllBtn" ).gameObject;
		// Fetched like the others so layouts can show it, then hidden at the end of Initialize.
		m_pButtonList[(int)OperationMenuButton.StorageBtn] = btnParent.transform.FindChild( "StorageBtn" ).gameObject;			// 非表示
		m_pButtonList[(int)OperationMenuButton.RemovalBtn] = btnParent.transform.FindChild( "RemovalBtn" ).gameObject;

		//クリスタルボタン
		( ( UILabel )m_pButtonList[(int)OperationMenuButton.CrystalBtn].transform.FindChild( "Title" ).GetComponent<UILabel>() ).text = textCtrl.GetText( Msg.IFO_GUIDE_CRYSTAL_TITLE );
		//情報ボタン
		( ( UILabel )m_pButtonList[(int)OperationMenuButton.InfoBtn].transform.FindChild( "Title" ).GetComponent<UILabel>() ).text = textCtrl.GetText( Msg.IFO_GUIDE_INFO_TITLE );
		//作成キャンセルボタン
		( ( UILabel )m_pButtonList[(int)OperationMenuButton.NoBtn].transform.FindChild( "Title" ).GetComponent<UILabel>() ).text = textCtrl.GetText( Msg.IFO_GUIDE_NO_TITLE );	
		//作成決定ボタン
		( ( UILabel )m_pButtonList[(int)OperationMenuButton.OnBtn].transform.FindChild( "Title" ).GetComponent<UILabel>() ).text = textCtrl.GetText( Msg.IFO_GUIDE_OK_TITLE );
		//アップグレードボタン
		( ( UILabel )m_pButtonList[(int)OperationMenuButton.UpgradeBtn].transform.FindChild( "Title" ).GetComponent<UILabel>() ).text = textCtrl.GetText( Msg.IFO_GUIDE_UPGRADE_TITLE );
		( ( UILabel )m_pButtonList[(int)OperationMenuButton.UpgradeBtn].transform.FindChild( "Label" ).GetComponent<UILabel>() ).text = textCtrl.GetText( Msg.IFO_COMING_SOON );
		//マナ集めボタン
		( ( UILabel )m_pButtonList[(int)OperationMenuButton.ManaCollectionBtn].transform.FindChild( "Title" ).GetComponent<UILabel>() ).text = textCtrl.GetText( Msg.IFO_GUIDE_MANA_TITLE );
		//ゴールド集めボタン
		( ( UILabel )m_pButtonList[(int)OperationMenuButton.GoldCollectionBtn].transform.FindChild( "Title" ).GetComponent<UILabel>() ).text = textCtrl.GetText( Msg.IFO_GUIDE_GOLD_TITLE );
		//ラボボタン
		( ( UILabel )m_pButtonList[(int)OperationMenuButton.LaboBtn].transform.FindChild( "Title" ).GetComponent<UILabel>() ).text = textCtrl.GetText( Msg.IFO_GUIDE_LABO_TITLE );
		//雇用ボタン
		( ( UILabel )m_pButtonList[(int)OperationMenuButton.EmployBtn].transform.FindChild( "Title" ).GetComponent<UILabel>() ).text = textCtrl.GetText( Msg.IFO_GUIDE_EMPLOY_TITLE );
		//魔法ボタン
		( ( UILabel )m_pButtonList[(int)OperationMenuButton.MagicBtn].transform.FindChild( "Title" ).GetComponent<UILabel>() ).text = textCtrl.GetText( Msg.IFO_GUIDE_MAGIC_TITLE );
		//消さないボタン
		( ( UILabel )m_pButtonList[(int)OperationMenuButton.EraseBtn].transform.FindChild( "Title" ).GetComponent<UILabel>() ).text = textCtrl.GetText( Msg.IFO_GUIDE_NO_TITLE );
		//回転ボタン
		( ( UILabel )m_pButtonList[(int)OperationMenuButton.TurnBtn].transform.FindChild( "Title" ).GetComponent<UILabel>() ).text = textCtrl.GetText( Msg.IFO_GUIDE_TURN_TITLE );
		//ヒーローボタン
		( ( UILabel )m_pButtonList[(int)OperationMenuButton.HeroBtn].transform.FindChild( "Title" ).GetComponent<UILabel>() ).text = textCtrl.GetText( Msg.IFO_GUIDE_HERO_TITLE );
		//ヒーロー拠点アップグレードボタン
		( ( UILabel )m_pButtonList[(int)OperationMenuButton.HeroUpBtn].transform.FindChild( "Title" ).GetComponent<UILabel>() ).text = textCtrl.GetText( Msg.IFO_GUIDE_HERO_UPGRADE_TITLE );

		//ブーストボタン
		m_pButtonList[(int)OperationMenuButton.BoostBtn].transform.FindChild( "Title" ).GetComponent<UILabel>().text = textCtrl.GetText( Msg.IFO_GUIDE_BOOST_TITLE );
		//階段置きかえ
		( ( UILabel )m_pButtonList[(int)OperationMenuButton.StairsBtn].transform.FindChild( "Title" ).GetComponent<UILabel>() ).text = textCtrl.GetText( Msg.IFO_GUIDE_STAIRS_TITLE );
		//トラップ
		( ( UILabel )m_pButtonList[(int)OperationMenuButton.TrapBtn].transform.FindChild( "Title" ).GetComponent<UILabel>() ).text = textCtrl.GetText( Msg.IFO_GUIDE_TRAP_TITLE );
		//トラップ全壊
		( ( UILabel )m_pButtonList[(int)OperationMenuButton.TrapAllBtn].transform.FindChild( "Title" ).GetComponent<UILabel>() ).text = textCtrl.GetText( Msg.IFO_GUIDE_TRAP_ALL_TITLE );
		//収納
		( ( UILabel )m_pButtonList[(int)OperationMenuButton.StorageBtn].transform.FindChild( "Title" ).GetComponent<UILabel>() ).text = textCtrl.GetText( Msg.IFO_STORAGE_NAME );
		//撤去
		( ( UILabel )m_pButtonList[(int)OperationMenuButton.RemovalBtn].transform.FindChild( "Title" ).GetComponent<UILabel>() ).text = textCtrl.GetText( Msg.IFO_GUIDE_REMOVAL_TITLE );

		// The window is found under the button container. Its width is the only property the
		// layouts change.
		GameObject windowParent = btnParent.transform.FindChild( "Window" ).gameObject;
		m_pWindowWidget = windowParent.GetComponent<UIWidget>();
		// Found under this component's own transform, not under the button container, so this
		// object needs a "FacilityName" child.
		m_pFacilityLabel = transform.FindChild( "FacilityName" ).GetComponent<UILabel>();
		m_pFacilityLabel.text = string.Empty;

		// The menu starts with the storage button hidden. A layout with storage true is the only
		// thing that shows it again.
		m_pButtonList[(int)OperationMenuButton.StorageBtn].SetActive( false );

	}


	///<summary>
	/// 施設名設定
	///</summary>
	public void SetFacilityName( FacilityBaseClass pBaseClass )
	{
		// A null facility blanks the label and ends the call before any item lookup.
		if( pBaseClass == null )
		{
			m_pFacilityLabel.text = string.Empty;
			return;
		}

		// 施設名
		FacilityType eType = pBaseClass.GetFacilityType();

		// Both staircase variants are looked up as a plain Block, so they share the block's
		// display name.
		if( ( eType == FacilityType.BlockStaircaseL ) || ( eType == FacilityType.BlockStaircaseR ) )
		{
			// 階段置き換えボタンにされていたので施設タイプを調整
			eType = FacilityType.Block;
		}

		// The right wall is looked up as the left wall, so both sides show one name.
		if( eType == FacilityType.Wall_R )
		{
			// 木製壁左右は同じにする
			eType = FacilityType.Wall_L;
		}

		// The result is used without a null check, so eType must have an entry in
		// FacilityItemManager.
		FacilityItem pItem = FacilityItemManager.Instance.GetItem( eType );

		// メッセージ
		string sMessage	= MessageManager.Instance.GetText( Msg.IFO_LEVEL_NAME );

		// Shows the level one-based in full-width parentheses. For example, a facility with
		// GetLevel() == 0 shows its name followed by "（", the level text, "1" and "）".
		m_pFacilityLabel.text = pItem.GetName() + "（" + sMessage + ( pBaseClass.GetLevel() + 1 ) + "）";
	}

	//----------------------------------------------------------------
	//! @brief	置き換えボタンの状態設定
	// 
	//! @param	[in]	bFlag	true:advance / false:no
	//	
	//! @return	void
	//----------------------------------------------------------------
	public void SetStairsBtn( bool bFlag )
	{
		// The first name is the usable look. The second, set below, is the disabled look.
		string sSpriteName = "btn_0218";
		UISprite oSprite = m_pButtonList[(int)OperationMenuButton.StairsBtn].GetComponent<UISprite>();

		// ラボ説明チュートリアル中
		if(TutorialManager.Instance.GetNowParam() == TutorialParam.SAKABA_ETC_PLACE)
		{
			// During the SAKABA_ETC_PLACE tutorial step the caller's value is ignored and the
			// button is forced to its disabled state.
			bFlag = false;
		}

		if( bFlag == false )
		{
			sSpriteName = "btn_0219";
		}

		// The stored flag is the value after the override, so IsStairsBtn reports false during
		// that tutorial step even if true was passed in.
		m_bStairsBtn = bFlag;
		oSprite.spriteName = sSpriteName;
	}

	/// <summary>
	/// Returns the state last set by SetStairsBtn, or true if it was never called.
	/// </summary>
	public bool IsStairsBtn()
	{
		return m_bStairsBtn;
	}

	///<summary>
	/// モード取得
	///</summary>
	public OperationMenuMode GetModeType()
	{
		// Reports the mode of the last _SetMenuMode call. The tutorial overload does not change
		// it.
		return m_eType;
	}

	///<summary>
	/// モード設定
	///</summary>
	public void SetMenuMode( FacilityBaseClass pBaseClass )
	{
		// 操作メニューモードを設定
		OperationMenuMode eType = pBaseClass.GetOperationMenuMode();
		// An incomplete facility is treated as upgrading, so the layout shows the in-progress
		// buttons. Storage facilities get the extra storage button. pBaseClass must not be null,
		// because GetOperationMenuMode is called on it first.
		_SetMenuMode( eType,
					  pBaseClass.IsCompleteData() == false,
					  pBaseClass.IsStorageType() );	// 倉庫系かどうか
		// Stored after the layout is built and before the branches below. The Employ branch reads
		// this field, so it must be set before that branch runs.
		m_pBaseClass = pBaseClass;

		// The mana and boosted-mana modes share one collection-button sprite rule.
		if( ( eType == OperationMenuMode.ManaCollection )
		||  ( eType == OperationMenuMode.BoostMana ) )
		{
			UISprite pSprite = m_pButtonList[(int)OperationMenuButton.ManaCollectionBtn].GetComponent<UISprite>();
			// A facility that reports one of these modes must be a ManaPompClass, or this cast
			// throws InvalidCastException.
			ManaPompClass pClass = ( ManaPompClass )pBaseClass;
			pSprite.spriteName = "btn_0058";

			// The first sprite is set unconditionally and replaced only when IsGetMana is false,
			// so the collect button's look follows whether mana can be collected now.
			if( pClass.IsGetMana() == false )
			{
				pSprite.spriteName = "btn_0060";
			}
		}
		else
		if( ( eType == OperationMenuMode.GoldCollection )
		||  ( eType == OperationMenuMode.BoostGold ) )
		{
			// The same pattern for gold: a facility in a gold mode must be a GoldPompClass, or the
			// cast on the next line throws.
			UISprite pSprite = m_pButtonList[(int)OperationMenuButton.GoldCollectionBtn].GetComponent<UISprite>();
			GoldPompClass pClass = ( GoldPompClass )pBaseClass;
			pSprite.spriteName = "btn_0062";

			// When IsGetGold is false, the sprite switches to the second name, the same way as in
			// the mana branch.
			if( pClass.IsGetGold() == false )
			{
				pSprite.spriteName = "btn_0064";
			}
		}
		else
		if( ( eType == OperationMenuMode.Employ )
		||  ( eType == OperationMenuMode.BoostInn ) )
		{
			// The title is first reset to the employ text, so a guard-camp title set for an
			// earlier facility does not stay on a different facility.
			UILabel pLabel = m_pButtonList[(int)OperationMenuButton.EmployBtn].transform.FindChild( "Title" ).GetComponent<UILabel>();
			pLabel.text = MessageManager.Instance.GetText( Msg.IFO_GUIDE_EMPLOY_TITLE );

			// m_pBaseClass was assigned just above and equals pBaseClass here.
			if( m_pBaseClass.GetFacilityType() == FacilityType.GuardCamp )
			{
				// 警備キャンプの場合表示する文字を変える
				pLabel.text = MessageManager.Instance.GetText( Msg.IFO_GUIDE_CAMP_TITLE );
			}
		}

		// 拠点タイプ
		if( pBaseClass.IsCompleteData() )
		{
			//-----------------------------------------------------------------
			// アップグレードボタン
			//-----------------------------------------------------------------

			// ラベル
			GameObject	pLabel	 = m_pButtonList[(int)OperationMenuButton.UpgradeBtn].gameObject.transform.FindChild( "Label" ).gameObject;

			// スプライト
			UISprite	 sprite = m_pButtonList[(int)OperationMenuButton.UpgradeBtn].GetComponent<UISprite>();

			// 施設アイテムを取得
			FacilityItem pItem = FacilityItemManager.Instance.GetItem( pBaseClass.GetFacilityType() );

			// 現在のレベル + 1
			int iLevel = pBaseClass.GetLevel() + 1;

			// 最大レベルの取得
			int iMaxLevel =  pItem.GetMaxLevel();

			// 通常時表示
			pLabel.SetActive( false );
			// Resets the upgrade button to its normal look and hides the coming-soon label,
			// clearing state left by a previous facility. The block runs only for complete
			// facilities. Incomplete ones use the upgrade branches of _SetMenuMode, and none of
			// those branches shows UpgradeBtn.
			sprite.spriteName = "btn_0019";

			// 最大レベルに達している場合
			if( iMaxLevel <= iLevel )
			{
				// 未実装表示
				pLabel.SetActive( true );
				// Reached when the next level (GetLevel() + 1) is at or above GetMaxLevel. For
				// example, level 4 with max 5 gives 5 <= 5, so the label shows; level 3 gives 4 <
				// 5, so the normal look stays.
				sprite.spriteName = "btn_0021";
			}
		}

		// 倉庫系なら「収納ボタン」もオンにする
		if( pBaseClass.IsStorageType() )
		{
			// The sprite changes even when the current layout does not show the storage button,
			// because some modes ignore the storage flag.
			UISprite pSprite = m_pButtonList[(int)OperationMenuButton.StorageBtn].GetComponent<UISprite>();
			pSprite.spriteName = "btn_0238";

			// 溢れてない場合は押せないように
			if( ( pBaseClass.IsStorageDisp() == false )
			||  ( pBaseClass.IsCompleteData() == false ) )
			{
				// The disabled look is used when IsStorageDisp is false or the facility is still
				// incomplete.
				pSprite.spriteName = "btn_0239";
			}
		}
	}

	///<summary>
	/// モード設定
	///</summary>
	public void SetMenuMode( OperationMenuMode eType )
	{
		// Always lays out as a complete, non-storage facility. Facility sprites and m_pBaseClass
		// are left as they are.
		_SetMenuMode( eType, false, false );
	}

	///<summary>
	/// モード設定
	///</summary>
	private void _SetMenuMode( OperationMenuMode _eType, bool upgrade, bool storage )
	{
		// Every button in every layout sits on this local y. Only x changes between layouts.
		int bottomY = -242;

		// The mode is recorded before the layout, so GetModeType and Update see it even for a mode
		// the switch does not handle.
		m_eType = _eType;

		// 一旦全て非アクティブ
		for( int iCount = 0; iCount < (int)OperationMenuButton.Max; ++iCount )
		{
			// Hiding everything first means each case only has to show its own buttons. EraseBtn
			// and NoBtn share an object, so that object is hidden twice.
			GameObject pButton = m_pButtonList[iCount];
			pButton.SetActive( false );
		}

		// Destroy is deferred until the end of the frame, so the field is cleared right away to
		// keep later code in this call from using the old arrow.
		if( m_pYajirushiModel != null )
		{
			Destroy( m_pYajirushiModel );
		}
		m_pYajirushiModel = null;

		// 各モードによってアクティブを変更
		int iButtonCount = 0;

		// Buttons sit about 140 apart and are centred near x = -3. Two buttons go at ±70.5; three
		// at -143, -3, 137; four at ±70.5 and ±210.5; five from -283 to 277; six from -350.5 to
		// 350.5. The storage button always takes the leftmost slot and shifts the rest right. A
		// mode with no case, and None, shows nothing and leaves a width of 0.
		switch( _eType )
		{
		// The complete layout shows info and upgrade. The in-progress layout shows info, cancel
		// and crystal instead. Storage adds one button on the left in both.
		case OperationMenuMode.Default:		//デフォルトモード
			if( upgrade == false )
			{
				if( storage )
				{
					//収納ボタン
					GameObject Storagebutton = m_pButtonList[(int)OperationMenuButton.StorageBtn];
					Storagebutton.SetActive( true );
					Storagebutton.transform.localPosition = new Vector3( -143 , bottomY, 0 );
					++iButtonCount;
				}

				//情報ボタン
				GameObject Infobutton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				Infobutton.SetActive( true );
				// Without storage there are two buttons at ±70.5. With storage there are three,
				// and info moves to -3 between storage at -143 and upgrade at 137.
				Infobutton.transform.localPosition = new Vector3( storage ? -3 : -70.5f, bottomY, 0 );
				++iButtonCount;

				//アップグレードボタン
				GameObject Upgradebutton = m_pButtonList[(int)OperationMenuButton.UpgradeBtn];
				Upgradebutton.SetActive( true );
				Upgradebutton.transform.localPosition = new Vector3( storage ? 137 : 70.5f, bottomY, 0 );
				++iButtonCount;
			}
			else
			{
				if( storage )
				{
					//収納ボタン
					GameObject Storagebutton = m_pButtonList[(int)OperationMenuButton.StorageBtn];
					Storagebutton.SetActive( true );
					Storagebutton.transform.localPosition = new Vector3( -210 , bottomY, 0 );
					++iButtonCount;
				}

				//情報ボタン
				GameObject Infobutton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				Infobutton.SetActive( true );
				// Without storage there are three buttons at -143, -3, 137. With storage there are
				// four at -210, -70.5, 70.5, 210.
				Infobutton.transform.localPosition = new Vector3( storage ? -70.5f : -143, bottomY, 0 );
				++iButtonCount;

				//キャンセルボタン
				GameObject Nobutton = m_pButtonList[(int)OperationMenuButton.NoBtn];
				Nobutton.SetActive( true );
				Nobutton.transform.localPosition = new Vector3( storage ? 70.5f : -3, bottomY, 0 );
				++iButtonCount;

				//クリスタルボタン
				GameObject Crystalbutton = m_pButtonList[(int)OperationMenuButton.CrystalBtn];
				Crystalbutton.SetActive( true );
				Crystalbutton.transform.localPosition = new Vector3( storage ? 210 : 137, bottomY, 0 );
				++iButtonCount;
			}
			break;

		// The upgrade and storage flags are ignored: cancel on the left and confirm on the right
		// give a two-button row 280 wide.
		case OperationMenuMode.Create:				//建造モード
			//キャンセルボタン
			GameObject CreateNoButton = m_pButtonList[(int)OperationMenuButton.NoBtn];
			CreateNoButton.SetActive( true );
			CreateNoButton.transform.localPosition = new Vector3( -70.5f, bottomY, 0 );
			++iButtonCount;

			//提出ボタン
			GameObject CreateOnButton = m_pButtonList[(int)OperationMenuButton.OnBtn];
			CreateOnButton.SetActive( true );
			CreateOnButton.transform.localPosition = new Vector3( 70.5f, bottomY, 0 );
			++iButtonCount;
			break;

		// Adds the stairs-swap button to the right of cancel and confirm, giving three buttons and
		// a width of 420. The flags are ignored here too.
		case OperationMenuMode.CreateStairs:				//階段配置可能建造モード
			//キャンセルボタン
			m_pButtonList[(int)OperationMenuButton.NoBtn].SetActive( true );
			m_pButtonList[(int)OperationMenuButton.NoBtn].transform.localPosition 
																= new Vector3( -143, bottomY, 0 );
			++iButtonCount;
			
			//提出ボタン
			m_pButtonList[(int)OperationMenuButton.OnBtn].SetActive( true );
			m_pButtonList[(int)OperationMenuButton.OnBtn].transform.localPosition 
																= new Vector3( -3, bottomY, 0 );
			++iButtonCount;
			
			//階段置き換えボタン
			m_pButtonList[(int)OperationMenuButton.StairsBtn].SetActive( true );
			m_pButtonList[(int)OperationMenuButton.StairsBtn].transform.localPosition 
																	 = new Vector3( 137, bottomY, 0 );
			++iButtonCount;
			break;

		// Storage is ignored in this mode, so both variants always have exactly three buttons
		// (width 420).
		case OperationMenuMode.ManaCollection:		//マナ集めモード
			if( upgrade == false )
			{
				//情報ボタン
				GameObject ManaInfobutton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				ManaInfobutton.SetActive( true );
				ManaInfobutton.transform.localPosition = new Vector3( -143, bottomY, 0 );
				++iButtonCount;
			
				//アップグレードボタン
				GameObject ManaUpgradebutton = m_pButtonList[(int)OperationMenuButton.UpgradeBtn];
				ManaUpgradebutton.SetActive( true );
				ManaUpgradebutton.transform.localPosition = new Vector3( -3, bottomY, 0 );
				++iButtonCount;
			
				//マナ集めボタン
				GameObject ManaCollectionbutton = m_pButtonList[(int)OperationMenuButton.ManaCollectionBtn];
				ManaCollectionbutton.SetActive( true );
				ManaCollectionbutton.transform.localPosition = new Vector3( 137, bottomY, 0 );
				++iButtonCount;
			}
			else
			{
				//情報ボタン
				m_pButtonList[(int)OperationMenuButton.InfoBtn].SetActive( true );
				m_pButtonList[(int)OperationMenuButton.InfoBtn].transform.localPosition
																			 = new Vector3( -143, bottomY, 0 );
				++iButtonCount;
				
				//キャンセルボタン
				m_pButtonList[(int)OperationMenuButton.NoBtn].SetActive( true );
				m_pButtonList[(int)OperationMenuButton.NoBtn].transform.localPosition
																			 = new Vector3( -3, bottomY, 0 );
				++iButtonCount;
				
				//クリスタルボタン
				m_pButtonList[(int)OperationMenuButton.CrystalBtn].SetActive( true );
				m_pButtonList[(int)OperationMenuButton.CrystalBtn].transform.localPosition
																			 = new Vector3( 137, bottomY, 0 );
				++iButtonCount;
			}
			break;

		// Gold collection mirrors the mana layout: three buttons either way, and the storage flag
		// has no effect.
		case OperationMenuMode.GoldCollection:		//ゴールド集めモード
			if( upgrade == false )
			{
				//情報ボタン
				GameObject GoldInfoButton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				GoldInfoButton.SetActive( true );
				GoldInfoButton.transform.localPosition = new Vector3( -143, bottomY, 0 );
				++iButtonCount;
			
				//アップグレードボタン
				GameObject GoldUpgradebutton = m_pButtonList[(int)OperationMenuButton.UpgradeBtn];
				GoldUpgradebutton.SetActive( true );
				GoldUpgradebutton.transform.localPosition = new Vector3( -3, bottomY, 0 );
				++iButtonCount;
			
				//ゴールド集めボタン
				GameObject GoldCollectionbutton = m_pButtonList[(int)OperationMenuButton.GoldCollectionBtn];
				GoldCollectionbutton.SetActive( true );
				GoldCollectionbutton.transform.localPosition = new Vector3( 137, bottomY, 0 );
				++iButtonCount;
			}
			else
			{
				//情報ボタn
				GameObject GoldInfoButton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				GoldInfoButton.SetActive( true );
				GoldInfoButton.transform.localPosition = new Vector3( -143, bottomY, 0 );
				++iButtonCount;

				//キャンセルボタン
				GameObject GoldNoButton = m_pButtonList[(int)OperationMenuButton.NoBtn];
				GoldNoButton.SetActive( true );
				GoldNoButton.transform.localPosition = new Vector3( -3, bottomY, 0 );
				++iButtonCount;

				//クリスタルボタン
				GameObject GoldCrystalButton = m_pButtonList[(int)OperationMenuButton.CrystalBtn];
				GoldCrystalButton.SetActive( true );
				GoldCrystalButton.transform.localPosition = new Vector3( 137, bottomY, 0 );
				++iButtonCount;
			}
			break;

		// The complete layout ends with the lab button. The in-progress layout ends with cancel
		// and crystal. Storage puts a fourth button at -210.5 and shifts the others by 72.5.
		case OperationMenuMode.Labo:					//ラボモード
			if( upgrade == false )
			{
				if( storage )
				{
					//収納ボタン
					GameObject Storagebutton = m_pButtonList[(int)OperationMenuButton.StorageBtn];
					Storagebutton.SetActive( true );
					Storagebutton.transform.localPosition = new Vector3( -210.5f , bottomY, 0 );
					++iButtonCount;
				}

				//情報ボタン
				GameObject Infobutton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				Infobutton.SetActive( true );
				Infobutton.transform.localPosition = new Vector3( storage ? -70.5f : -143, bottomY, 0 );
				++iButtonCount;
			
				//アップグレードボタン
				GameObject Upgradebutton = m_pButtonList[(int)OperationMenuButton.UpgradeBtn];
				Upgradebutton.SetActive( true );
				Upgradebutton.transform.localPosition = new Vector3( storage ? 70.5f : -3, bottomY, 0 );
				++iButtonCount;
			
				//ラボボタン
				GameObject Labobutton = m_pButtonList[(int)OperationMenuButton.LaboBtn];
				Labobutton.SetActive( true );
				Labobutton.transform.localPosition = new Vector3( storage ? 210.5f : 137, bottomY, 0 );
				++iButtonCount;
			}
			else
			{
				//収納ボタン
				if( storage )
				{
					GameObject Storagebutton = m_pButtonList[(int)OperationMenuButton.StorageBtn];
					Storagebutton.SetActive( true );
					Storagebutton.transform.localPosition = new Vector3( -210.5f , bottomY, 0 );
					++iButtonCount;
				}

				//情報ボタン
				GameObject Infobutton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				Infobutton.SetActive( true );
				Infobutton.transform.localPosition = new Vector3( storage ? -70.5f : -143, bottomY, 0 );
				++iButtonCount;

				//キャンセルボタン
				GameObject Nobutton = m_pButtonList[(int)OperationMenuButton.NoBtn];
				Nobutton.SetActive( true );
				Nobutton.transform.localPosition = new Vector3( storage ? 70.5f : -3, bottomY, 0 );
				++iButtonCount;

				//クリスタルボタン
				GameObject Crystalbutton = m_pButtonList[(int)OperationMenuButton.CrystalBtn];
				Crystalbutton.SetActive( true );
				Crystalbutton.transform.localPosition = new Vector3( storage ? 210.5f : 137, bottomY, 0 );
				++iButtonCount;
			}
			break;

		// There is only a complete-facility branch. With upgrade true no button is shown and the
		// window width becomes 0.
		case OperationMenuMode.LaboCansel:			//ラボ研究キャンセルモード
			if( upgrade == false )
			{
				if( storage )
				{
					//収納ボタン
					GameObject Storagebutton = m_pButtonList[(int)OperationMenuButton.StorageBtn];
					Storagebutton.SetActive( true );
					Storagebutton.transform.localPosition = new Vector3( -210.5f , bottomY, 0 );
					++iButtonCount;
				}

				//情報ボタン
				GameObject Infobutton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				Infobutton.SetActive( true );
				Infobutton.transform.localPosition = new Vector3( storage ? -70.5f : -143, bottomY, 0 );
				++iButtonCount;

				//キャンセルボタン
				GameObject Nobutton = m_pButtonList[(int)OperationMenuButton.NoBtn];
				Nobutton.SetActive( true );
				Nobutton.transform.localPosition = new Vector3( storage ? 70.5f : -3, bottomY, 0 );
				++iButtonCount;

				//クリスタルボタン
				GameObject Crystalbutton = m_pButtonList[(int)OperationMenuButton.CrystalBtn];
				Crystalbutton.SetActive( true );
				Crystalbutton.transform.localPosition = new Vector3( storage ? 210.5f : 137, bottomY, 0 );
				++iButtonCount;
			}
			break;

		// The same shape as the lab layout, with the employ button in the rightmost slot.
		case OperationMenuMode.Employ:				//雇用モード
			if( upgrade == false )
			{
				if( storage )
				{
					//収納ボタン
					GameObject Storagebutton = m_pButtonList[(int)OperationMenuButton.StorageBtn];
					Storagebutton.SetActive( true );
					Storagebutton.transform.localPosition = new Vector3( -210.5f , bottomY, 0 );
					++iButtonCount;
				}

				//情報ボタン
				GameObject Infobutton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				Infobutton.SetActive( true );
				Infobutton.transform.localPosition = new Vector3( storage ? -70.5f : -143, bottomY, 0 );
				++iButtonCount;
			
				//アップグレードボタン
				GameObject Upgradebutton = m_pButtonList[(int)OperationMenuButton.UpgradeBtn];
				Upgradebutton.SetActive( true );
				Upgradebutton.transform.localPosition = new Vector3( storage ? 70.5f : -3, bottomY, 0 );
				++iButtonCount;

				//雇用ボタン
				GameObject Employbutton = m_pButtonList[(int)OperationMenuButton.EmployBtn];
				Employbutton.SetActive( true );
				Employbutton.transform.localPosition = new Vector3( storage ? 210.5f : 137, bottomY, 0 );
				++iButtonCount;
			}
			else
			{
				// 収納ボタン
				if( storage )
				{
					GameObject Storagebutton = m_pButtonList[(int)OperationMenuButton.StorageBtn];
					Storagebutton.SetActive( true );
					Storagebutton.transform.localPosition = new Vector3( -210.5f , bottomY, 0 );
					++iButtonCount;
				}

				//情報ボタン
				GameObject Infobutton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				Infobutton.SetActive( true );
				Infobutton.transform.localPosition = new Vector3( storage ? -70.5f : -143, bottomY, 0 );
				++iButtonCount;
			
				//キャンセルボタン
				GameObject Nobutton = m_pButtonList[(int)OperationMenuButton.NoBtn];
				Nobutton.SetActive( true );
				Nobutton.transform.localPosition = new Vector3( storage ? 70.5f : -3, bottomY, 0 );
				++iButtonCount;
				
				//クリスタルボタン
				GameObject Crystalbutton = m_pButtonList[(int)OperationMenuButton.CrystalBtn];
				Crystalbutton.SetActive( true );
				Crystalbutton.transform.localPosition = new Vector3( storage ? 210.5f : 137, bottomY, 0 );
				++iButtonCount;
			}
			break;

		// The same shape as the lab layout, with the magic button in the rightmost slot.
		case OperationMenuMode.Magic:					//魔法モード
			if( upgrade == false )
			{
				if( storage )
				{
					//収納ボタン
					GameObject Storagebutton = m_pButtonList[(int)OperationMenuButton.StorageBtn];
					Storagebutton.SetActive( true );
					Storagebutton.transform.localPosition = new Vector3( -210.5f , bottomY, 0 );
					++iButtonCount;
				}

				//情報ボタン
				GameObject Infobutton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				Infobutton.SetActive( true );
				Infobutton.transform.localPosition = new Vector3( storage ? -70.5f : -143, bottomY, 0 );
				++iButtonCount;
			
				//アップグレードボタン
				GameObject Upgradebutton = m_pButtonList[(int)OperationMenuButton.UpgradeBtn];
				Upgradebutton.SetActive( true );
				Upgradebutton.transform.localPosition = new Vector3( storage ? 70.5f : -3, bottomY, 0 );
				++iButtonCount;
			
				//魔法ボタン
				GameObject Magicbutton = m_pButtonList[(int)OperationMenuButton.MagicBtn];
				Magicbutton.SetActive( true );
				Magicbutton.transform.localPosition = new Vector3( storage ? 210.5f : 137, bottomY, 0 );
				++iButtonCount;
			}
			else
			{
				//収納ボタン
				if( storage )
				{
					GameObject Storagebutton = m_pButtonList[(int)OperationMenuButton.StorageBtn];
					Storagebutton.SetActive( true );
					Storagebutton.transform.localPosition = new Vector3( -210.5f , bottomY, 0 );
					++iButtonCount;
				}

				//情報ボタン
				GameObject Infobutton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				Infobutton.SetActive( true );
				Infobutton.transform.localPosition = new Vector3( storage ? -70.5f : -143, bottomY, 0 );
				++iButtonCount;
			
				//キャンセルボタン
				GameObject Nobutton = m_pButtonList[(int)OperationMenuButton.NoBtn];
				Nobutton.SetActive( true );
				Nobutton.transform.localPosition = new Vector3( storage ? 70.5f : -3, bottomY, 0 );
				++iButtonCount;
			
				//クリスタルボタン
				GameObject Crystalbutton = m_pButtonList[(int)OperationMenuButton.CrystalBtn];
				Crystalbutton.SetActive( true );
				Crystalbutton.transform.localPosition = new Vector3( storage ? 210.5f : 137, bottomY, 0 );
				++iButtonCount;
			}
			break;

		// One centred info button, width 140. The flags are ignored.
		case OperationMenuMode.InfoOnly:				//情報ボタンのみモード
			//情報ボタン
			m_pButtonList[(int)OperationMenuButton.InfoBtn].SetActive( true );
			m_pButtonList[(int)OperationMenuButton.InfoBtn].transform.localPosition
																			= new Vector3( -3, bottomY, 0 );
			++iButtonCount;
			break;

		// Uses the NoBtn slot, which is the same object as the EraseBtn slot, centred alone.
		case OperationMenuMode.Erase:			//消さないモード
			//消さないボタン
			m_pButtonList[(int)OperationMenuButton.NoBtn].SetActive( true );
			m_pButtonList[(int)OperationMenuButton.NoBtn].transform.localPosition
																		= new Vector3( -3, bottomY, 0 );
			++iButtonCount;
			break;

		// The complete layout puts the turn button after upgrade.
		case OperationMenuMode.Turn:				//回転モード
			if( upgrade == false )
			{
				if( storage )
				{
					//収納ボタン
					GameObject Storagebutton = m_pButtonList[(int)OperationMenuButton.StorageBtn];
					Storagebutton.SetActive( true );
					Storagebutton.transform.localPosition = new Vector3( -210.5f , bottomY, 0 );
					++iButtonCount;
				}

				//情報ボタン
				GameObject Infobutton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				Infobutton.SetActive( true );
				Infobutton.transform.localPosition = new Vector3( storage ? -70.5f : -143, bottomY, 0 );
				++iButtonCount;
			
				//アップグレードボタン
				GameObject Upgradebutton = m_pButtonList[(int)OperationMenuButton.UpgradeBtn];
				Upgradebutton.SetActive( true );
				Upgradebutton.transform.localPosition = new Vector3( storage ? 70.5f : -3, bottomY, 0 );
				++iButtonCount;
			
				//回転ボタン
				GameObject Turnbutton = m_pButtonList[(int)OperationMenuButton.TurnBtn];
				Turnbutton.SetActive( true );
				Turnbutton.transform.localPosition = new Vector3( storage ? 210.5f : 137, bottomY, 0 );
				++iButtonCount;
			}
			else
			{
				//収納ボタン
				if( storage )
				{
					GameObject Storagebutton = m_pButtonList[(int)OperationMenuButton.StorageBtn];
					Storagebutton.SetActive( true );
					Storagebutton.transform.localPosition = new Vector3( -283 , bottomY, 0 );
					++iButtonCount;
				}

				// The in-progress layout keeps the turn button as well, so there are five buttons
				// (width 700), or six with storage. The x values step by about 140 from -210 or
				// -283.
				GameObject Infobutton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				Infobutton.SetActive( true );
				Infobutton.transform.localPosition = new Vector3( storage ? -143 : -210, bottomY, 0 );
				++iButtonCount;
			
				GameObject Nobutton = m_pButtonList[(int)OperationMenuButton.NoBtn];
				Nobutton.SetActive( true );
				Nobutton.transform.localPosition = new Vector3( storage ? -3 : -70, bottomY, 0 );
				++iButtonCount;
			
				GameObject Crystalbutton = m_pButtonList[(int)OperationMenuButton.CrystalBtn];
				Crystalbutton.SetActive( true );
				Crystalbutton.transform.localPosition = new Vector3( storage ? 137 : 70, bottomY, 0 );
				++iButtonCount;
			
				GameObject Turnbutton = m_pButtonList[(int)OperationMenuButton.TurnBtn];
				Turnbutton.SetActive( true );
				Turnbutton.transform.localPosition = new Vector3( storage ? 277 : 210, bottomY, 0 );
				++iButtonCount;
			}
			break;

		// Only the turn button, centred, width 140.
		case OperationMenuMode.TurnOnly:				//回転ボタンのみモード
			m_pButtonList[(int)OperationMenuButton.TurnBtn].SetActive( true );
			m_pButtonList[(int)OperationMenuButton.TurnBtn].transform.localPosition
																	 = new Vector3( -3, bottomY, 0 );
			++iButtonCount;
			break;

		// The same three-button shapes as mana collection, with the hero button on the right.
		// Storage is ignored.
		case OperationMenuMode.Hero:					//ヒーローモード
			if( upgrade == false )
			{
				//情報ボタン
				GameObject Infobutton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				Infobutton.SetActive( true );
				Infobutton.transform.localPosition = new Vector3( -143, bottomY, 0 );
				++iButtonCount;
			
				//アップグレードボタン
				GameObject Upgradebutton = m_pButtonList[(int)OperationMenuButton.UpgradeBtn];
				Upgradebutton.SetActive( true );
				Upgradebutton.transform.localPosition = new Vector3( -3, bottomY, 0 );
				++iButtonCount;
			
				//ヒーローボタン
				GameObject Herobutton = m_pButtonList[(int)OperationMenuButton.HeroBtn];
				Herobutton.SetActive( true );
				Herobutton.transform.localPosition = new Vector3( 137, bottomY, 0 );
				++iButtonCount;
			}
			else
			{
				//情報ボタン
				GameObject Infobutton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				Infobutton.SetActive( true );
				Infobutton.transform.localPosition = new Vector3( -143, bottomY, 0 );
				++iButtonCount;
			
				//キャンセルボタン
				GameObject Nobutton = m_pButtonList[(int)OperationMenuButton.NoBtn];
				Nobutton.SetActive( true );
				Nobutton.transform.localPosition = new Vector3( -3, bottomY, 0 );
				++iButtonCount;
			
				//クリスタルボタン
				GameObject Crystalbutton = m_pButtonList[(int)OperationMenuButton.CrystalBtn];
				Crystalbutton.SetActive( true );
				Crystalbutton.transform.localPosition = new Vector3( 137, bottomY, 0 );
				++iButtonCount;
			}
			break;

		// The stairs-swap button takes the slot used by the mode-specific button in other layouts.
		// Storage shifts four buttons to -210, -70.5, 70.5, 210.
		case OperationMenuMode.BlockStairs:				//ブロック階段配置モード
			if( upgrade == false )
			{
				if( storage )
				{
					//収納ボタン
					GameObject Storagebutton = m_pButtonList[(int)OperationMenuButton.StorageBtn];
					Storagebutton.SetActive( true );
					Storagebutton.transform.localPosition = new Vector3( -210 , bottomY, 0 );
					++iButtonCount;
				}

				//情報ボタン
				GameObject Infobutton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				Infobutton.SetActive( true );
				Infobutton.transform.localPosition = new Vector3( storage ? -70.5f : -143, bottomY, 0 );
				++iButtonCount;
			
				//アップグレードボタン
				GameObject Upgradebutton = m_pButtonList[(int)OperationMenuButton.UpgradeBtn];
				Upgradebutton.SetActive( true );
				Upgradebutton.transform.localPosition = new Vector3( storage ? 70.5f : -3, bottomY, 0 );
				++iButtonCount;
			
				//ブロック階段変更ボタン
				GameObject BlockStairsbutton = m_pButtonList[(int)OperationMenuButton.StairsBtn];
				BlockStairsbutton.SetActive( true );
				BlockStairsbutton.transform.localPosition = new Vector3( storage ? 210 : 137, bottomY, 0 );
				++iButtonCount;
			}
			else
			{
				//収納ボタン
				if( storage )
				{
					GameObject Storagebutton = m_pButtonList[(int)OperationMenuButton.StorageBtn];
					Storagebutton.SetActive( true );
					Storagebutton.transform.localPosition = new Vector3( -283 , bottomY, 0 );
					++iButtonCount;
				}

				//情報ボタン
				GameObject Infobutton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				Infobutton.SetActive( true );
				Infobutton.transform.localPosition = new Vector3( storage ? -143 : -210.5f, bottomY, 0 );
				++iButtonCount;
			
				//キャンセルボタン
				GameObject Nobutton = m_pButtonList[(int)OperationMenuButton.NoBtn];
				Nobutton.SetActive( true );
				Nobutton.transform.localPosition = new Vector3( storage ? -3 : -70.5f, bottomY, 0 );
				++iButtonCount;
			
				//クリスタルボタン
				GameObject Crystalbutton = m_pButtonList[(int)OperationMenuButton.CrystalBtn];
				Crystalbutton.SetActive( true );
				Crystalbutton.transform.localPosition = new Vector3( storage ? 137 : 70.5f, bottomY, 0 );
				++iButtonCount;
			
				//ブロック階段変更ボタン
				GameObject BlockStairsbutton = m_pButtonList[(int)OperationMenuButton.StairsBtn];
				BlockStairsbutton.SetActive( true );
				BlockStairsbutton.transform.localPosition = new Vector3( storage ? 277 : 210.5f, bottomY, 0 );
				++iButtonCount;
			}
			break;

		// With both stairs and turn there are four buttons, or five with storage, so the row
		// starts further left at -210.5 or -283.
		case OperationMenuMode.BlockStairsTurn:					//ブロック階段配置回転モード
			if( upgrade == false )
			{
				if( storage )
				{
					//収納ボタン
					GameObject Storagebutton = m_pButtonList[(int)OperationMenuButton.StorageBtn];
					Storagebutton.SetActive( true );
					Storagebutton.transform.localPosition = new Vector3( -283 , bottomY, 0 );
					++iButtonCount;
				}

				GameObject Infobutton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				Infobutton.SetActive( true );
				Infobutton.transform.localPosition = new Vector3( storage ? -143 : -210.5f, bottomY, 0 );
				++iButtonCount;
			
				GameObject Upgradebutton = m_pButtonList[(int)OperationMenuButton.UpgradeBtn];
				Upgradebutton.SetActive( true );
				Upgradebutton.transform.localPosition = new Vector3( storage ? -3 : -70.5f, bottomY, 0 );
				++iButtonCount;
			
				GameObject BlockStairsbutton = m_pButtonList[(int)OperationMenuButton.StairsBtn];
				BlockStairsbutton.SetActive( true );
				BlockStairsbutton.transform.localPosition = new Vector3( storage ? 137 : 70.5f, bottomY, 0 );
				++iButtonCount;
			
				GameObject Turnbutton = m_pButtonList[(int)OperationMenuButton.TurnBtn];
				Turnbutton.SetActive( true );
				Turnbutton.transform.localPosition = new Vector3( storage ? 277 : 210.5f, bottomY, 0 );
				++iButtonCount;
			}
			else
			{
				//収納ボタン
				if( storage )
				{
					// The largest layout: storage, info, cancel, crystal, stairs and turn, six
					// buttons at -350.5 to 350.5 for a width of 840.
					GameObject Storagebutton = m_pButtonList[(int)OperationMenuButton.StorageBtn];
					Storagebutton.SetActive( true );
					Storagebutton.transform.localPosition = new Vector3( -350.5f , bottomY, 0 );
					++iButtonCount;
				}

				//情報ボタン
				GameObject Infobutton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				Infobutton.SetActive( true );
				Infobutton.transform.localPosition = new Vector3( storage ? -210.5f : -283, bottomY, 0 );
				++iButtonCount;
			
				//キャンセルボタン
				GameObject Nobutton = m_pButtonList[(int)OperationMenuButton.NoBtn];
				Nobutton.SetActive( true );
				Nobutton.transform.localPosition = new Vector3( storage ? -70.5f : -143, bottomY, 0 );
				++iButtonCount;
			
				//クリスタルボタン
				GameObject Crystalbutton = m_pButtonList[(int)OperationMenuButton.CrystalBtn];
				Crystalbutton.SetActive( true );
				Crystalbutton.transform.localPosition = new Vector3( storage ? 70.5f : -3 , bottomY, 0 );
				++iButtonCount;
			
				//ブロック階段変更ボタン
				GameObject BlockStairsbutton = m_pButtonList[(int)OperationMenuButton.StairsBtn];
				BlockStairsbutton.SetActive( true );
				BlockStairsbutton.transform.localPosition = new Vector3( storage ? 210.5f : 137, bottomY, 0 );
				++iButtonCount;
			
				//回転ボタン
				GameObject Turnbutton = m_pButtonList[(int)OperationMenuButton.TurnBtn];
				Turnbutton.SetActive( true );
				Turnbutton.transform.localPosition = new Vector3( storage ? 350.5f : 277, bottomY, 0 );
				++iButtonCount;
			}
			break;

		// Info alone is centred at -3. With storage the pair sits at ±70.5.
		case OperationMenuMode.Trap:					//トラップのみ
			//収納ボタン
			if( storage )
			{
				GameObject Storagebutton = m_pButtonList[(int)OperationMenuButton.StorageBtn];
				Storagebutton.SetActive( true );
				Storagebutton.transform.localPosition = new Vector3( -70.5f , bottomY, 0 );
				++iButtonCount;
			}

			//情報ボタンのみ
			m_pButtonList[(int)OperationMenuButton.InfoBtn].SetActive( true );
			m_pButtonList[(int)OperationMenuButton.InfoBtn].transform.localPosition
																			= new Vector3( storage ? 70.5f : -3, bottomY, 0 );
			++iButtonCount;
			break;

		// Info and trap sit left and right of centre, moving right by about 70 when storage takes
		// the leftmost slot.
		case OperationMenuMode.RecyclingTrap:			//リサイクルトラップ
			//収納ボタン
			if( storage )
			{
				GameObject Storagebutton = m_pButtonList[(int)OperationMenuButton.StorageBtn];
				Storagebutton.SetActive( true );
				Storagebutton.transform.localPosition = new Vector3( -143 , bottomY, 0 );
				++iButtonCount;
			}

			//情報ボタン
			m_pButtonList[(int)OperationMenuButton.InfoBtn].SetActive( true );
			m_pButtonList[(int)OperationMenuButton.InfoBtn].transform.localPosition
																			= new Vector3( storage ? -3 : -70.5f, bottomY, 0 );
			++iButtonCount;
			
			//トラップボタン
			m_pButtonList[(int)OperationMenuButton.TrapBtn].SetActive( true );
			m_pButtonList[(int)OperationMenuButton.TrapBtn].transform.localPosition
																	 = new Vector3( storage ? 137 : 70, bottomY, 0 );
			++iButtonCount;
			break;

		// The same as RecyclingTrap, except the trap-all button replaces the trap button.
		case OperationMenuMode.RecyclingTrapAll:		//リサイクルトラップ全選択
			//収納ボタン
			if( storage )
			{
				GameObject Storagebutton = m_pButtonList[(int)OperationMenuButton.StorageBtn];
				Storagebutton.SetActive( true );
				Storagebutton.transform.localPosition = new Vector3( -143 , bottomY, 0 );
				++iButtonCount;
			}

			//情報ボタン
			m_pButtonList[(int)OperationMenuButton.InfoBtn].SetActive( true );
			m_pButtonList[(int)OperationMenuButton.InfoBtn].transform.localPosition
																			= new Vector3( storage ? -3 : -70.5f, bottomY, 0 );
			++iButtonCount;
			
			//トラップ全壊ボタン
			m_pButtonList[(int)OperationMenuButton.TrapAllBtn].SetActive( true );
			m_pButtonList[(int)OperationMenuButton.TrapAllBtn].transform.localPosition
																	 = new Vector3( storage ? 137 : 70.5f, bottomY, 0 );
			++iButtonCount;
			break;

		// Shows both trap buttons after info, so there are three buttons, or four with storage.
		case OperationMenuMode.RecyclingTrapSelectBtn:	//リサイクルトラップ選択
			//収納ボタン
			if( storage )
			{
				GameObject Storagebutton = m_pButtonList[(int)OperationMenuButton.StorageBtn];
				Storagebutton.SetActive( true );
				Storagebutton.transform.localPosition = new Vector3( -210.5f , bottomY, 0 );
				++iButtonCount;
			}

			//情報ボタン
			m_pButtonList[(int)OperationMenuButton.InfoBtn].SetActive( true );
			m_pButtonList[(int)OperationMenuButton.InfoBtn].transform.localPosition
																			= new Vector3( storage ? -70.5f : -143, bottomY, 0 );
			++iButtonCount;
			
			//トラップボタン
			m_pButtonList[(int)OperationMenuButton.TrapBtn].SetActive( true );
			m_pButtonList[(int)OperationMenuButton.TrapBtn].transform.localPosition
																	 = new Vector3( storage ? 70.5f : -3, bottomY, 0 );
			++iButtonCount;
			
			//トラップ全壊ボタン
			m_pButtonList[(int)OperationMenuButton.TrapAllBtn].SetActive( true );
			m_pButtonList[(int)OperationMenuButton.TrapAllBtn].transform.localPosition
																		= new Vector3( storage ? 210 : 137, bottomY, 0 );
			++iButtonCount;
			break;

		// One centred removal button, width 140. The flags are ignored.
		case OperationMenuMode.RemovalBtn:				//撤去モード
			//撤去ボタン
			m_pButtonList[(int)OperationMenuButton.RemovalBtn].SetActive( true );
			m_pButtonList[(int)OperationMenuButton.RemovalBtn].transform.localPosition
																	 = new Vector3( -3, bottomY, 0 );
			++iButtonCount;
			break;

		// The complete layout has four buttons: info, boost, upgrade and collect at -210, -70, 70,
		// 210. The boost button's title and sprite are then kept current by Update. Storage is
		// ignored.
		case OperationMenuMode.BoostMana://ブーストマナ
			if( upgrade == false )
			{
				//情報ボタン
				GameObject Infobutton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				Infobutton.SetActive( true );
				Infobutton.transform.localPosition = new Vector3( -210, bottomY, 0 );
				++iButtonCount;
		
				//ブーストボタン
				GameObject Boostbutton = m_pButtonList[(int)OperationMenuButton.BoostBtn];
				Boostbutton.SetActive( true );
				Boostbutton.transform.localPosition = new Vector3( -70, bottomY, 0 );
				++iButtonCount;

				//アップグレードボタン
				GameObject Upgradebutton = m_pButtonList[(int)OperationMenuButton.UpgradeBtn];
				Upgradebutton.SetActive( true );
				Upgradebutton.transform.localPosition = new Vector3( 70, bottomY, 0 );
				++iButtonCount;
		
				//マナ集めボタン
				GameObject ManaCollectionbutton = m_pButtonList[(int)OperationMenuButton.ManaCollectionBtn];
				ManaCollectionbutton.SetActive( true );
				ManaCollectionbutton.transform.localPosition = new Vector3( 210, bottomY, 0 );
				++iButtonCount;
			}
			else
			{
				//情報ボタン
				GameObject Infobutton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				Infobutton.SetActive( true );
				Infobutton.transform.localPosition = new Vector3( -143, bottomY, 0 );
				++iButtonCount;

				//キャンセルボタン
				GameObject Nobutton = m_pButtonList[(int)OperationMenuButton.NoBtn];
				Nobutton.SetActive( true );
				Nobutton.transform.localPosition = new Vector3( -3, bottomY, 0 );
				++iButtonCount;

				//クリスタルボタン
				GameObject Crystalbutton = m_pButtonList[(int)OperationMenuButton.CrystalBtn];
				Crystalbutton.SetActive( true );
				Crystalbutton.transform.localPosition = new Vector3( 137, bottomY, 0 );
				++iButtonCount;
			}
			break;

		// The same as BoostMana, with the gold collection button on the right.
		case OperationMenuMode.BoostGold:					//ブーストゴールド
			if( upgrade == false )
			{
				//情報ボタン
				GameObject GoldInfoButton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				GoldInfoButton.SetActive( true );
				GoldInfoButton.transform.localPosition = new Vector3( -210, bottomY, 0 );
				++iButtonCount;

				GameObject GoldBoostButton = m_pButtonList[(int)OperationMenuButton.BoostBtn];
				GoldBoostButton.SetActive( true );
				GoldBoostButton.transform.localPosition = new Vector3( -70, bottomY, 0 );
				++iButtonCount;
			
				//アップグレードボタン
				GameObject GoldUpgradebutton = m_pButtonList[(int)OperationMenuButton.UpgradeBtn];
				GoldUpgradebutton.SetActive( true );
				GoldUpgradebutton.transform.localPosition = new Vector3( 70, bottomY, 0 );
				++iButtonCount;

				//ゴールド集めボタン
				GameObject GoldCollectionbutton = m_pButtonList[(int)OperationMenuButton.GoldCollectionBtn];
				GoldCollectionbutton.SetActive( true );
				GoldCollectionbutton.transform.localPosition = new Vector3( 210, bottomY, 0 );
				++iButtonCount;
			}
			else
			{
				//情報ボタn
				GameObject GoldInfoButton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				GoldInfoButton.SetActive( true );
				GoldInfoButton.transform.localPosition = new Vector3( -143, bottomY, 0 );
				++iButtonCount;

				//キャンセルボタン
				GameObject GoldNoButton = m_pButtonList[(int)OperationMenuButton.NoBtn];
				GoldNoButton.SetActive( true );
				GoldNoButton.transform.localPosition = new Vector3( -3, bottomY, 0 );
				++iButtonCount;

				//クリスタルボタン
				GameObject GoldCrystalButton = m_pButtonList[(int)OperationMenuButton.CrystalBtn];
				GoldCrystalButton.SetActive( true );
				GoldCrystalButton.transform.localPosition = new Vector3( 137, bottomY, 0 );
				++iButtonCount;
			}
			break;

		// Boosted employ is the only boost layout that uses the storage flag. With storage there
		// are five buttons from -283.5 to 277, otherwise four.
		case OperationMenuMode.BoostInn:						//ブースト雇用モード
			if( upgrade == false )
			{
				if( storage )
				{
					//収納ボタン
					GameObject Storagebutton = m_pButtonList[(int)OperationMenuButton.StorageBtn];
					Storagebutton.SetActive( true );
					Storagebutton.transform.localPosition = new Vector3( -283.5f , bottomY, 0 );
					++iButtonCount;
				}

				//情報ボタン
				GameObject Infobutton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				Infobutton.SetActive( true );
				Infobutton.transform.localPosition = new Vector3( storage ? -143 : -210.5f, bottomY, 0 );
				++iButtonCount;

				GameObject Boostbutton = m_pButtonList[(int)OperationMenuButton.BoostBtn];
				Boostbutton.SetActive( true );
				Boostbutton.transform.localPosition = new Vector3( storage ? -3 : -70.5f, bottomY, 0 );
				++iButtonCount;
			
				//アップグレードボタン
				GameObject Upgradebutton = m_pButtonList[(int)OperationMenuButton.UpgradeBtn];
				Upgradebutton.SetActive( true );
				Upgradebutton.transform.localPosition = new Vector3( storage ? 137 : 70.5f, bottomY, 0 );
				++iButtonCount;

				//雇用ボタン
				GameObject Employbutton = m_pButtonList[(int)OperationMenuButton.EmployBtn];
				Employbutton.SetActive( true );
				Employbutton.transform.localPosition = new Vector3( storage ? 277 : 210.5f, bottomY, 0 );
				++iButtonCount;
			}
			else
			{
				//収納ボタン
				if( storage )
				{
					GameObject Storagebutton = m_pButtonList[(int)OperationMenuButton.StorageBtn];
					Storagebutton.SetActive( true );
					Storagebutton.transform.localPosition = new Vector3( -210.5f , bottomY, 0 );
					++iButtonCount;
				}

				//情報ボタン
				GameObject Infobutton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				Infobutton.SetActive( true );
				Infobutton.transform.localPosition = new Vector3( storage ? -70.5f : -143, bottomY, 0 );
				++iButtonCount;
			
				//キャンセルボタン
				GameObject Nobutton = m_pButtonList[(int)OperationMenuButton.NoBtn];
				Nobutton.SetActive( true );
				Nobutton.transform.localPosition = new Vector3( storage ? 70.5f : -3, bottomY, 0 );
				++iButtonCount;
			
				//クリスタルボタン
				GameObject Crystalbutton = m_pButtonList[(int)OperationMenuButton.CrystalBtn];
				Crystalbutton.SetActive( true );
				Crystalbutton.transform.localPosition = new Vector3( storage ? 210.5f : 137, bottomY, 0 );
				++iButtonCount;
			}
			break;

		// The same as BoostMana, with the hero button on the right.
		case OperationMenuMode.BoostHero:					//ブーストヒーローモード
			if( upgrade == false )
			{
				//情報ボタン
				GameObject Infobutton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				Infobutton.SetActive( true );
				Infobutton.transform.localPosition = new Vector3( -210, bottomY, 0 );
				++iButtonCount;
			
				//ブーストボタン
				GameObject Boostbutton = m_pButtonList[(int)OperationMenuButton.BoostBtn];
				Boostbutton.SetActive( true );
				Boostbutton.transform.localPosition = new Vector3( -70, bottomY, 0 );
				++iButtonCount;

				//アップグレードボタン
				GameObject Upgradebutton = m_pButtonList[(int)OperationMenuButton.UpgradeBtn];
				Upgradebutton.SetActive( true );
				Upgradebutton.transform.localPosition = new Vector3( 70, bottomY, 0 );
				++iButtonCount;
			
				//ヒーローボタン
				GameObject Herobutton = m_pButtonList[(int)OperationMenuButton.HeroBtn];
				Herobutton.SetActive( true );
				Herobutton.transform.localPosition = new Vector3( 210, bottomY, 0 );
				++iButtonCount;
			}
			else
			{
				//情報ボタン
				GameObject Infobutton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
				Infobutton.SetActive( true );
				Infobutton.transform.localPosition = new Vector3( -143, bottomY, 0 );
				++iButtonCount;
			
				//キャンセルボタン
				GameObject Nobutton = m_pButtonList[(int)OperationMenuButton.NoBtn];
				Nobutton.SetActive( true );
				Nobutton.transform.localPosition = new Vector3( -3, bottomY, 0 );
				++iButtonCount;
			
				//クリスタルボタン
				GameObject Crystalbutton = m_pButtonList[(int)OperationMenuButton.CrystalBtn];
				Crystalbutton.SetActive( true );
				Crystalbutton.transform.localPosition = new Vector3( 137, bottomY, 0 );
				++iButtonCount;
			}
			break;

		// Nothing is shown. The width line after the switch then sets the window to 0.
		case OperationMenuMode.None:					//操作しないモード
			break;
		}

		//ウィンドウの幅を変更
		m_pWindowWidget.width = ( int )( iButtonCount * 140.0f );
	}

	
	//--------------------------------------------------------------------------
	// モード設定(チュートリアル用)
	//--------------------------------------------------------------------------
	public void SetMenuMode( TutorialParam eTutorialType , FacilityBaseClass pFacilityClass )
	{
		// 操作メニューモードを設定
		int bottomY = -242;

		// A tutorial value of 0 returns before anything is hidden or created, so the current
		// layout and arrow stay as they are.
		if( (int)eTutorialType == 0 )
		{
			return;
		}

		// 一旦全て非アクティブ
		for( int iCount = 0; iCount < (int)OperationMenuButton.Max; ++iCount )
		{
			// As in _SetMenuMode, every button is hidden first. This overload does not change
			// m_eType, so later code still sees the previous mode.
			GameObject pButton = m_pButtonList[iCount];
			pButton.SetActive( false );
		}

		// Any earlier arrow is removed before a new one is created, so at most one arrow exists.
		if( m_pYajirushiModel != null )
		{
			Destroy( m_pYajirushiModel );
		}
		m_pYajirushiModel = null;

		//矢印用Prefab読み込み
		m_pYajirushiModel = ( GameObject )Instantiate( Resources.Load("Prefab/UI/TutorialArrow2D") );
		// The arrow is created for every non-zero step, even when the switch below matches no
		// case. In that case it stays unparented and the window width becomes 0.
		m_pYajirushiModel.transform.FindChild( "Sprite" ).GetComponent<UISprite>().depth = 6;

		// 各モードによってアクティブを変更
		int iButtonCount = 0;

		// Each highlighted case shows one button at x = -3 and parents the arrow to it.
		// SAKABA_ETC_PLACE instead rebuilds a fuller layout based on m_eType and the facility.
		switch ( eTutorialType )
		{
			// All of these build steps point at the confirm button.
			case TutorialParam.CREATE_RIGHT_BLOCK_BTN:
			case TutorialParam.CREATE_LEFT_BLOCK_BTN:
			case TutorialParam.CREATE_BTN:
			case TutorialParam.HEROBASE_CREATE_BTN:
			case TutorialParam.CREATE_BLOCK_BTN:
			case TutorialParam.ARCHERTOWER_CREATE_BTN:
				//提出ボタン
				GameObject CreateOnButton = m_pButtonList[(int)OperationMenuButton.OnBtn];
				CreateOnButton.SetActive( true );
				CreateOnButton.transform.localPosition = new Vector3( -3, bottomY,0 );

				// Assigning parent keeps the arrow's world transform, so the local position and
				// scale are set again afterwards.
				m_pYajirushiModel.transform.parent = CreateOnButton.transform;
				// Places the arrow 110 units above the button's centre in the button's local
				// space.
				m_pYajirushiModel.transform.localPosition = new Vector3( 0 , 110 , 0);
				// Resets the scale that the reparenting changed, so the arrow keeps its prefab
				// size under the button.
				m_pYajirushiModel.transform.localScale = new Vector3( 1 , 1 , 1);
				++iButtonCount;
				break;

			// The left-block-model step and the stairs step both point at the stairs-swap button.
			case TutorialParam.LEFT_BLOCK_MODEL:
			case TutorialParam.STAIRS_BTN:
				//階段置き換えボタン
				GameObject spCreateOnButton = m_pButtonList[(int)OperationMenuButton.StairsBtn];
				spCreateOnButton.SetActive( true );
				spCreateOnButton.transform.localPosition = new Vector3( -3, bottomY,0 );

				m_pYajirushiModel.transform.parent = spCreateOnButton.transform;
				m_pYajirushiModel.transform.localPosition = new Vector3( 0 , 110 , 0);
				m_pYajirushiModel.transform.localScale = new Vector3( 1 , 1 , 1);
				++iButtonCount;
				break;

			// Every crystal step shows the crystal button alone with the arrow on it.
			case TutorialParam.GOLDPOMP_CRYSTAL_BTN:
			case TutorialParam.HEROBASE_CRYSTAL_BTN:
			case TutorialParam.MAINBASE_CRYSTAL_BTN:
			case TutorialParam.ARCHERTOWER_CRYSTAL_BTN:
			case TutorialParam.MANAPOMP_CRYSTAL_BTN:
				//クリスタルボタン
				GameObject Crystalbutton = m_pButtonList[(int)OperationMenuButton.CrystalBtn];
				Crystalbutton.SetActive( true );
				Crystalbutton.transform.localPosition = new Vector3( -3, bottomY,0 );

				m_pYajirushiModel.transform.parent = Crystalbutton.transform;
				m_pYajirushiModel.transform.localPosition = new Vector3( 0 , 110 , 0);
				m_pYajirushiModel.transform.localScale = new Vector3( 1 , 1 , 1);
				++iButtonCount;
				break;

			// The employ step highlights the employ button alone.
			case TutorialParam.KOYOU_BTN:
				//雇用ボタン
				GameObject Employbutton = m_pButtonList[(int)OperationMenuButton.EmployBtn];
				Employbutton.SetActive( true );
				Employbutton.transform.localPosition = new Vector3( -3, bottomY,0 );

				m_pYajirushiModel.transform.parent = Employbutton.transform;
				m_pYajirushiModel.transform.localPosition = new Vector3( 0 , 110 , 0);
				m_pYajirushiModel.transform.localScale = new Vector3( 1 , 1 , 1);
				++iButtonCount;
				break;

			// The hero step highlights the hero button alone.
			case TutorialParam.HERO_BTN:
				//ヒーローボタン
				GameObject Herobutton = m_pButtonList[(int)OperationMenuButton.HeroBtn];
				Herobutton.SetActive( true );
				Herobutton.transform.localPosition = new Vector3( -3, bottomY,0 );

				m_pYajirushiModel.transform.parent = Herobutton.transform;
				m_pYajirushiModel.transform.localPosition = new Vector3( 0 , 110 , 0);
				m_pYajirushiModel.transform.localScale = new Vector3( 1 , 1 , 1);
				++iButtonCount;
				break;

			// The layout depends on the mode from the last _SetMenuMode call: a build layout with
			// the arrow on confirm, a stairs build layout, or a facility layout built from
			// pFacilityClass.
			case TutorialParam.SAKABA_ETC_PLACE:
				// Rebuilds the Create layout, two buttons at ±70.5, with the arrow on confirm.
				if( m_eType == OperationMenuMode.Create )
				{
					//キャンセルボタン
					GameObject CreateNoButton = m_pButtonList[(int)OperationMenuButton.NoBtn];
					CreateNoButton.SetActive( true );
					CreateNoButton.transform.localPosition = new Vector3( -70.5f, bottomY, 0 );
					++iButtonCount;

					//提出ボタン (the variable of the CREATE_BTN case above; a switch is one scope)
					CreateOnButton = m_pButtonList[(int)OperationMenuButton.OnBtn];
					// Confirm goes right of cancel, as in the normal Create layout.
					CreateOnButton.SetActive( true );
					CreateOnButton.transform.localPosition = new Vector3( 70.5f, bottomY, 0 );

					m_pYajirushiModel.transform.parent = CreateOnButton.transform;
					m_pYajirushiModel.transform.localPosition = new Vector3( 0 , 110 , 0);
					m_pYajirushiModel.transform.localScale = new Vector3( 1 , 1 , 1);
					++iButtonCount;
				}
				// 階段置きかえ可能な施設はここを通過
				else if( m_eType == OperationMenuMode.CreateStairs )
				{
					// キャンセルボタン
					m_pButtonList[(int)OperationMenuButton.NoBtn].SetActive( true );
					// Rebuilds the CreateStairs positions (-143, -3, 137). The arrow goes on
					// confirm, not on the stairs button, which SetStairsBtn shows disabled during
					// this step.
					m_pButtonList[(int)OperationMenuButton.NoBtn].transform.localPosition 
																		= new Vector3( -143, bottomY, 0 );
					++iButtonCount;
			
					// 提出ボタン
					m_pButtonList[(int)OperationMenuButton.OnBtn].SetActive( true );
					m_pButtonList[(int)OperationMenuButton.OnBtn].transform.localPosition 
																		= new Vector3( -3, bottomY, 0 );

					m_pYajirushiModel.transform.parent = m_pButtonList[(int)OperationMenuButton.OnBtn].transform;
					m_pYajirushiModel.transform.localPosition = new Vector3( 0 , 110 , 0);
					m_pYajirushiModel.transform.localScale = new Vector3( 1 , 1 , 1);
					++iButtonCount;
			
					// 階段置き換えボタン
					m_pButtonList[(int)OperationMenuButton.StairsBtn].SetActive( true );
					m_pButtonList[(int)OperationMenuButton.StairsBtn].transform.localPosition 
																			 = new Vector3( 137, bottomY, 0 );
					++iButtonCount;
				}
				else
				{
					// In this branch pFacilityClass must not be null, because both flags are read
					// from it.
					bool bUpgrade		= false;	// アップグレード中か？
					bool bBlockObject	= false;	// ブロック階段か？

					// An incomplete facility counts as upgrading, and this test takes priority
					// over the block check below.
					if( pFacilityClass.IsCompleteData() == false )
					{
						bUpgrade = true;
					}

					// Only used when the facility is complete, because the upgrade branch comes
					// first.
					if( pFacilityClass.IsBlockObject() )
					{
						bBlockObject = true;
					}

					//情報ボタン
					GameObject Infobutton = m_pButtonList[(int)OperationMenuButton.InfoBtn];
					Infobutton.SetActive( true );
					// Info is centred alone when the facility is complete and not a block.
					// Otherwise it moves to -70.5 to pair with a second button at 70.5.
					Infobutton.transform.localPosition = new Vector3( ( !bUpgrade && !bBlockObject ) ? ( -3 ) : ( -70.5f ), bottomY, 0 );
					++iButtonCount;

					// An upgrading facility gets the crystal button, and the arrow is attached to
					// it.
					if( bUpgrade )
					{
						//クリスタルボタン
						GameObject UpgradeCrystalbutton = m_pButtonList[(int)OperationMenuButton.CrystalBtn];
						UpgradeCrystalbutton.SetActive( true );
						UpgradeCrystalbutton.transform.localPosition = new Vector3( 70.5f, bottomY, 0 );

						m_pYajirushiModel.transform.parent = UpgradeCrystalbutton.transform;
						m_pYajirushiModel.transform.localPosition = new Vector3( 0 , 110 , 0);
						m_pYajirushiModel.transform.localScale = new Vector3( 1 , 1 , 1);
						++iButtonCount;
					}
					else if( bBlockObject )
					{
						//ブロック階段変更ボタン
						GameObject BlockStairsbutton = m_pButtonList[(int)OperationMenuButton.StairsBtn];
						BlockStairsbutton.SetActive( true );
						BlockStairsbutton.transform.localPosition = new Vector3( 70.5f, bottomY, 0 );
						++iButtonCount;

						// A complete block gets the stairs-swap button but no arrow, so the arrow
						// created above is removed again.
						Destroy( m_pYajirushiModel );
						m_pYajirushiModel = null;
					}
					else
					{
						// A plain complete facility shows only info, and the arrow is removed.
						Destroy( m_pYajirushiModel );
						m_pYajirushiModel = null;
					}
				}
				break;

			// The upgrade step highlights the upgrade button alone. Its sprite and coming-soon
			// label keep whatever SetMenuMode last set.
			case TutorialParam.UPGRADE_BTN:
				//アップグレードボタン
				GameObject Upgradebutton2 = m_pButtonList[(int)OperationMenuButton.UpgradeBtn];
				Upgradebutton2.SetActive( true );
				Upgradebutton2.transform.localPosition = new Vector3( -3, bottomY,0 );

				m_pYajirushiModel.transform.parent = Upgradebutton2.transform;
				m_pYajirushiModel.transform.localPosition = new Vector3( 0 , 110 , 0);
				m_pYajirushiModel.transform.localScale = new Vector3( 1 , 1 , 1);
				++iButtonCount;
				break;
		}

		//ウィンドウの幅を変更
		m_pWindowWidget.width = ( int )( iButtonCount * 140.0f );
	}
	
	/// <summary>
	/// Removes the tutorial arrow outside a layout call. It can be called at any time, including
	/// when no arrow exists.
	/// </summary>
	public void ReleaseYajirushiObject()
	{
		// Destroy is deferred to the end of the frame, so the field is cleared at once in either
		// case.
		if( m_pYajirushiModel != null )
		{
			Destroy( m_pYajirushiModel );
		}
		m_pYajirushiModel = null;
	}

	// yajirushi
	public Vector3 GetButtonPosition( OperationMenuButton eButton )
	{
		// Returns the world-space position, not the local x set by the layouts. Passing Max is out
		// of range and throws, and EraseBtn returns the NoBtn object's position.
		return m_pButtonList[(int)eButton].transform.position;
	}

}
