/*
 * A two-sided shop button: the front panel shows the title, icon, cost, timer, placement counts
 * and a gray-out overlay, and the back panel, turned 180 degrees, shows the title and description.
 * Awake caches both panels, the info button and the icon texture, so it must run before any
 * Initialize overload or Init method fills the panels. Each of those first resets layout through
 * PanelDistInit, then records the cost, cost kind, item ID and purchase flags that callers read
 * back through the getters. Clicking the info button sets flags that make Update call ReturnPanel
 * each frame until the panel has turned to its other face. SetGrayOut, SetPush and the gray-out
 * labels mark the button as unusable when a limit is reached.
 */
using UnityEngine;
using System;


//=========================================================================================
//■施設メニュー選択設ボタン
//=========================================================================================
public class FacilityMenuBtn : ButtonBaseClass
{
	/// <summary>
	/// Update moves Load to Wait on the first frame and does its work only in Wait. End has no case
	/// in Update. m_eState starts at Load because that is the first member of the enum.
	/// </summary>
	private enum State
	{
		Load,			// ファイルロード待ち
		Wait,			// 待ち
		End,
	}

	
	//-------------------------------------------------
	//メンバ変数＆定数宣言

	private State	m_eState;				//状態
	/// <summary>
	/// Holds the icon on the front panel. Every Initialize path loads a texture from the ShopIcon
	/// resource folder into it, and Release unloads that texture.
	/// </summary>
	private UITexture m_pImageSprite;		//画像
	private Texture2D m_pTexture;			//画像
	private FacilityType m_eFacilityType;	//この施設ボタンに紐付けされてる施設タイプ
	private string m_itemID;				//名前
	/// <summary>
	/// Touched only by Release, which destroys it and clears the reference.
	/// </summary>
	private	GameObject		m_pModelObject;	//モデル

	/// <summary>
	/// Child of the front panel. InuOnButtonClick compares the clicked object against it, and Init
	/// paths with nothing to show on the back hide it.
	/// </summary>
	private	GameObject	m_pInfoBtn;			//情報ボタン

	/// <summary>
	/// Set by ReturnBtnClick, and cleared by ReturnPanel on the frame the turn completes. While it
	/// is true, Update calls ReturnPanel every frame.
	/// </summary>
	private bool	m_bInfoBtn;				//情報ボタンが押された
	private bool	m_bPush;				//決定ボタンが押された
	/// <summary>
	/// One-shot flag set by ReturnBtnClick, so that _UpdatePanelPriority runs exactly once per
	/// turn, when the panels pass the halfway angle.
	/// </summary>
	private bool	m_bDisp;				//Step1の終了判定

	/// <summary>
	/// The face currently toward the viewer. Cast to int, it is compared with the m_pDispObj index,
	/// and _UpdatePanelPriority expects Surface to match index 0 (the panel that owns Image,
	/// InfoBtn and the cost children).
	/// </summary>
	private	DispType	m_eType;			//表示画面位置
	/// <summary>
	/// Index 0 is the "Surface" child (front) and index 1 is the "Back" child.
	/// </summary>
	private	GameObject[]	m_pDispObj;		//表示物2種   
	/// <summary>
	/// Snapshot of both panels' Euler angles, taken by ReturnBtnClick when a turn starts.
	/// </summary>
	private	Vector3[]		m_vRot;			//回転値バックアップ

	/// <summary>
	/// First cost, shown in the CostNum label. For treasure items it is the derived crafting cost,
	/// and elsewhere it is read from the item, worker, monument or special-decoration data.
	/// </summary>
	private	int		m_iCostNum;						//消費数
	private	AssetCostKind		m_eCostType;		//消費数の種類
	/// <summary>
	/// Second cost slot. Only the facility path of the FacilityItem Initialize sets it, from index
	/// 1 of the first level's cost arrays. It is not drawn on the button.
	/// </summary>
	private	int		m_iSecondCostNum;				//消費数
	private	AssetCostKind		m_eSecondCostType;	//消費数の種類
	/// <summary>
	/// Copied from the first level item's IsCosts in the facility path, and reset to false at the
	/// start of the FacilityItem Initialize.
	/// </summary>
	private	bool	m_bCosts;						//消費ありの要素
	/// <summary>
	/// Amount a treasure item grants, derived in the treasure branch and shown as "+N". Only the
	/// FacilityItem Initialize writes it.
	/// </summary>
	private	int		m_iMoneyNum;					//トレジャー用獲得マナ　金　素材数
	/// <summary>
	/// Price number from the store item. Only the store overload of Initialize sets it, and
	/// GetPaymentMoneyNum returns it.
	/// </summary>
	private float	m_fMoney;						//アイテム処理用
	private	bool	m_bMobilePurchaseItem;			//お金で購入できるか
	private	bool	m_bTreasure;					//トレジャーアイテム用フラグ

	/// <summary>
	/// Set only by the MonumentType overload of Initialize, together with m_bVitaMonument.
	/// </summary>
	private MonumentType m_eMonumentType;			//記念碑の種類(RoomInfo::UpdateButtonPanel()にて使用)
	private bool		 m_bVitaMonument;

	//-------------------------------------------------
	//メンバ関数 

	//-------------------------------------------------
	void Awake()
	{
		// Index order matters: every other method treats slot 0 as the front and slot 1 as the
		// back.
		m_pDispObj	= new GameObject[2];
		m_pDispObj[0]	= transform.FindChild( "Surface" ).gameObject;
		m_pDispObj[1]	= transform.FindChild( "Back" ).gameObject;

		// Both the info button and the icon texture are looked up under the front panel, not under
		// the button root.
		m_pInfoBtn	= m_pDispObj[0].transform.FindChild( "InfoBtn" ).gameObject;
		m_pImageSprite	= m_pDispObj[0].transform.FindChild( "Image" ).GetComponent<UITexture>();



		// Two slots, one per panel, filled by ReturnBtnClick.
		m_vRot	= new Vector3[2];

	}

	//-------------------------------------------------
	///初期化
	//-------------------------------------------------
	public bool Initialize (FacilityItem item)
	{

		// Resetting the face and the layout first means a reused button loses any earlier
		// rotation, depths, cost icons, count display and gray-out overlay before this item is
		// drawn.
		m_eType	= DispType.Surface;
		PanelDistInit();

		m_bInfoBtn	= false;
		m_bMobilePurchaseItem	= false;
		m_bTreasure	= false;

		// The button starts pressable. The treasure, friend, storage and cap checks below may
		// switch it off.
		m_bPush =true;
		m_iCostNum	= 0;							//消費数
		m_eCostType	= AssetCostKind.None;			//消費数の種類
		m_iSecondCostNum	= 0;						//消費数
		m_eSecondCostType	= AssetCostKind.None;		//消費数の種類
		m_bCosts	= false;
		m_iMoneyNum	= 0;
		m_eFacilityType	= item.GetFacilityType();
		m_itemID	= item.GetItemID();


		//タイトルラベル
		UILabel wpLabel = m_pDispObj[0].transform.FindChild( "Title" ).GetComponent<UILabel>();
		UILabel wsLabel = m_pDispObj[1].transform.FindChild( "Title" ).GetComponent<UILabel>();
		wpLabel.text = item.GetName();
		wsLabel.text = item.GetName();

		//金額ラベル
		UILabel wpcLabel = m_pDispObj[0].transform.FindChild( "Money" ).GetComponent<UILabel>();
		// The Money label's position and font size are restored here because the decoration path
		// moves it to x = -30 and shrinks it to 19 for the longer effect text.
		m_pDispObj[0].transform.FindChild( "Money" ).transform.localPosition	= new Vector3(0.0f, 88, 0.0f);
		wpcLabel.text	= "";
		wpcLabel.fontSize	= 25;

		//説明ラベル
		UILabel wdLabel1 = m_pDispObj[1].transform.FindChild( "Label" ).GetComponent<UILabel>();
		wdLabel1.text = item.GetDesc();

		// Shown by default. The treasure branch hides it again because treasure has nothing on the
		// back to turn to.
		m_pInfoBtn.SetActive(true);



		FacilityLevelInfo Create_Info;
		FacilityLevelItem Create_Item;
		
		FacilityType eFacitityType;
		float		 fBlockHeight	= 0.0f;


		// Treasure items get their grant and crafting cost derived from the player's current
		// holdings rather than read from a table entry.
		if( item.GetMenuKind() == FacilityAssetMenuKind.Treasure )
		{
			int iLoop;
			AssetCostKind eCostKind	= item.GetRealizationCostKind();		//実現に必要な素材の種類
			float wNeedValue = 1.0f;								//实现必要数	
			float wCurrentValue = 1.0f;
			// The item's money value is used as a percentage, so 10 becomes 0.1 and 100 becomes
			// 1.0.
			float wRatio		= item.GetMoney() * 0.01f;	//10% = 0.1
			// The two arrays are paired by index. A grant between two adjacent thresholds gets a
			// cost interpolated linearly between the matching needed counts, so 1000 maps to 16
			// and 10000 maps to 60.
			int[] wInhalMoneyVal = new int[] {       0,       100,      1000,      10000,     100000,   1000000,  10000000 };		//獲得マナ　金　素材の値:
			int[] wNeedNumAssetVal = new int[] {     1,    6,    16,    60,   300,  1480,  9000 };								//必要素材数
			
			int wHigh = 0;
			
			
			UILabel	pTimer	= m_pDispObj[0].transform.FindChild( "Timer" ).GetComponent<UILabel>();
			pTimer.text	= "";
			
			// ボタンに紐付ける素材を取得
			m_eCostType		= item.GetCostKind();
			
			//チェック用。現在の値を最大値に揃える。(肥大化したときのための処理)
			GlobalVariable.Instance.UpdateMaxManaValue();
			GlobalVariable.Instance.UpdateMaxGoldValue();
			GlobalVariable.Instance.UpdateMaxResourceValue();
			
			//製作に使われる素材の　実際の最大値　と　保有数　をゲット
			if( eCostKind == AssetCostKind.Mana)
			{
				wCurrentValue	= GlobalVariable.Instance.GetManaValue().GetValue();
				wNeedValue		= GlobalVariable.Instance.GetManaValue().GetMaxValue();
			}
			else if( eCostKind == AssetCostKind.Gold)
			{
				wCurrentValue	= GlobalVariable.Instance.GetGoldValue().GetValue();
				wNeedValue		= GlobalVariable.Instance.GetGoldValue().GetMaxValue();
			}
			else if( eCostKind == AssetCostKind.Resource)
			{
				wCurrentValue	= GlobalVariable.Instance.GetResourceInfoValue().GetValue();
				wNeedValue		= GlobalVariable.Instance.GetResourceInfoValue().GetMaxValue();
			}	
			
			//ボタンのトレジャー獲得量(素材計算前では　<リザルト時のマナ　　金　素材の値>)
			m_iMoneyNum	= (int)Mathf.Round( wNeedValue * wRatio );		
			//　全部獲得できる手前の値になおす
			if(item.GetMoney() == 100)
			{
				m_iMoneyNum	= (int)(wNeedValue - wCurrentValue);		
			}
			
			
			// Sentinel before the bracket search. The search overwrites it whenever the grant
			// falls inside the table.
			wHigh	= -1;
			
			//獲得トレジャーの値から計算する場合
			if( m_iMoneyNum > 0 )
			{	
				//現在のコストはＫＭの間にあるか
				for(iLoop =0;iLoop < wInhalMoneyVal.Length - 1;iLoop++)
				{
					if(wInhalMoneyVal[iLoop] <= m_iMoneyNum && m_iMoneyNum < wInhalMoneyVal[iLoop + 1])
					{
						wHigh		= iLoop;
						break;
					}
				}
				//通常の公式
				float wAns	= m_iMoneyNum -wInhalMoneyVal[wHigh];
				float wPonnd	= wInhalMoneyVal[wHigh + 1] - wInhalMoneyVal[wHigh];
				float wNum	= wNeedNumAssetVal[wHigh + 1] - wNeedNumAssetVal[wHigh];
				float wLLLAns	= (wAns / (wPonnd /wNum)) + wNeedNumAssetVal[wHigh];
				
				//切り上げ
				m_iCostNum	= Mathf.CeilToInt(wLLLAns);
				
				//素材の場合は40倍にする
				if( eCostKind == AssetCostKind.Resource)
				{
					float wResourceRatio = 40f;
					// Multiplying an int by 40 yields a whole number, so the ceiling leaves the
					// product unchanged. A cost of 36 becomes 1440.
					m_iCostNum	= Mathf.CeilToInt(m_iCostNum * wResourceRatio);
				}
			}
			//獲得が０ならば製作値も０にする
			else
			{
				m_iCostNum = 0;
			}
			
			// ゲージが満タンなら決定できないようにする
			if( (item.GetMoney() == 100 && wNeedValue <= wCurrentValue) 
			   || (item.GetMoney() < 100 && wNeedValue <= wCurrentValue + m_iMoneyNum) || m_iMoneyNum == 0)
			{

				SetGrayOut();
				SetPush( false );
				string wName = string.Empty;
				MessageManager wMsgMgr = MessageManager.Instance;
				
				// The resource name fills the "max" message. A cost kind other than these three
				// leaves the name empty.
				if( eCostKind == AssetCostKind.Mana)
				{
					wName = wMsgMgr.GetText( Msg.IFO_MANA_NAME );
				}
				else if( eCostKind == AssetCostKind.Gold)
				{
					wName = wMsgMgr.GetText( Msg.IFO_GOLD_NAME );
				}
				else if( eCostKind == AssetCostKind.Resource)
				{
					wName = wMsgMgr.GetText( Msg.IFO_RESOURCE_NAME );
				}
				SetGrayOutLabel(wMsgMgr.GetText( Msg.FCT_TREASURE_MAX ,wName));
			}
			else
			{
				// The cost and grant labels are written only when the button stays usable. A
				// disabled treasure keeps the empty Money text set above.
				SetPush( true );
				UILabel	wpCosnNum	= m_pDispObj[0].transform.FindChild( "CostNum" ).GetComponent<UILabel>();
				UILabel	pCosnNum	= m_pDispObj[0].transform.FindChild( "Money" ).GetComponent<UILabel>();
				
				// ボタンに値を設定
				if( m_eCostType != AssetCostKind.None )		m_pDispObj[0].transform.FindChild( "CostType/"+ m_eCostType.ToString() ).gameObject.SetActive( true );
				wpCosnNum.text		= GlobalVariable.Instance.NumberSpacing(m_iCostNum,true);
				pCosnNum.text		= "+" + GlobalVariable.Instance.NumberSpacing(m_iMoneyNum,true);							//表示はケタ数に関わらずかんまー			「123,456,789」
			}
			// Treasure icons are looked up by item ID through the string overload, not by facility
			// type.
			Texture2D texture2D = (Texture2D)Resources.Load("design/UI/ShopIcon/" + GetIconFile(item.GetItemID()) );
			m_pImageSprite.mainTexture	= texture2D;

			//トレジャーは移動先を持たないので削除
			m_pInfoBtn.SetActive(false);
			
			m_bMobilePurchaseItem	= false;
			// Marks the button as a treasure item that is not bought with real money, which
			// callers read through IsTreasureItem and IsMobilePurchaseItem.
			m_bTreasure	= true;
		}
		else
		{
			
			//製作回数の表示を消す
			Transform wpInfoMenu = m_pDispObj[0].transform.FindChild( "FactoryBase/InfoMenu" );
			if( wpInfoMenu )
			{
				GameObject.Destroy( wpInfoMenu.gameObject );
				wpInfoMenu = null;
			}
			
			
			eFacitityType	= item.GetFacilityType();
			
			if( MapManager.Instance.IsBlockType( eFacitityType ) )
			{
				fBlockHeight = MapManager.Instance.GetBlockHeight() - 2;
			}
			
			//シールドの時はicon_byteってのがでるから、上のif文につっこまれない。
			//実際に動いた場合バグるのでここで吐くことにした。
			if ( item.GetMenuKind() != FacilityAssetMenuKind.Shield )
			{
				//画像貼り付け
				Texture2D texture2D = (Texture2D)Resources.Load("design/UI/ShopIcon/" + GetIconFile(eFacitityType) );
				// Facility icons come from the FacilityType lookup. Shield items use the ID lookup
				// in the else branch below.
				m_pImageSprite.mainTexture	= texture2D;

				//建造時間
				bool b_value = true;								//換算値（秒が非０ならtrueで分の値が残る）
				// Build time of the first level. Days use the localized day text, and hours appear
				// only when non-zero.
				TimeSpan wLastSpan	= item.CreateTimeSpan(0);
				UILabel	wTimer	= m_pDispObj[0].transform.FindChild( "Timer" ).GetComponent<UILabel>();
				wTimer.text = "";
				
				
				// Traces: 2 days 0:00:00 shows only the day text; 1 day 2h 5m 0s shows the day
				// text, a space, then "02:05:00"; 0 days 3m 20s shows "03:20".
				if( wLastSpan.Days > 0 )
				{
					b_value = false;
					wTimer.text = MessageManager.Instance.GetText( Msg.IFO_TIME_STRING_00, wLastSpan.Days.ToString() );
					if( wLastSpan.Hours > 0 || wLastSpan.Minutes > 0 || wLastSpan.Seconds > 0 )
					{
						b_value = true;
						wTimer.text += " ";
					}
				}
				if( b_value )
				{
					if( wLastSpan.Hours > 0 )	wTimer.text += wLastSpan.Hours.ToString("d2") + ":";
					wTimer.text += wLastSpan.Minutes.ToString("d2") + ":" + wLastSpan.Seconds.ToString("d2");
				}
				
				
				
				
				//設置してある数を得る
				int wNum;
				// Traps, blocks and other facilities are counted per type. All wall types are
				// counted together as a single total.
				if( MapManager.Instance.IsFacilityTrapType( item.GetFacilityType() ) )
				{
					wNum = MapManager.Instance.GetTrapDataCount( item.GetFacilityType() );
				}
				else if ( MapManager.Instance.IsBlockType( item.GetFacilityType() ) )
				{
					wNum = MapManager.Instance.GetBlockNum();
					
				}
				else if ( MapManager.Instance.IsFacilityWallType( item.GetFacilityType() ) )
				{
					wNum = MapManager.Instance.GetFacilityWallCount();
				}
				else
				{
					wNum = MapManager.Instance.GetFacilityCount( item.GetFacilityType() );
				}
				
				//倉庫に同型の施設が入ってる場合は現在の数に加える
				for( int iLoop = 0; iLoop < GlobalVariable.Instance.GetStorageItemNum(); iLoop++ )
				{
					StorageSaveItem wp_storage = GlobalVariable.Instance.GetStorageItem( iLoop );
					if( wp_storage == null )	continue;
					if( MapManager.Instance.IsFacilityWallType( item.GetFacilityType() ) )
					{
						if( !MapManager.Instance.IsFacilityWallType( wp_storage.GetFacilityType() ) )	continue;
					}
					else
					{
						if( wp_storage.GetFacilityType() != item.GetFacilityType() )	continue;
					}
					wNum += wp_storage.GetNum();
				}
				
				//最大数
				int wSum;
				UILabel	wpValLabel;
				// The maximum comes from the fortress unlock table at the fortress's current
				// level. Items without an unlock entry keep CreateNum hidden, as PanelDistInit
				// left it.
				UnlockInfo	wp_unlock	= FacilityItemManager.Instance.GetUnloCkInfo( FacilityType.Fortress );
				FacilityBaseClass wpin_info	= MapManager.Instance.GetFacilityData( FacilityType.Fortress );
				FortressUnlockItem	wp_srcData	= wp_unlock.GetFortressUnlockItem( item.GetFacilityType() );
				
				if( wp_srcData != null )
				{
					wSum	= wp_srcData.GetUnlockNum( wpin_info.GetLevel() );
					wpValLabel	= m_pDispObj[0].transform.FindChild( "CreateNum/Max" ).GetComponent<UILabel>();
					wpValLabel.text	= wSum.ToString();
					wpValLabel	= m_pDispObj[0].transform.FindChild( "CreateNum/Num" ).GetComponent<UILabel>();
					wpValLabel.text	= wNum.ToString();
					m_pDispObj[0].transform.FindChild( "CreateNum" ).gameObject.SetActive( true );
				}
				
				// コスト
				Create_Info = FacilityItemManager.Instance.GetLevelInfo( item.GetItemID() );
				Create_Item	= Create_Info.GetItem( 0 );
				
				//リングなら最初から2種類出す必要あり
				m_iCostNum = Create_Item.GetCostNum()[0];		//消費数
				m_eCostType	= Create_Item.GetCostKind()[0];		//消費数の種類
				m_iSecondCostNum	= Create_Item.GetCostNum()[1];//消費数
				m_eSecondCostType	= Create_Item.GetCostKind()[1];//消費数の種類
				m_bCosts	= Create_Item.IsCosts();
				
				UILabel	wpNumLabel;
				m_pDispObj[0].transform.FindChild( "CostType/"+ m_eCostType.ToString() ).gameObject.SetActive( true );
				wpNumLabel	= m_pDispObj[0].transform.FindChild( "CostNum" ).GetComponent<UILabel>();
				wpNumLabel.text	= GlobalVariable.Instance.NumberSpacing(m_iCostNum,true);
				
				//装飾の時は効果時間を表示する
				if( MapManager.Instance.IsFacilityDecoType(item.GetFacilityType()) )
				{
					DecoEffectInfo wInfo = FacilityItemManager.Instance.GetDecoEffectInfo( item.GetFacilityType() );
					DecoEffectItem wpItem	= wInfo.GetLevelItem( 0 );

					//制限時間がある時のみ表示する
					string wTime	= string.Empty;
					string wMsg	= MessageManager.Instance.GetText( Msg.FCT_DECO_EFFECT );
					bool wSecFlag	= GlobalVariable.Instance.IsDispTimeSecond( wpItem.GetTime() );
					wTime	= GlobalVariable.Instance.GetTimeStr( wpItem.GetTime(), wSecFlag, false, false, false, false );
					if( wpItem.GetTime().TotalSeconds <= 0 )
					{
						wTime	= MessageManager.Instance.GetText( Msg.FCT_DECO_EFFECT_LABEL );
					}

					// Moved left and shrunk so the longer effect text fits. The start of this
					// method restores both for the next item.
					wpcLabel.transform.localPosition	= new Vector3(-30, 88, 0);
					wpcLabel.text	= wMsg + wTime;
					wpcLabel.fontSize	= 19;
				}
				
			}
			else
			{
				// Only the Shield menu kind reaches this branch. The cost is taken straight from
				// the item's money and cost kind instead of a level table.
				UILabel	pTimer	= m_pDispObj[0].transform.FindChild( "Timer" ).GetComponent<UILabel>();
				pTimer.text	= "";
				
				// 画像貼り付け
				Texture2D texture2D = (Texture2D)Resources.Load("design/UI/ShopIcon/" + GetIconFile(item.GetItemID()) );
				m_pImageSprite.mainTexture	= texture2D;
				
				// The friend add-on is disabled once the friend cap reaches 50. The overlay label
				// is shown with empty text.
				if(m_itemID == "AddFriend")
				{
					wpcLabel.text	= "+ " + item.GetCostNum();
					if(GlobalVariable.Instance.GetPlayerInfo().iFriendMax >= 50)
					{
						SetGrayOut();
						SetGrayOutLabel( string.Empty );
						SetPush( false );
					}
				}
				else if(m_itemID == "AddRecovery")
				{
					wpcLabel.text	= "+ " + item.GetCostNum();
					// The storage price depends on the exact current cap, which steps by 3 (10,
					// 13, 16, 19, 22). Any other value leaves the item's money as it was, and that
					// money is read back just below as the cost.
					if( GlobalVariable.Instance.GetPlayerInfo().iStorageMax == 10 )
					{
					//課金　3→4 500ジェム
						item.SetMoney(500);
					}
					else if( GlobalVariable.Instance.GetPlayerInfo().iStorageMax == 13 )
					{
					//課金　4→5 1000ジェム
						item.SetMoney(1000);
					}
					else if( GlobalVariable.Instance.GetPlayerInfo().iStorageMax == 16 )
					{
					//課金　5→6 2000ジェム
						item.SetMoney(2000);
					}
					else if( GlobalVariable.Instance.GetPlayerInfo().iStorageMax == 19 )
					{
					//課金　6→7 4000ジェム
						item.SetMoney(4000);
					}
					else if( GlobalVariable.Instance.GetPlayerInfo().iStorageMax == 22 )
					{
						// The last tier sets the money to -1. The cost label below turns a
						// negative cost into empty text, and the next check disables the button.
						item.SetMoney(-1);
					}
					if( GlobalVariable.Instance.GetPlayerInfo().iStorageMax >= 22 )
					{
						SetGrayOut();
						SetGrayOutLabel( string.Empty );
						SetPush( false );
					}
				}
				
				m_iCostNum	= item.GetMoney();
				m_eCostType	= item.GetCostKind();
				
				m_pDispObj[0].transform.FindChild( "CostType/"+ m_eCostType.ToString() ).gameObject.SetActive( true );
				
				UILabel	wCostNum;
				wCostNum	= m_pDispObj[0].transform.FindChild( "CostNum" ).GetComponent<UILabel>();
				// Unlike the other paths, this cost is printed with plain ToString rather than
				// NumberSpacing.
				wCostNum.text	= m_iCostNum.ToString();
				if(m_iCostNum < 0)
				{
					wCostNum.text	= string.Empty;
				}
			}
				
		}
		
		
		
		
		


		return true;
	}

	//-------------------------------------------------
	///初期化
	//-------------------------------------------------
	public bool Initialize (FacilityItem pFacilityItem,QrpgStoreItem pStoreItem )
	{
		// Store overload: marks the button as bought with real money. The price string goes into
		// the Timer label, and the numeric price is kept for GetPaymentMoneyNum.
		m_itemID	= pFacilityItem.GetItemID();

		m_eType	= DispType.Surface;
		PanelDistInit();

		m_bPush = true;
		m_bMobilePurchaseItem	= false;
		m_bTreasure	= false;

		//タイトルラベル
		UILabel wpLabel = m_pDispObj[0].transform.FindChild( "Title" ).GetComponent<UILabel>();
		UILabel wsLabel = m_pDispObj[1].transform.FindChild( "Title" ).GetComponent<UILabel>();
		wpLabel.text = pFacilityItem.GetName();
		wsLabel.text = pFacilityItem.GetName();

		//説明ラベル
		UILabel wdLabel1 = m_pDispObj[1].transform.FindChild( "Label" ).GetComponent<UILabel>();
		wdLabel1.text = pStoreItem.GetDescription();

		// コスト
		UILabel wpTimer	= m_pDispObj[0].transform.FindChild( "Timer" ).GetComponent<UILabel>();
		// The Timer label is reused to show the store's price string.
		wpTimer.text	= pStoreItem.GetPrice();

		// 画像貼り付け
		Texture2D texture2D = (Texture2D)Resources.Load("design/UI/ShopIcon/" + GetIconFile(m_itemID) );
		m_pImageSprite.mainTexture	= texture2D;

		// Both flags are true here, so callers treat this as a real-money treasure item.
		m_bMobilePurchaseItem	= true;
		m_bTreasure	= true;
		m_fMoney = pStoreItem.GetPriceNum();
		return true;
	}
	//-------------------------------------------------
	///初期化
		//-------------------------------------------------
	public bool Initialize (FacilityWorkerItem pWorkerItem, int iNum )
	{
		// The worker button uses a fixed ID, a fixed maximum of 5, and iNum as the current count.
		m_itemID	= "Worker";
		m_bPush		= true;
		m_bMobilePurchaseItem	= false;
		m_bTreasure	= false;

		m_eType	= DispType.Surface;
		PanelDistInit();


		// ボタンの値を設定
		UILabel	wTimer;
		wTimer	= m_pDispObj[0].transform.FindChild( "Timer" ).GetComponent<UILabel>();
		wTimer.text	= "";

		UILabel wpcLabel	= m_pDispObj[0].transform.FindChild( "Money" ).GetComponent<UILabel>();
		wpcLabel.text	= "";
		
		
		
		UILabel	wpValLabel;
		m_pDispObj[0].transform.FindChild( "CreateNum" ).gameObject.SetActive( true );
		wpValLabel	= m_pDispObj[0].transform.FindChild( "CreateNum/Max" ).GetComponent<UILabel>();
		// The maximum is hard-coded to 5 rather than read from the worker item.
		wpValLabel.text	= "5";
		wpValLabel	= m_pDispObj[0].transform.FindChild( "CreateNum/Num" ).GetComponent<UILabel>();
		wpValLabel.text	= iNum.ToString();
		
		
		// コスト
		m_iCostNum = pWorkerItem.GetCostNum();
		m_eCostType	= pWorkerItem.GetCostKind();
		
		m_pDispObj[0].transform.FindChild( "CostType/"+ m_eCostType.ToString() ).gameObject.SetActive( true );
		
		UILabel	wpNumLabel;
		wpNumLabel	= m_pDispObj[0].transform.FindChild( "CostNum" ).GetComponent<UILabel>();
		wpNumLabel.text	= GlobalVariable.Instance.NumberSpacing(m_iCostNum,true);
		
		

		//==========
		//施設ウィンドウ情報設定
		
		//タイトルラベル
		UILabel wpLabel = m_pDispObj[0].transform.FindChild( "Title" ).GetComponent<UILabel>();
		UILabel wsLabel = m_pDispObj[1].transform.FindChild( "Title" ).GetComponent<UILabel>();
		wpLabel.text = pWorkerItem.GetName();
		wsLabel.text = pWorkerItem.GetName();
		
		//説明ラベル
		UILabel wdLabel1 = m_pDispObj[1].transform.FindChild( "Label" ).GetComponent<UILabel>();
		wdLabel1.text = pWorkerItem.GetDesc();
		
		string _text	= "icon_0136";
		// Counts above 5 switch to the second icon name. Counts of 5 or less keep the first. This
		// overload never grays out the button.
		if(5 < iNum)
		{
			_text = "icon_0137";
		}
		
		// 画像貼り付け
		Texture2D texture2D = (Texture2D)Resources.Load("design/UI/ShopIcon/" + _text );
		m_pImageSprite.mainTexture	= texture2D;
		

		
		return true;
		
	}
	//-------------------------------------------------
	///初期化
	//-------------------------------------------------
	public void Initialize (MonumentType eType, int iNum )
	{
		// Monument overload: a Vita model type selects the second ID and sets m_bVitaMonument.
		// Placed and stored monuments of this type are counted against iNum.
		MonumentInfo wpInfo	= MonumentManager.Instance.GetMonumentInfo( eType );
	
		//ボタン用の値設定
		m_eMonumentType = eType;
		m_bVitaMonument	= false;
		m_itemID	= "bdg_monument_01";
		if( wpInfo.GetModelType() == MonumentModelType.Vita )
		{
			m_itemID	= "bdg_monument_02";
			m_bVitaMonument	= true;
		}

	
		m_bPush = true;
		m_bMobilePurchaseItem	= false;
		m_bTreasure	= false;

		m_eType	= DispType.Surface;
		PanelDistInit();


		// ボタンの値を設定
		UILabel	wTimer;
		wTimer	= m_pDispObj[0].transform.FindChild( "Timer" ).GetComponent<UILabel>();
		wTimer.text	= "";
		
		UILabel wpcLabel	= m_pDispObj[0].transform.FindChild( "Money" ).GetComponent<UILabel>();
		wpcLabel.text	= "";
		FacilityBaseClass wpin_info;
		string wTime	= string.Empty;;
		// Same effect-time text as decorations: duration or the no-limit label, in the moved,
		// smaller Money label.
		string wMsg	= MessageManager.Instance.GetText( Msg.FCT_DECO_EFFECT );
		bool wSecFlag	= GlobalVariable.Instance.IsDispTimeSecond( wpInfo.GetTime() );
		wTime	= GlobalVariable.Instance.GetTimeStr( wpInfo.GetTime(), wSecFlag, false, false, false, false );
		if( wpInfo.GetTime().TotalSeconds <= 0 )
		{
			wTime	= MessageManager.Instance.GetText( Msg.FCT_DECO_EFFECT_LABEL );
		}

		wpcLabel.transform.localPosition	= new Vector3(-30, 88, 0);
		wpcLabel.text	= wMsg + wTime;
		wpcLabel.fontSize	= 19;
		
		int	iCreateNum	= 0;
		// Counts map entries that are monuments of this exact type. The cast to MonumentClass is
		// done only after IsMonumentObject passes.
		for( int iLoop = 0; iLoop < MapManager.Instance.GetFacilityDataCount(); iLoop++ )
		{
			wpin_info = MapManager.Instance.GetFacilityData(iLoop);
			if( wpin_info == null ) continue;
			if( !wpin_info.IsMonumentObject() ) continue;
			
			MonumentClass wp_class = (MonumentClass)wpin_info;
			if( wp_class.GetMonumentType() != eType ) continue;
			iCreateNum++;
		}

		//倉庫に同型の施設が入ってる場合は現在の数に加える
		for( int iLoop = 0; iLoop < GlobalVariable.Instance.GetStorageItemNum(); iLoop++ )
		{
			StorageSaveItem wp_storage = GlobalVariable.Instance.GetStorageItem( iLoop );
			if( wp_storage == null ) continue;
			if( !MapManager.Instance.IsMonument(wp_storage.GetFacilityType() ))	continue;
			if( wp_storage.GetMonumentType() != eType )	continue;
			iCreateNum += wp_storage.GetNum();
		}

		
		UILabel	wpValLabel;
		m_pDispObj[0].transform.FindChild( "CreateNum" ).gameObject.SetActive( true );
		wpValLabel	= m_pDispObj[0].transform.FindChild( "CreateNum/Max" ).GetComponent<UILabel>();
		wpValLabel.text	= iNum.ToString();
		wpValLabel	= m_pDispObj[0].transform.FindChild( "CreateNum/Num" ).GetComponent<UILabel>();
		wpValLabel.text	= iCreateNum.ToString();
		
		
		// コスト
		m_iCostNum = wpInfo.GetCostValue();	//仮
		m_eCostType	= wpInfo.GetCostType();	//仮
		
		m_pDispObj[0].transform.FindChild( "CostType/"+ m_eCostType.ToString() ).gameObject.SetActive( true );
		
		UILabel	wpNumLabel;
		wpNumLabel	= m_pDispObj[0].transform.FindChild( "CostNum" ).GetComponent<UILabel>();
		wpNumLabel.text	= GlobalVariable.Instance.NumberSpacing(m_iCostNum,true);
		
		

		//==========
		//施設ウィンドウ情報設定
		
		//タイトルラベル
		UILabel wpLabel = m_pDispObj[0].transform.FindChild( "Title" ).GetComponent<UILabel>();
		UILabel wsLabel = m_pDispObj[1].transform.FindChild( "Title" ).GetComponent<UILabel>();
		wpLabel.text = wpInfo.GetName();
		wsLabel.text = wpInfo.GetName();
		
		//説明ラベル
		UILabel wdLabel1 = m_pDispObj[1].transform.FindChild( "Label" ).GetComponent<UILabel>();
		wdLabel1.text = wpInfo.GetDesc();
		
		string _text = GetIconFile(eType);
		
		// 画像貼り付け
		Texture2D texture2D = (Texture2D)Resources.Load("design/UI/ShopIcon/" + _text );
		m_pImageSprite.mainTexture	= texture2D;

		// Disabled once the count reaches the cap. For example, iNum 2 with one placed and one
		// stored gives 2 <= 2.
		if(iNum <= iCreateNum)
		{
			SetGrayOut();
			SetPush( false );
			SetGrayOutLabel( string.Empty );
		}
	}
	//-------------------------------------------------
	///初期化
	//-------------------------------------------------
	public void Initialize (SpecialDecoType eType, int iMaxNum )
	{
		// Special-decoration overload. The title and item ID come from the decoration item whose
		// Param5 equals the enum's name.
		int			wNum;
		FacilityItem wpItem;
		string		wName	= string.Empty;

		//タイトル名を取得
		SpecialDecoInfo wpInfo	= SpecialDecoManager.Instance.GetSpDecoInfo( eType );
		wNum	= FacilityItemManager.Instance.GetItemNum( FacilityAssetMenuKind.Decoration );
		// The scan stops at the first match. With no match, the title stays empty and m_itemID
		// keeps whatever it held before.
		for( int iItem = 0; iItem < wNum; iItem++ )
		{
			wpItem	= FacilityItemManager.Instance.GetItem( FacilityAssetMenuKind.Decoration, iItem );
			if( wpItem == null )	continue;
			if( wpItem.GetParam5() == eType.ToString() )
			{
				wName	= wpItem.GetName();
				m_itemID	= wpItem.GetItemID();
				break;
			}
		}



		FacilityBaseClass	wpBase;


		//ボタン用の値設定
		m_bPush = true;
		m_bTreasure	= false;
		m_bMobilePurchaseItem	= false;

		m_eType	= DispType.Surface;
		PanelDistInit();


		// ボタンの値を設定
		UILabel	wTimer;
		wTimer	= m_pDispObj[0].transform.FindChild( "Timer" ).GetComponent<UILabel>();
		wTimer.text	= "";
		
		//装飾用のボタンを配置
		UILabel wpcLabel	= m_pDispObj[0].transform.FindChild( "Money" ).GetComponent<UILabel>();
		string wText = string.Empty;
		// The Money label is positioned as for decorations but left empty.
		wpcLabel.transform.localPosition	= new Vector3(-30, 88, 0);
		wpcLabel.text	= wText;
		wpcLabel.fontSize	= 19;
		
		//設置数確認
		int	iCreateNum	= 0;
		// Counts placed special decorations of this type. The cast runs only after IsSpDeco
		// accepts the facility type.
		for( int iLoop = 0; iLoop < MapManager.Instance.GetFacilityDataCount(); iLoop++ )
		{
			wpBase = MapManager.Instance.GetFacilityData( iLoop );
			if( wpBase == null ) continue;
			if( !MapManager.Instance.IsSpDeco( wpBase.GetFacilityType() ) ) continue;
			
			SpecialDecoClass wpDeco = (SpecialDecoClass)wpBase;
			if( wpDeco.GetSpDecoType() != eType ) continue;
			iCreateNum++;
		}
		
		//倉庫に同型の施設が入ってる場合は現在の数に加える
		for( int iLoop = 0; iLoop < GlobalVariable.Instance.GetStorageItemNum(); iLoop++ )
		{
			StorageSaveItem wp_storage = GlobalVariable.Instance.GetStorageItem( iLoop );
			if( wp_storage == null ) continue;
			if( !MapManager.Instance.IsSpDeco(wp_storage.GetFacilityType() ))	continue;
			wpItem	= FacilityItemManager.Instance.GetItem(wp_storage.GetFacilityType());
			if( wpItem == null ) continue;
			if( wpItem.GetParam5() != eType.ToString() )	continue;
			iCreateNum += wp_storage.GetNum();
		}
		
		UILabel	wpValLabel;
		m_pDispObj[0].transform.FindChild( "CreateNum" ).gameObject.SetActive( true );
		wpValLabel	= m_pDispObj[0].transform.FindChild( "CreateNum/Max" ).GetComponent<UILabel>();
		wpValLabel.text	= iMaxNum.ToString();
		wpValLabel	= m_pDispObj[0].transform.FindChild( "CreateNum/Num" ).GetComponent<UILabel>();
		wpValLabel.text	= iCreateNum.ToString();
		
		
		// コスト
		m_iCostNum = wpInfo.GetCostValue();	//仮
		m_eCostType	= wpInfo.GetCostType();	//仮
		
		m_pDispObj[0].transform.FindChild( "CostType/"+ m_eCostType.ToString() ).gameObject.SetActive( true );
		
		UILabel	wpNumLabel;
		wpNumLabel	= m_pDispObj[0].transform.FindChild( "CostNum" ).GetComponent<UILabel>();
		wpNumLabel.text	= GlobalVariable.Instance.NumberSpacing(m_iCostNum, true);
		
		
		//==========
		//施設ウィンドウ情報設定
		
		//タイトルラベル
		UILabel wpLabel = m_pDispObj[0].transform.FindChild( "Title" ).GetComponent<UILabel>();
		UILabel wsLabel = m_pDispObj[1].transform.FindChild( "Title" ).GetComponent<UILabel>();
		wpLabel.text = wName;
		wsLabel.text = wName;
		
		//説明ラベル
		UILabel wdLabel1 = m_pDispObj[1].transform.FindChild( "Label" ).GetComponent<UILabel>();
		wdLabel1.text = wpInfo.GetDesc();
		
		string _text = GetIconFile(eType);
		
		// 画像貼り付け
		Texture2D texture2D = (Texture2D)Resources.Load("design/UI/ShopIcon/" + _text );
		m_pImageSprite.mainTexture	= texture2D;

		// Disabled when the placed plus stored count reaches iMaxNum.
		if(iMaxNum <= iCreateNum)
		{
			SetGrayOut();
			SetPush( false );
			SetGrayOutLabel( string.Empty );
		}
	}
	//-------------------------------------------------
	///初期化:結晶の購入
	//-------------------------------------------------
	public bool  InitBuyCrystal()
	{
		// Crystal purchase: the info button is hidden, every label is blank apart from the title,
		// and a fixed icon name is used.
		MessageManager wMsgMgr = MessageManager.Instance;

		m_eType	= DispType.Surface;
		PanelDistInit();

		m_pInfoBtn.SetActive(false);

		//ボタン用の値設定
		m_itemID	= "BuyCrystal";
		m_bPush = true;
		m_bMobilePurchaseItem	= false;
		m_bTreasure	= false;
		//タイトルラベル
		UILabel wpLabel = m_pDispObj[0].transform.FindChild( "Title" ).GetComponent<UILabel>();
		UILabel wsLabel = m_pDispObj[1].transform.FindChild( "Title" ).GetComponent<UILabel>();
		wpLabel.text = wMsgMgr.GetText(Msg.IFO_CRYSTAL_NAME);
		wsLabel.text = wMsgMgr.GetText(Msg.IFO_CRYSTAL_NAME);

		//説明ラベル
		UILabel wdLabel1 = m_pDispObj[1].transform.FindChild( "Label" ).GetComponent<UILabel>();
		wdLabel1.text =  string.Empty ;


		// ボタンの値を設定
		UILabel	wTimer;
		wTimer	= m_pDispObj[0].transform.FindChild( "Timer" ).GetComponent<UILabel>();
		wTimer.text	= string.Empty;
		
		UILabel wpcLabel	= m_pDispObj[0].transform.FindChild( "Money" ).GetComponent<UILabel>();
		string wText = string.Empty;
		
		wpcLabel.text	= wText;
		
		
		// コスト
		m_pDispObj[0].transform.FindChild( "CostNum" ).GetComponent<UILabel>().text = string.Empty;
		
		string _text	= "icon_0196";

		
		// 画像貼り付け
		Texture2D texture2D = (Texture2D)Resources.Load("design/UI/ShopIcon/" + _text );
		m_pImageSprite.mainTexture	= texture2D;
		
		// The button is flagged both as a real-money purchase and as treasure.
		m_bMobilePurchaseItem	= true;
		m_bTreasure	= true;
		return true;
		
	}
	
	//-------------------------------------------------
	///初期化:結晶の獲得
	///日時クエストクリアでもらえるやつ
	//-------------------------------------------------
	public bool  InitGetCrystal()
	{
		MessageManager wMsgMgr = MessageManager.Instance;

		m_eType	= DispType.Surface;
		PanelDistInit();

		m_pInfoBtn.SetActive(false);

		//ボタン用の値設定
		m_itemID	= "GetCrystal";
		m_bPush = true;
		m_bMobilePurchaseItem	= false;
		m_bTreasure	= false;
		//タイトルラベル
		UILabel wpLabel = m_pDispObj[0].transform.FindChild( "Title" ).GetComponent<UILabel>();
		UILabel wsLabel = m_pDispObj[1].transform.FindChild( "Title" ).GetComponent<UILabel>();
		// Here the back-panel title uses a separate description message instead of repeating the
		// front title.
		wpLabel.text = MessageManager.Instance.GetText( Msg.FCT_GET_RESORCE );
		wsLabel.text = MessageManager.Instance.GetText( Msg.FCT_GET_RESORCE_DESC );
		
		//説明ラベル
		UILabel wdLabel1 = m_pDispObj[1].transform.FindChild( "Label" ).GetComponent<UILabel>();
		wdLabel1.text =  string.Empty ;
		
		
		// ボタンの値を設定
		UILabel	wTimer;
		wTimer	= m_pDispObj[0].transform.FindChild( "Timer" ).GetComponent<UILabel>();
		wTimer.text	= string.Empty;
		
		UILabel wpcLabel	= m_pDispObj[0].transform.FindChild( "Money" ).GetComponent<UILabel>();
		string wText = string.Empty;
		
		wpcLabel.text	= wText;
		
		
		// コスト
		m_pDispObj[0].transform.FindChild( "CostNum" ).GetComponent<UILabel>().text = string.Empty;
		
		string _text	= "icon_0197";

		
		// 画像貼り付け
		Texture2D texture2D = (Texture2D)Resources.Load("design/UI/ShopIcon/" + _text );
		m_pImageSprite.mainTexture	= texture2D;
		
		// Flags match InitBuyCrystal, so callers cannot tell the two apart by flags and must use
		// the item ID.
		m_bMobilePurchaseItem	= true;		//原石を買うのとは違い。お金で買えはするのでtrue
		m_bTreasure	= true;
		return true;
		
	}
	
	
	//フレンド枠追加(+5)
	//-------------------------------------------------
	public bool  InitAddFriend()
	{
		// Friend slot add-on: fixed "+5" text, no cost number, and the info button hidden.
		MessageManager wMsgMgr = MessageManager.Instance;

		m_eType	= DispType.Surface;
		PanelDistInit();

		m_pInfoBtn.SetActive(false);

		//ボタン用の値設定
		m_itemID	= "AddFriend";
		m_bPush = true;
		m_bMobilePurchaseItem	= false;
		m_bTreasure	= false;
		//タイトルラベル
		UILabel wpLabel = m_pDispObj[0].transform.FindChild( "Title" ).GetComponent<UILabel>();
		UILabel wsLabel = m_pDispObj[1].transform.FindChild( "Title" ).GetComponent<UILabel>();
		wpLabel.text = MessageManager.Instance.GetText( Msg.FCT_BUY_FRIEND );
		wsLabel.text = MessageManager.Instance.GetText( Msg.FCT_BUY_FRIEND_DESC );

		//説明ラベル
		UILabel wdLabel1 = m_pDispObj[1].transform.FindChild( "Label" ).GetComponent<UILabel>();
		wdLabel1.text =  "" ;


		// ボタンの値を設定
		UILabel	wTimer;
		wTimer	= m_pDispObj[0].transform.FindChild( "Timer" ).GetComponent<UILabel>();
		wTimer.text	= "";

		m_pDispObj[0].transform.FindChild( "CostNum" ).GetComponent<UILabel>().text = "";

		UILabel wpcLabel	= m_pDispObj[0].transform.FindChild( "Money" ).GetComponent<UILabel>();
		wpcLabel.text	= "+5";



		// Loads its icon by a fixed name rather than through the item-ID lookup, which has its own
		// entry for "AddFriend".
		string _text	= "icon_0136";

		
		// 画像貼り付け
		Texture2D texture2D = (Texture2D)Resources.Load("design/UI/ShopIcon/" + _text );
		m_pImageSprite.mainTexture	= texture2D;
		
		m_bMobilePurchaseItem	= true;
		m_bTreasure	= true;
		return true;
		
	}
	//ストレージ追加(+10)
	//-------------------------------------------------
	public bool  InitAddRecovery()
	{
		// Storage add-on: same layout as InitAddFriend, with "+10" and a separate title message.
		MessageManager wMsgMgr = MessageManager.Instance;

		m_eType	= DispType.Surface;
		PanelDistInit();

		m_pInfoBtn.SetActive(false);

		//ボタン用の値設定
		m_itemID	= "AddRecovery";
		m_bPush = true;
		m_bMobilePurchaseItem	= false;
		m_bTreasure	= false;
		//タイトルラベル
		UILabel wpLabel = m_pDispObj[0].transform.FindChild( "Title" ).GetComponent<UILabel>();
		UILabel wsLabel = m_pDispObj[1].transform.FindChild( "Title" ).GetComponent<UILabel>();
		wpLabel.text = MessageManager.Instance.GetText( Msg.FCT_BUY_RECOVERY );
		wsLabel.text = MessageManager.Instance.GetText( Msg.FCT_BUY_RECOVERY_DESC );

		//説明ラベル
		UILabel wdLabel1 = m_pDispObj[1].transform.FindChild( "Label" ).GetComponent<UILabel>();
		wdLabel1.text =  "" ;


		// ボタンの値を設定
		UILabel	wTimer;
		wTimer	= m_pDispObj[0].transform.FindChild( "Timer" ).GetComponent<UILabel>();
		wTimer.text	= "";

		m_pDispObj[0].transform.FindChild( "CostNum" ).GetComponent<UILabel>().text = "";

		UILabel wpcLabel	= m_pDispObj[0].transform.FindChild( "Money" ).GetComponent<UILabel>();
		wpcLabel.text	= "+10";


		// Uses the same fixed icon name as InitAddFriend and the worker button.
		string _text	= "icon_0136";

		
		// 画像貼り付け
		Texture2D texture2D = (Texture2D)Resources.Load("design/UI/ShopIcon/" + _text );
		m_pImageSprite.mainTexture	= texture2D;
		
		m_bMobilePurchaseItem	= true;
		m_bTreasure	= true;
		return true;
		
	}

	//-------------------------------------------------
	public void PanelDistInit()
	{
		//１枚目
		m_pDispObj[0].transform.rotation	= Quaternion.Euler( new Vector3( 0f, 0f, 0f ) );
		// Front layout: panel at depth 2, content at 4 to 5, gray-out at 6, and its label and the
		// info button at 7, so the overlay sits above the content and below the label and info
		// button.
		m_pDispObj[0].GetComponent<UISprite>().depth	= 2;
		m_pDispObj[0].transform.FindChild( "Title" ).GetComponent<UILabel>().depth	= 4;
		m_pDispObj[0].transform.FindChild( "Timer" ).GetComponent<UILabel>().depth	= 4;
		m_pDispObj[0].transform.FindChild( "Money" ).GetComponent<UILabel>().depth	= 5;
		m_pDispObj[0].transform.FindChild( "InfoBtn" ).GetComponent<UISprite>().depth	= 7;
		
		// コスト表示
		m_pDispObj[0].transform.FindChild( "CostType/Crystal" ).GetComponent<UISprite>().depth	= 4;
		m_pDispObj[0].transform.FindChild( "CostType/Mana" ).GetComponent<UISprite>().depth	= 4;
		m_pDispObj[0].transform.FindChild( "CostType/Gold" ).GetComponent<UISprite>().depth		= 4;
		m_pDispObj[0].transform.FindChild( "CostType/Resource" ).GetComponent<UISprite>().depth		= 4;
		m_pDispObj[0].transform.FindChild( "CostNum" ).GetComponent<UILabel>().depth	= 4;
		m_pDispObj[0].transform.FindChild( "CreateNum/Num" ).GetComponent<UILabel>().depth	= 5;
		m_pDispObj[0].transform.FindChild( "CreateNum/Max" ).GetComponent<UILabel>().depth	= 5;
		m_pDispObj[0].transform.FindChild( "CreateNum/Slash" ).GetComponent<UILabel>().depth	= 5;

		// Count and gray-out are hidden here, so each Initialize turns on only what applies to its
		// item.
		m_pDispObj[0].transform.FindChild( "CreateNum" ).gameObject.SetActive( false );
		m_pDispObj[0].transform.FindChild( "Image" ).GetComponent<UITexture>().depth	= 4;


		// グレイアウト
		m_pDispObj[0].transform.FindChild( "GrayOut" ).gameObject.SetActive( false );
		m_pDispObj[0].transform.FindChild( "GrayOut" ).GetComponent<UISprite>().depth	= 6;
		m_pDispObj[0].transform.FindChild( "GrayOut/Label" ).GetComponent<UILabel>().depth	= 7;

		//2枚目
		m_pDispObj[1].transform.rotation	= Quaternion.Euler( new Vector3( 0f, 180f, 0f ) );
		m_pDispObj[1].GetComponent<UISprite>().depth	= 1;
		m_pDispObj[1].transform.FindChild( "Title" ).GetComponent<UILabel>().depth	= 1;
		m_pDispObj[1].transform.FindChild( "Label" ).GetComponent<UILabel>().depth	= 1;
		m_pDispObj[1].transform.FindChild( "Sprite" ).GetComponent<UISprite>().depth	= 1;
	
		// コスト素材
		m_pDispObj[0].transform.FindChild( "CostType/Crystal" ).gameObject.SetActive( false );
		m_pDispObj[0].transform.FindChild( "CostType/Gold" ).gameObject.SetActive( false );
		m_pDispObj[0].transform.FindChild( "CostType/Mana" ).gameObject.SetActive( false );
		m_pDispObj[0].transform.FindChild( "CostType/Resource" ).gameObject.SetActive( false );

	}
	//-------------------------------------------------
	public FacilityType GetFacilityType()
	{
		return m_eFacilityType;
	}

	//--------------------
	public string GetItemID()
	{
		return m_itemID;
	}

	//--------------------
	public void Release()
	{
		// The icon texture is unloaded before the reference is cleared. The facility type returns
		// to None, so GetFacilityType no longer reports the released item.
		Resources.UnloadAsset(m_pImageSprite.mainTexture);
		m_pImageSprite.mainTexture = null;
		GameObject.Destroy(m_pModelObject);
		m_pModelObject			= null;
		m_eFacilityType			= FacilityType.None;
	}


	//-------------------------------------------------
	void Update()
	{
		switch( m_eState )
		{
		case State.Load:
			// Work starts on the second frame after the button becomes active.
			m_eState	= State.Wait;
			break;
		case State.Wait:	//アイテムをクリックして、シーンが移動するまで

			_Update();
			// While a turn is pending, the panel advances one step per frame.
			if( m_bInfoBtn )	ReturnPanel();
			break;
		}
	}



	//-------------------------------------------------
	///パネルを回転させる
	//-------------------------------------------------
	public void ReturnPanel()
	{
		// Each call turns both panels by 20 degrees around y. The shown face goes from 0 to 180
		// and the hidden face from 180 to 360, which wraps to 0. Both finish on the ninth call.
		bool	wEnd	= false;
		bool	wStep	= false;
		
		for( int ii = 0; ii < 2; ii++ )
		{
			Vector3 angle	= m_pDispObj[ii].transform.rotation.eulerAngles ;	//回転値を取る
			angle.y		+= 20;					//y軸を↑に回して
			
			if( ii == (int)m_eType )
			{
				// Clamping to exactly 180 leaves the face edge-on-away, so the next turn starts
				// the other panel from a clean 0.
				if( 180 <= angle.y )
				{
					wEnd = true;	//2枚目のパネルがきれいに描かれたら終了
					angle.y = 180;
				}
				// At 20 degrees per frame, both the 90 and 270 marks are first passed on the fifth
				// call (100 and 280), which is when the depth swap happens.
				if(  90 <= angle.y )				wStep	= true;		//2枚目のパネルが見え始めたら
			}
			else
			{
				if( 360 <= angle.y )
				{
					wEnd = true;
					angle.y = 0;
				}
				if( 270 <= angle.y )					wStep	= true;
			}	
			m_pDispObj[ii].transform.rotation = Quaternion.Euler( angle );	//y軸を操作完了
		} 
		

		//回転終了時に、パネルの優先度を調整し、次の場面に移行する
		if( m_bDisp && wStep )
		{
			// Cleared before the swap so that later frames of the same turn do not swap the depths
			// again.
			m_bDisp	= false;
			_UpdatePanelPriority();
		}
		
		//回転終了時に、回転終了
		if( wEnd )
		{
			// Flipping m_eType here makes the next turn treat the other panel as the shown face,
			// so alternate clicks turn the button back and forth.
			if(m_eType == DispType.Surface)	m_eType = DispType.Back;		//次に見たいのが裏面
			else							m_eType	= DispType.Surface;		//次に見たいのが前面
				
			m_bInfoBtn = false;
		}
		
	}
	//-------------------------------------------------
	private void _UpdatePanelPriority()
	{
		// Runs mid-turn while m_eType still names the face turning away. That face drops to
		// background 0 and content 1, and the incoming face rises to 3 and 4.
		for( int ii = 0; ii < 2; ii++ )
		{
			int wSurNum, wBackNum;
			//主要要素は上に来るようにしておく
			if( ii == (int)m_eType )	{ wSurNum = 0; wBackNum = 1; }
			else						{ wSurNum = 3; wBackNum = 4; }
			
			if( ii == (int)DispType.Surface )
			{ 
				m_pDispObj[ii].GetComponent<UISprite>().depth	= wSurNum;
				m_pDispObj[ii].transform.FindChild( "Image" ).GetComponent<UITexture>().depth		= wBackNum;
				m_pDispObj[ii].transform.FindChild( "Title" ).GetComponent<UILabel>().depth	= wBackNum;
				m_pDispObj[ii].transform.FindChild( "Timer" ).GetComponent<UILabel>().depth	= wBackNum;
				m_pDispObj[ii].transform.FindChild( "Money" ).GetComponent<UILabel>().depth	= wBackNum + 1;
				// Expression values: the info button gets depth 1 when its panel is behind and 4 +
				// 3 = 7 when in front, which matches the initial layout's top layer.
				m_pDispObj[ii].transform.FindChild( "InfoBtn" ).GetComponent<UISprite>().depth	= wBackNum + ( wBackNum == 1 ? 0 : 3 );

				m_pDispObj[ii].transform.FindChild( "CostType/Crystal" ).GetComponent<UISprite>().depth	= wBackNum;
				m_pDispObj[ii].transform.FindChild( "CostType/Mana" ).GetComponent<UISprite>().depth	= wBackNum;
				m_pDispObj[ii].transform.FindChild( "CostType/Gold" ).GetComponent<UISprite>().depth	= wBackNum;
				m_pDispObj[ii].transform.FindChild( "CostType/Resource" ).GetComponent<UISprite>().depth	= wBackNum;
				m_pDispObj[ii].transform.FindChild( "CostNum" ).GetComponent<UILabel>().depth	= wBackNum;
				m_pDispObj[ii].transform.FindChild( "CreateNum/Num" ).GetComponent<UILabel>().depth	= wBackNum + 1;
				m_pDispObj[ii].transform.FindChild( "CreateNum/Max" ).GetComponent<UILabel>().depth	= wBackNum + 1;
				m_pDispObj[ii].transform.FindChild( "CreateNum/Slash" ).GetComponent<UILabel>().depth	= wBackNum + 1;

				// The gray-out sprite stays two above the content base: 3 when behind and 6 when
				// in front.
				m_pDispObj[ii].transform.FindChild( "GrayOut" ).GetComponent<UISprite>().depth	= wBackNum + 2;
				m_pDispObj[ii].transform.FindChild( "GrayOut/Label" ).GetComponent<UILabel>().depth	= wBackNum + ( wBackNum == 1 ? 0 : 3 );

			} 
			else 
			{
				m_pDispObj[ii].GetComponent<UISprite>().depth	= wSurNum;
				m_pDispObj[ii].transform.FindChild( "Title" ).GetComponent<UILabel>().depth	= wBackNum + 1;
				m_pDispObj[ii].transform.FindChild( "Label" ).GetComponent<UILabel>().depth	= wBackNum + 1;
				m_pDispObj[ii].transform.FindChild( "Sprite" ).GetComponent<UISprite>().depth	= wBackNum;
			}
		}
	}
	//-------------------------------------------------
	///アイテムの上限数ならtrue
	//-------------------------------------------------
	public bool IsCapacityMax()
	{
		// Only the two capacity add-ons are checked. Any other ID returns false without changing
		// the button.
		if(m_itemID == "AddFriend" || m_itemID == "AddRecovery" )
		{
			int wMax	= GlobalVariable.Instance.GetPlayerInfo().iStorageMax;
			string wText	= MessageManager.Instance.GetText( Msg.IFO_RECOVERY_COST );
			if(m_itemID == "AddFriend")
			{
				wMax	= GlobalVariable.Instance.GetPlayerInfo().iFriendMax;
				wText	= MessageManager.Instance.GetText( Msg.IFO_FRIEND_CAPACITY );
			}
			
			// Both caps use the same threshold of 50. At or above it, the button is grayed out and
			// labelled with the "max" message built from the capacity text.
			if(50 <= wMax)
			{
				SetGrayOut();
				SetPush( false );
				SetGrayOutLabel(MessageManager.Instance.GetText( Msg.FCT_TREASURE_MAX ,wText));
				return true;
			}
		}
		return false;
		
	}
	//-------------------------------------------------
	public bool IsPush()
	{
		// False once a cap, a full treasure gauge or a disabling check has called SetPush(false).
		return m_bPush;
	}
	//-------------------------------------------------
	public void SetPush( bool bFlag )
	{
		m_bPush = bFlag;	
	}
	//-------------------------------------------------
	public DispType GetDispType()
	{
		return m_eType;
	}
	//-------------------------------------------------
	///消費数の取得
	//-------------------------------------------------
	public int GetCostNum()
	{
		return	m_iCostNum;
	}
	//-------------------------------------------------
	///消費数の種類の取得
	//-------------------------------------------------
	public AssetCostKind GetCostType()
	{
		return m_eCostType;
	}
	//-------------------------------------------------
	///消費数の取得
	//-------------------------------------------------
	public int GetSecondCostNum()
	{
		return	m_iSecondCostNum;
	}
	//-------------------------------------------------
	public AssetCostKind GetSecondCostType()
	{
		return m_eSecondCostType;
	}

	//-------------------------------------------------
	///消費ありの要素
	//-------------------------------------------------
	public bool IsCosts()
	{
		return m_bCosts;
	}

	
	
	//-------------------------------------------------
	///ボタンの金額を取得
	//-------------------------------------------------
	public int GetMoneyNum()
	{
		// Written only by the FacilityItem Initialize. It is 0 unless a treasure grant was
		// derived.
		return m_iMoneyNum;
	}
	//-------------------------------------------------
	public void InuOnButtonClick( GameObject obj )
	{
		// Clicks on any other object are ignored here.
		if( obj == m_pInfoBtn )
		{
			SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER,false );
			ReturnBtnClick();
		}	
	}
	//-------------------------------------------------
	public void ReturnBtnClick()
	{
		SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER,false );
		// Starts a turn. Update keeps calling ReturnPanel until the turn ends, and m_bDisp allows
		// one depth swap along the way.
		m_bInfoBtn	= true;
		m_bDisp	= true;

		m_vRot[0]	= m_pDispObj[0].transform.rotation.eulerAngles;
		m_vRot[1]	= m_pDispObj[1].transform.rotation.eulerAngles;

	}
	//-------------------------------------------
	public void SetGrayOut()
	{
		// The overlay is shown at depth 6, above the front content (4 to 5) and below its label at
		// 7.
		m_pDispObj[0].transform.FindChild( "GrayOut" ).gameObject.SetActive( true );
		m_pDispObj[0].transform.FindChild( "GrayOut" ).GetComponent<UISprite>().depth	= 6;
	}
	//-------------------------------------------
	public void SetGrayOutLabel( int iLevel )
	{
		string wText	= MessageManager.Instance.GetText(  Msg.FCT_FORTRESS_RANK, iLevel.ToString());
		// Level 0 swaps the fortress-rank message for the plain set-limit message. Any other
		// level, such as 3, is passed into the rank message as text.
		if( iLevel == 0 )
		{
			wText	= MessageManager.Instance.GetText( Msg.FCT_SET_LIMIT );
		}
		m_pDispObj[0].transform.FindChild( "GrayOut/Label" ).gameObject.SetActive( true );
		m_pDispObj[0].transform.FindChild( "GrayOut/Label" ).GetComponent<UILabel>().depth	= 7;
		m_pDispObj[0].transform.FindChild( "GrayOut/Label" ).GetComponent<UILabel>().text	=wText;
	}
	//-------------------------------------------
	public void SetGrayOutLabel( string sText )
	{
		// An empty string still makes the label visible, with no text, which is how several
		// Initialize paths show the overlay alone.
		m_pDispObj[0].transform.FindChild( "GrayOut/Label" ).gameObject.SetActive( true );
		m_pDispObj[0].transform.FindChild( "GrayOut/Label" ).GetComponent<UILabel>().depth	= 7;
		m_pDispObj[0].transform.FindChild( "GrayOut/Label" ).GetComponent<UILabel>().text	= sText;
	}
	//アイテムの画像ファイルを取得
	// fabritem.csvのIconをもとにIcon名をかえす　
	public	string		GetIconFile( FacilityType eType)
	{
		// Facility types with no case leave the result as string.Empty. Left/right variants of
		// stairs and walls share one name.
		string wData	= string.Empty;

		
		switch(eType)
		{
		case FacilityType.ManaPomp:
			wData	= "icon_0053";			
			break;
		case FacilityType.ManaTank:
			wData	= "icon_0054";			
			break;
		case FacilityType.GoldPomp:
			wData	= "icon_0055";			
			break;
		case FacilityType.GoldTank:
			wData	= "icon_0056";			
			break;
		case FacilityType.Block:
			wData	= "icon_0057";			
			break;
		case FacilityType.BlockStaircaseL:
			wData	= "icon_0058";			
			break;
		case FacilityType.BlockStaircaseR:
			wData	= "icon_0058";			
			break;
		case FacilityType.Inn:
			wData	= "icon_0059";			
			break;
		case FacilityType.Training:
			wData	= "icon_0060";			
			break;
		case FacilityType.MagicLabo:
			wData	= "icon_0061";			
			break;
		case FacilityType.HeroBase:
			wData	= "icon_0062";			
			break;
		case FacilityType.CannonTower:
			wData	= "icon_0063";			
			break;
		case FacilityType.ArrowTower:
			wData	= "icon_0064";			
			break;
		case FacilityType.Wall_L:
			wData	= "icon_0065";			
			break;
		case FacilityType.Wall_R:
			wData	= "icon_0065";			
			break;
		case FacilityType.GuardCamp:
			wData	= "icon_0066";			
			break;
		case FacilityType.SniperTrent:
			wData	= "icon_0067";			
			break;
		case FacilityType.TrapTrabasami:
			wData	= "icon_0068";			
			break;
		case FacilityType.TrapBom:
			wData	= "icon_0069";			
			break;
		case FacilityType.TrapFlyingBlock:
			wData	= "icon_0070";			
			break;
		case FacilityType.TrapMetalCage:
			wData	= "icon_0071";			
			break;
		case FacilityType.MagicShooter:
			wData	= "icon_0072";			
			break;
		case FacilityType.Mortar:
			wData	= "icon_0073";
			break;
		case FacilityType.DecoCactus:
			wData	= "icon_0170";
			break;
		case FacilityType.DecoWindmill:
			wData	= "icon_0169";
			break;
		case FacilityType.DecoFountain:
			wData	= "icon_0168";
			break;
		case FacilityType.DecoBonfire:
			wData	= "icon_0173";
			break;
		case FacilityType.DecoPlanting:
			wData	= "icon_0172";
			break;
		case FacilityType.DecoFlowerbed:
			wData	= "icon_0171";
			break;
		case FacilityType.Obstacle01:
			wData	= "icon_0053";
			break;
		case FacilityType.Obstacle02:
			wData	= "icon_0053";
			break;
		}
		return wData;
	}

	public	string		GetIconFile( string data )
	{
		// Used for treasure, store and shield items, keyed by item ID. IDs with no case leave the
		// result empty.
		string wData	= "";
		switch( data )
		{
		case "AddFriend":
			wData	= "icon_0198";
			break;
		case "AddRecovery":
			wData	= "icon_0199";
			break;

		case "Gold001":
			wData	= "icon_0143";
			break;
		case "Gold002":
			wData	= "icon_0145";
			break;
		case "Gold003":
			wData	= "icon_0147";
			break;

		case "Mana001":
			wData	= "icon_0138";
			break;
		case "Mana002":
			wData	= "icon_0140";
			break;
		case "Mana003":
			wData	= "icon_0142";
			break;

		case "Resource001":
			wData	= "icon_0153";
			break;
		case "Resource002":
			wData	= "icon_0155";
			break;
		case "Resource003":
			wData	= "icon_0157";
			break;

		case "Crystal001":
			wData	= "icon_0148";
			break;
		case "Crystal002":
			wData	= "icon_0149";
			break;
		case "Crystal003":
			wData	= "icon_0150";
			break;
		case "Crystal004":
			wData	= "icon_0151";
			break;
		case "Crystal005":
			wData	= "icon_0152";
			break;

		case "Shield001":
			wData	= "icon_0074";
			break;
		case "Shield002":
			wData	= "icon_0075";
			break;
		case "Shield003":
			wData	= "icon_0076";
			break;
		}
		return wData;
	}

	
	public	string		GetIconFile( MonumentType eType)
	{
		// Only the two monument types listed have an icon name.
		string wData	= string.Empty;
		switch( eType )
		{
		case MonumentType.BattleTime:
			wData	= "icon_0216";
			break;
		case MonumentType.HeroDown:
			wData	= "icon_0215";
			break;
		}
		return wData;
	}

	public	string		GetIconFile( SpecialDecoType eType)
	{
		// Only the two special-decoration types listed have an icon name.
		string wData	= string.Empty;
		switch( eType )
		{
		case SpecialDecoType.HeroTimeUp:
			wData	= "icon_0221";
			break;
		case SpecialDecoType.HeroSkillUp:
			wData	= "icon_0222";
			break;
		}
		return wData;
	}
	//-------------------------------------------------
	///ボタン全般に　　ボタンがお金で買えるか
	//-------------------------------------------------
	public bool IsMobilePurchaseItem()
	{
		// True after the store overload and after InitBuyCrystal, InitGetCrystal, InitAddFriend
		// and InitAddRecovery. Every other Initialize path sets it to false.
		return m_bMobilePurchaseItem;
	}
	//-------------------------------------------------
	///ボタン全般に　　ボタンがトレジャーアイテムか
	//-------------------------------------------------
	public bool IsTreasureItem()
	{
		// True for treasure-kind items and for the same real-money set that IsMobilePurchaseItem
		// reports.
		return m_bTreasure;
	}
	//-------------------------------------------------
	///課金額の取得
	//-------------------------------------------------
	public float	GetPaymentMoneyNum()
	{
		// Set only by the store overload. Other paths leave any earlier value in place.
		return m_fMoney;
	}
	//-------------------------------------------------
	///記念碑専用の値取得
	//-------------------------------------------------
	public MonumentType	GetMonumentType()
	{
		// Meaningful only after the MonumentType overload, the only code that writes it.
		return m_eMonumentType;
	}
	//-------------------------------------------------
	///記念碑専用の値取得
	//-------------------------------------------------
	public bool	IsVitaMonument()
	{
		// True when the monument's model type was Vita, which also selected the second monument
		// ID.
		return m_bVitaMonument;
	}
	
}
