/*
 * Runs the battle information HUD. It caches plate components under this transform and fills them
 * once per battle from GlobalVariable, the enemy save data and the map's pump facilities, then
 * refreshes their sliders every frame. Update does nothing until Initialize has set m_bInitialize,
 * m_pGlobalMng and the enemy loot maxima. Each frame those maxima, minus the battle material taken
 * so far, give the enemy-side values. UpdateConquestUI builds a clear count from conquest progress
 * and fortress destruction, which IsVictory reads. The battle play type decides whether the
 * PlayerInfo or Offense subtree is shown and which data feeds each number.
 */
using UnityEngine;

public class BattleInfomationMenuManager : MonoBehaviour
{
	//  初期化したかのフラグ
	private	bool		m_bInitialize;
	
	//  グローバル変数
	private GlobalVariable	m_pGlobalMng;
	
	//  敵のプレイヤーセーブデータ
	private PlayerSaveData	m_pEnemySaveData;
	
	//  各情報UIプレートのキャッシュ
	private PlateMenuBase	m_pConquestUI;
	private PlateMenuBase	m_pGoldUI;
	private PlateMenuBase	m_pHeroLevelUI;
	private PlateMenuBase	m_pManaNumUI;
	private PlateMenuBase	m_pResourceNumUI;
	private PlateMenuBase	m_pEnemyUserInfoUI;
	private PlateMenuBase	m_pEnemyGoldUI;
	private PlateMenuBase	m_pEnemyManaNumUI;
	private PlateMenuBase	m_pEnemyResourceNumUI;
	/// <summary>
	/// Upper limits of loot obtainable from the enemy, set in Initialize from pumps and save data,
	/// NPC map data or replay data depending on play type; Update subtracts the material taken so
	/// far from them, and the properties at the end expose them.
	/// </summary>
	private int				m_iEnemyGoldMax;
	private int				m_iEnemyManaMax;
	private int				m_iEnemyResourceMax;
	
	//  バトルタイマー
	private int				m_iBattleTimer;
	/// <summary>
	/// Stays null until the first Initialize finds it, which is why every timer method checks it
	/// before use.
	/// </summary>
	private	UILabel			m_pBattleTimerLabel;
	
	//  戦況ゲージ
	private int				m_iCompletePercent;
	
	//  自分目線のヒーローポイント表示部
	private	GameObject		m_pHeroPoint;
	
	
	/// <summary>
	/// Counts conquest milestones reached: 50%, 100% and the fortress destroyed. The three flags
	/// let each milestone add at most once; all four are reset in every Initialize.
	/// </summary>
	private int				m_iClearCount;
	private	bool			m_bConquest50;
	private	bool			m_bConquest100;
	private	bool			m_bMainBase;
	
	/// <summary>
	/// Holds the enemy's full saved resource, not the halved loot amount, or the NPC resource in
	/// single play; GetResourceValue returns it.
	/// </summary>
	private int				m_iBravePoint;
	
	//--------------------------------------------------------------------------------

	private void Awake()
	{
		//  各プレートのキャッシュ
		m_pConquestUI = transform.FindChild("PlayerInfo/ConquestUI").GetComponent<PlateMenuBase>();
		// These lookups always use PlayerInfo paths; the first Initialize call reassigns every
		// plate cached here, taking the Offense versions in Recovery.
		m_pGoldUI = transform.FindChild("PlayerInfo/GoldUI").GetComponent<PlateMenuBase>();
		m_pManaNumUI = transform.FindChild("PlayerInfo/ManaNumUI").GetComponent<PlateMenuBase>();
		m_pResourceNumUI = transform.FindChild("PlayerInfo/ResourceNumUI").GetComponent<PlateMenuBase>();
		m_pHeroLevelUI = transform.FindChild("PlayerInfo/HeroLevelUI").GetComponent<PlateMenuBase>();
		
		//  各プレートのキャッシュ（敵側)
		m_pEnemyUserInfoUI = transform.FindChild("Enemy/NamePlateUI").GetComponent<PlateMenuBase>();
		m_pEnemyGoldUI = transform.FindChild("Enemy/GoldUI").GetComponent<PlateMenuBase>();
		m_pEnemyManaNumUI = transform.FindChild("Enemy/ManaNumUI").GetComponent<PlateMenuBase>();
		m_pEnemyResourceNumUI = transform.FindChild("Enemy/ResourceNumUI").GetComponent<PlateMenuBase>();
		
		// HeroPoint is cached only here, so Initialize relies on Awake having run before it shows
		// or hides this object.
		m_pHeroPoint = transform.FindChild("HeroPoint").gameObject;
	}

	/// <summary>
	/// 初期化まわり
	/// </summary>
	public void Initialize( PlayerSaveData pEnemySaveData )
	{
		//  初期化していなかったら初期化
		if( !m_bInitialize )
		{
			//  自身のパラメータ情報はリプレイの場合は別のを見る
			string	a_cCurDir	= "PlayerInfo";
			
			// This block runs only on the first call; later calls reuse the cached plates and
			// labels and only refresh the numbers and enemy data below.
			MessageManager	pMsgMng		= MessageManager.Instance;
			
			m_pGlobalMng		= GlobalVariable.Instance;
			
			//  バトルタイマーの文字列を初期化
			m_pBattleTimerLabel = (UILabel)transform.FindChild( "TimerLabel" ).GetComponent( "UILabel" );
			m_pBattleTimerLabel.text = string.Empty;
			
			// In Recovery the player-side gold, mana, resource and conquest plates come from the
			// Offense subtree instead of PlayerInfo.
			if( m_pGlobalMng.GetBattlePlayType() == BattlePlayType.Recovery )
			{
				a_cCurDir = "Offense";
			}
			
			m_pConquestUI		= transform.FindChild( a_cCurDir + "/ConquestUI" ).GetComponent<PlateMenuBase>();
			m_pGoldUI			= transform.FindChild( a_cCurDir + "/GoldUI" ).GetComponent<PlateMenuBase>();
			m_pManaNumUI		= transform.FindChild( a_cCurDir + "/ManaNumUI" ).GetComponent<PlateMenuBase>();
			m_pResourceNumUI	= transform.FindChild( a_cCurDir + "/ResourceNumUI" ).GetComponent<PlateMenuBase>();
			
			// Hero level always comes from PlayerInfo, and is hidden in Recovery because
			// PlayerInfo itself is deactivated there.
			m_pHeroLevelUI		= transform.FindChild( "PlayerInfo/HeroLevelUI" ).GetComponent<PlateMenuBase>();
			if( m_pGlobalMng.GetBattlePlayType() == BattlePlayType.Recovery )
			{
				m_pHeroLevelUI.gameObject.SetActive( false );
			}
			
			// Exactly one of the Offense and PlayerInfo subtrees stays active, chosen by whether
			// the play type is Recovery.
			if( m_pGlobalMng.GetBattlePlayType() != BattlePlayType.Recovery )
			{
				transform.FindChild( "Offense" ).gameObject.SetActive(false);
			}
			else
			{
				transform.FindChild( "PlayerInfo" ).gameObject.SetActive(false);
			}
			
			//  各プレートのキャッシュ（敵側)
			m_pEnemyUserInfoUI	= transform.FindChild( "Enemy/NamePlateUI" ).GetComponent<PlateMenuBase>();
			m_pEnemyGoldUI		= transform.FindChild( "Enemy/GoldUI" ).GetComponent<PlateMenuBase>();
			m_pEnemyManaNumUI	= transform.FindChild( "Enemy/ManaNumUI" ).GetComponent<PlateMenuBase>();
			m_pEnemyResourceNumUI = transform.FindChild( "Enemy/ResourceNumUI" ).GetComponent<PlateMenuBase>();
			
			//  文字列の初期化
			m_pConquestUI.transform.FindChild("Window/Label").GetComponent<UILabel>().text = pMsgMng.GetText( Msg.IFO_CONQUEST_LABEL );
			
			transform.FindChild( "Battle/ExitGameBtn/Label" ).GetComponent<UILabel>().text = pMsgMng.GetText( Msg.IFO_WITHDRAWAL_LABEL );
			transform.FindChild( "Battle/NextMatchingBtn/OtherStageLabel" ).GetComponent<UILabel>().text = pMsgMng.GetText( Msg.IFO_OTHER_STAGE_LABEL );
			transform.FindChild( "Battle/CanselMatchingBtn/Label" ).GetComponent<UILabel>().text = pMsgMng.GetText( Msg.IFO_STOP_AGGRESSION_LABEL );
			m_bInitialize = true;
		}
		// Stored on every call because _SetHeroPoint reads the enemy's level and hero values from
		// this field.
		m_pEnemySaveData = pEnemySaveData;
		
		//  自プレイヤーの情報を表示
		//  =============================================================================
		m_pHeroLevelUI.InitNumber( m_pGlobalMng.GetHeroValue() );
		// In Replay and Recovery the gold, mana and resource values set here are overwritten just
		// below with the recorded replay values.
		m_pGoldUI.InitNumber( m_pGlobalMng.GetGoldValue() );
		m_pManaNumUI.InitNumber( m_pGlobalMng.GetManaValue() );
		m_pResourceNumUI.InitNumber( m_pGlobalMng.GetResourceInfoValue() );
		
		//  リプレイの場合は記録された時の設置数を使用する
		if( m_pGlobalMng.GetBattlePlayType() == BattlePlayType.Replay ||
			m_pGlobalMng.GetBattlePlayType() == BattlePlayType.Recovery )
		{
			ReplayPlayerData	pReplayData_	= m_pGlobalMng.GetReplayPlayerData();
			
			m_pGoldUI.InitNumber( pReplayData_.sGold );
			m_pManaNumUI.InitNumber( pReplayData_.sMana );
			m_pResourceNumUI.InitNumber( pReplayData_.sResource );
		}
		
		//  1:施設数で一時貯蓄量を取得
		int				a_iManaValue_	= 0;
		int				a_iFacNum		= 0;
		int				a_iCnt			= 0;
		ManaPompClass	pManaPomp;
		GoldPompClass	pGoldPomp;
		
		MapManager		pMapMng			= MapManager.Instance;
		
		//  魔力.
		a_iFacNum = pMapMng.GetFacilityNum( FacilityTypeForCheck.ManaPomp );
		// Enemy mana loot is half of each pump's stored mana, truncated per pump, plus a quarter
		// of the enemy's saved mana. Example: pumps holding 100 and 51 and saved mana 30 give 50 +
		// 25 + 7 = 82.
		for( a_iCnt = 0; a_iCnt < a_iFacNum; ++a_iCnt )
		{
			pManaPomp	= (ManaPompClass)pMapMng.GetFacilityItem( FacilityTypeForCheck.ManaPomp, a_iCnt );
			a_iManaValue_	+= (int)( ((float)pManaPomp.GetManaValue().GetValue()) * 0.5f );
		}
		a_iManaValue_	+= (int)( ((float)pEnemySaveData.sMana.GetValue()) * 0.25f );
		
		//  魔力.
		m_pEnemyManaNumUI.InitNumber( a_iManaValue_, a_iManaValue_, true );
		m_iEnemyManaMax		= a_iManaValue_;
		
		
		//  金貨.
		a_iManaValue_ = 0;
		a_iFacNum = pMapMng.GetFacilityNum( FacilityTypeForCheck.GoldPomp );
		for( a_iCnt = 0; a_iCnt < a_iFacNum; ++a_iCnt )
		{
			pGoldPomp	= (GoldPompClass)pMapMng.GetFacilityItem( FacilityTypeForCheck.GoldPomp, a_iCnt );
			a_iManaValue_	+= (int)( ((float)pGoldPomp.GetGoldValue().GetValue()) * 0.5f );
		}
		a_iManaValue_	+= (int)( ((float)pEnemySaveData.sGold.GetValue()) * 0.25f );
		
		//  金貨.
		m_pEnemyGoldUI.InitNumber( a_iManaValue_, a_iManaValue_, true );
		m_iEnemyGoldMax		= a_iManaValue_;
		
		//  ブレスは保存されているデータの半分戦利品.
		a_iManaValue_ = (int)( ((float)m_pEnemySaveData.sResource.GetValue()) * 0.5f );
		m_pEnemyResourceNumUI.InitNumber( a_iManaValue_, a_iManaValue_, true );
		m_iEnemyResourceMax		= a_iManaValue_;
		
		m_iBravePoint = m_pEnemySaveData.sResource.GetValue();
		
		//  名前とレベル
		m_pEnemyUserInfoUI.UpdatePlateText( m_pEnemySaveData.GetPlayerName() );
		// The level text is the stored level plus one, so a stored 4 is shown as 5.
		m_pEnemyUserInfoUI.UpdateSliderText( (m_pEnemySaveData.sLevel.GetValue()+1).ToString() );
		
		// Only Multiplaye shows the hero point panel; every other play type hides it.
		if( m_pGlobalMng.GetBattlePlayType() == BattlePlayType.Multiplaye )
		{	//  マルチプレイ時はヒーローポイント情報をUIに表示.
			_SetHeroPoint();
		}
		else
		{
			m_pHeroPoint.SetActive( false );
		}
		
		
		//  名前とパラメータを矯正的に変更
		if( m_pGlobalMng.GetBattlePlayType() == BattlePlayType.Singleplay )
		{
			// Single play replaces the enemy name, level text, all three amounts and all three
			// maxima with NPC map data, discarding the pump-based totals computed above; the level
			// text is the NPC index plus one.
			NpcMapData	pNpcMapData_ = m_pGlobalMng.GetBattleNpcMapData();
			m_pEnemyUserInfoUI.UpdatePlateText( pNpcMapData_.GetStageName() );
			m_pEnemyUserInfoUI.UpdateSliderText( (m_pGlobalMng.GetBattleNpcIndex()+1).ToString() );
			m_pEnemyGoldUI.InitNumber( pNpcMapData_.GetGold(), pNpcMapData_.GetGold(), true );
			m_pEnemyManaNumUI.InitNumber( pNpcMapData_.GetMana(), pNpcMapData_.GetMana(), true );
			m_pEnemyResourceNumUI.InitNumber( pNpcMapData_.GetResource(), pNpcMapData_.GetResource(), true );
			
			m_iBravePoint = pNpcMapData_.GetResource();
			
			m_iEnemyManaMax = pNpcMapData_.GetMana();
			m_iEnemyGoldMax = pNpcMapData_.GetGold();
			m_iEnemyResourceMax = pNpcMapData_.GetResource();
		}
		else if( m_pGlobalMng.GetBattlePlayType() == BattlePlayType.Replay || 
				 m_pGlobalMng.GetBattlePlayType() == BattlePlayType.Recovery )
		{
			//  リプレイの場合は記録されているデータを上限とする
			ReplayPlayerData	pReplayData_ = m_pGlobalMng.GetReplayPlayerData();
			
			// Replay and Recovery take the maxima from the recorded data and also pass them to
			// SetBattleMaterialMaxLimit before the InitializeBattleMaterialMax call below.
			m_iEnemyManaMax = pReplayData_.iMaxMana;
			m_iEnemyGoldMax = pReplayData_.iMaxGold;
			m_iEnemyResourceMax = pReplayData_.iMaxResource;
			
			// 上限値を設定
			GlobalVariable.Instance.SetBattleMaterialMaxLimit(m_iEnemyManaMax, m_iEnemyGoldMax, m_iEnemyResourceMax);
		}
		
		// バトルで使う戦利品の上限値を設定
		GlobalVariable.Instance.InitializeBattleMaterialMax(m_iEnemyManaMax, m_iEnemyGoldMax, m_iEnemyResourceMax);
		
		//  制覇状況の計算系はここで初期化
		m_iClearCount = 0;
		// Conquest state is reset on every Initialize, so a second call starts the milestone count
		// from zero; m_iCompletePercent is not reset here.
		m_bConquest50 = false;
		m_bConquest100 = false;
		m_bMainBase = false;
		
		// Called after all label texts in this method have been set.
		m_pGlobalMng.ChangeUILabelFont(this.gameObject);
	}
	
	/// <summary>
	/// マルチプレイ時のヒーローポイント変動を表示.
	/// </summary>
	private void _SetHeroPoint()
	{
		m_pHeroPoint.SetActive( true );
		
		// データ取得
		int	a_iLevel_		= m_pGlobalMng.GetLevelValue().GetValue()		+ 1;
		int	a_iHero_		= m_pGlobalMng.GetHeroValue().GetValue();
		int a_iEneLevel_	= m_pEnemySaveData.sLevel.GetValue()			+ 1;
		int	a_iEneHero_		= m_pEnemySaveData.sHero.GetValue();

		float	a_fCalc_;
		float	a_fMin_;
		float	a_fMax_;
		float	a_fC_		= 10f;
		float	a_fDamage_	= -20f;
		float	a_fDiff_	= 10f;
		// The added 1 keeps the divisor at least 1, so a hero value of 0 gives a divisor of 1, not
		// 0.
		float	a_fLevel_	= a_iLevel_ * a_iHero_ + 1f;
		float	a_fEnemy_	= a_iEneLevel_ * a_iEneHero_;
		
		//  重み削減
		float	a_iWegihtDecrease = SpecialDecoManager.Instance.GetSpDecoEffectValue( SpecialDecoType.HeroRankUp );
		
		
		// +計算と値の調整
		a_fMax_ = 50f;
		a_fMin_ = 10f;
		// With the example ratio 1.5: 10 + 15 = 25; a decoration value of 20 removes 20%, giving
		// 20; after clamping to 10..50 and rounding up the label reads ↑20.
		a_fCalc_ = a_fC_ + (a_fEnemy_ / a_fLevel_) * a_fDiff_;
		
		float	a_fWeight_ = a_iWegihtDecrease / 100f;
		float	a_fWe_ = a_fCalc_ * a_fWeight_;
		a_fCalc_ -= a_fWe_;
		
		if( a_fMax_ < a_fCalc_ )
		{	// 上限以上なら補正する.
			a_fCalc_ = a_fMax_;
		}
		else if( a_fCalc_ < a_fMin_ )
		{	// 下限未満なら補正する.
			a_fCalc_ = a_fMin_;
		}
		m_pHeroPoint.transform.FindChild("WinPoint").GetComponent<UILabel>().text = "↑" + Mathf.CeilToInt( ( 1f * a_fCalc_ ) ).ToString();
		
		// -計算と値の調整
		a_fMax_ = -1f;
		a_fMin_ = -20f;
		// Same ratio: -20 + 15 = -5; adding its 20% share gives -6; after clamping to -20..-1 and
		// rounding down the label reads ↓-6, with the minus sign included in the text.
		a_fCalc_ = a_fDamage_ + (a_fEnemy_ / a_fLevel_) * a_fDiff_;
		
		a_fWe_ = a_fCalc_ * a_fWeight_;
		a_fCalc_ += a_fWe_;
		
		if( a_fMax_ < a_fCalc_ )
		{	// 上限以上なら補正する.
			a_fCalc_ = a_fMax_;
		}
		else if( a_fCalc_ < a_fMin_ )
		{	// 下限未満なら補正する.
			a_fCalc_ = a_fMin_;
		}
		m_pHeroPoint.transform.FindChild("LosePoint").GetComponent<UILabel>().text = "↓" + Mathf.FloorToInt( ( 1f * a_fCalc_ ) ).ToString();
	}
	
	/// <summary>
	/// バトルタイマーの描画位置を更新
	/// </summary>
	/// <param name="fPosY">Y座標.</param>
	public void UpdateTimerPos( float fPosY )
	{
		if( m_pBattleTimerLabel != null )
		{
			// Only the y of the local position changes; x and z are kept.
			Vector3	a_pPos = m_pBattleTimerLabel.transform.localPosition;
			
			a_pPos.y = fPosY;
			
			m_pBattleTimerLabel.transform.localPosition = a_pPos;
		}
	}
	
	/// <summary>
	/// バトルタイマー
	/// </summary>
	/// <param name="iTime">I time.</param>
	public void UpdateTimer( int iTime )
	{
		// 時間の取得.
		int	a_iSec = iTime / 30;
		
		// テキスト更新.
		if( m_pBattleTimerLabel != null )
		{
			m_pBattleTimerLabel.text = a_iSec.ToString();
		}
	}
	
	/// <summary>
	/// バトルタイマー
	/// </summary>
	/// <param name="col">文字色.</param>
	public void UpdateTimerColor( Color col  )
	{
		if( m_pBattleTimerLabel != null )
		{
			m_pBattleTimerLabel.color	= col;
		}
	}

	private void Update()
	{
		if( m_bInitialize )
		{
			//  PvPじゃなかったら
			if( m_pGlobalMng.GetBattlePlayType() != BattlePlayType.Recovery )
			{
				//  マルチプレイ
				if( m_pGlobalMng.GetBattlePlayType() != BattlePlayType.Singleplay )
				{
					//  敵の持つ戦利品から奪われた分を減らして表示.
					m_pHeroLevelUI.UpdateSlider( m_pGlobalMng.GetHeroValue().GetValue() );
					m_pGoldUI.UpdateSlider( m_pGlobalMng.GetGoldValue().GetValue() );
					m_pManaNumUI.UpdateSlider( m_pGlobalMng.GetManaValue().GetValue() );
					m_pResourceNumUI.UpdateSlider( m_pGlobalMng.GetResourceInfoValue().GetValue() );
					
					//  Ⅰ:敵側.
					int	a_iMana	= m_iEnemyGoldMax - (int)m_pGlobalMng.GetBattleMaterial().GetGold();
					m_pEnemyGoldUI.UpdateSlider(a_iMana < 0 ? 0 : a_iMana);
					
					a_iMana	= m_iEnemyManaMax - (int)m_pGlobalMng.GetBattleMaterial().GetMana();
					m_pEnemyManaNumUI.UpdateSlider(a_iMana < 0 ? 0 : a_iMana);
					
					a_iMana	= m_iEnemyResourceMax - (int)m_pGlobalMng.GetBattleMaterial().GetResource();
					m_pEnemyResourceNumUI.UpdateSlider(a_iMana < 0 ? 0 : a_iMana);
				}
				else
				{
					int		a_iAdd_	= 0;
					// Single play splits the NPC amounts by the completion percent from the last
					// UpdateConquestUI call: NPC gold 300 at 40% adds 120 to the player and leaves
					// 180 on the enemy plate.
					float	a_fPer_	= (((float)m_iCompletePercent) / 100f);
					a_iAdd_ = m_pGlobalMng.GetGoldValue().GetValue()    + (int)( ( (float)m_pGlobalMng.GetBattleNpcMapData().GetGold() )* a_fPer_ );
					m_pGoldUI.UpdateSlider( a_iAdd_ );
					
					a_iAdd_ = m_pGlobalMng.GetManaValue().GetValue()    + (int)( ( (float)m_pGlobalMng.GetBattleNpcMapData().GetMana() ) * a_fPer_ );
					m_pManaNumUI.UpdateSlider( a_iAdd_ );
					
					a_iAdd_ = m_pGlobalMng.GetResourceInfoValue().GetValue()    + (int)( ( (float)m_pGlobalMng.GetBattleNpcMapData().GetResource() ) * a_fPer_ );
					m_pResourceNumUI.UpdateSlider( a_iAdd_ );
					
					//  Ⅰ:敵側
					a_iAdd_ = m_pGlobalMng.GetBattleNpcMapData().GetGold()    - (int)( ( (float)m_pGlobalMng.GetBattleNpcMapData().GetGold() )* a_fPer_ );
					m_pEnemyGoldUI.UpdateSlider( a_iAdd_ );
					
					a_iAdd_ = m_pGlobalMng.GetBattleNpcMapData().GetMana()    - (int)( ( (float)m_pGlobalMng.GetBattleNpcMapData().GetMana() ) * a_fPer_ );
					m_pEnemyManaNumUI.UpdateSlider( a_iAdd_ );
					
					a_iAdd_ = m_pGlobalMng.GetBattleNpcMapData().GetResource()    - (int)( ( (float)m_pGlobalMng.GetBattleNpcMapData().GetResource() ) * a_fPer_ );
					m_pEnemyResourceNumUI.UpdateSlider( a_iAdd_ );
				}
			}
			else
			{
				//  リプレイの場合は記録されていた情報から現在の戦利品を減らして表示する
				m_pHeroLevelUI.UpdateSlider( m_pGlobalMng.GetHeroValue().GetValue() );
				
				// Ⅰ:自分側
				m_pGoldUI.UpdateSlider( (int)m_pGlobalMng.GetBattleMaterial().GetGold() );
				m_pManaNumUI.UpdateSlider( (int)m_pGlobalMng.GetBattleMaterial().GetMana() );
				m_pResourceNumUI.UpdateSlider(  (int)m_pGlobalMng.GetBattleMaterial().GetResource() );
				
				// Ⅰ:敵側
				int	a_iMana	= m_iEnemyGoldMax - (int)m_pGlobalMng.GetBattleMaterial().GetGold();
				m_pEnemyGoldUI.UpdateSlider(a_iMana < 0 ? 0 : a_iMana);
				
				a_iMana	= m_iEnemyManaMax - (int)m_pGlobalMng.GetBattleMaterial().GetMana();
				m_pEnemyManaNumUI.UpdateSlider(a_iMana < 0 ? 0 : a_iMana);
				
				a_iMana	= m_iEnemyResourceMax - (int)m_pGlobalMng.GetBattleMaterial().GetResource();
				m_pEnemyResourceNumUI.UpdateSlider(a_iMana < 0 ? 0 : a_iMana);
			}
		}
	}
	
	/// <summary>
	/// 全部アップデート.
	/// </summary>
	public void AllUpdate()
	{
		// Re-reads the player plates from GlobalVariable; unlike Initialize, only Recovery, not
		// Replay, overrides them with the recorded replay values.
		m_pHeroLevelUI.InitNumber( m_pGlobalMng.GetHeroValue() );
		m_pGoldUI.InitNumber( m_pGlobalMng.GetGoldValue() );
		m_pManaNumUI.InitNumber( m_pGlobalMng.GetManaValue() );
		m_pResourceNumUI.InitNumber( m_pGlobalMng.GetResourceInfoValue() );
		
		//  リプレイの場合は記録された時の設置数を使用する
		if( m_pGlobalMng.GetBattlePlayType() == BattlePlayType.Recovery )
		{
			ReplayPlayerData	pReplayData_	= m_pGlobalMng.GetReplayPlayerData();
			
			m_pGoldUI.InitNumber( pReplayData_.sGold );
			m_pManaNumUI.InitNumber( pReplayData_.sMana );
			m_pResourceNumUI.InitNumber( pReplayData_.sResource );
		}
		
		//  名前とレベル
		if( m_pGlobalMng.GetBattlePlayType() == BattlePlayType.Recovery )
		{
			// The Offense name plate is looked up on each call, not cached, and shows this user's
			// own name and level plus one.
			PlateMenuBase	namePlate_PvP_ = transform.FindChild("Offense/NamePlateUI").GetComponent<PlateMenuBase>();
			namePlate_PvP_.UpdatePlateText( m_pGlobalMng.GetUserName() );
			namePlate_PvP_.UpdateSliderText( (m_pGlobalMng.GetLevelValue().GetValue()+1).ToString() );
		}
	}
	
	/// <summary>
	/// 征服度減算表示更新
	/// </summary>
	/// <param name="fValue">本拠地の減算パラメータ</param>
	public void UpdateConquestUI( float fValue )
	{
		//  征服度計算.
		//  =============================================================================
		fValue = 1f - fValue;
		m_iCompletePercent = (int)(fValue*100);
		
		if( 0.5f <= fValue && !m_bConquest50 )
		{
			m_iClearCount++;
			m_bConquest50 = true;
		}
		if( 1f <= fValue && !m_bConquest100 )
		{
			m_iClearCount++;
			m_bConquest100 = true;
		}
		
		// Only the fortress at index 0 is checked; a null result skips the milestone, and the flag
		// keeps it from counting more than once.
		FacilityBaseClass	a_pTownHall_	= MapManager.Instance.GetFacilityItem( FacilityTypeForCheck.Fortress, 0 );
		if( a_pTownHall_ != null && a_pTownHall_.IsDead() && !m_bMainBase )
		{
			m_iClearCount++;
			m_bMainBase = true;
		}
		//  =============================================================================
		
		//  情報イメージ表示
		if( m_iClearCount== 0 )
		{
			// The icon follows the clear count: 0, 1 and 2 each have their own sprite, and 3 uses
			// the last one.
			m_pConquestUI.UpdateSprite("icon_0017");
		}
		else if( m_iClearCount== 1 )
		{
			m_pConquestUI.UpdateSprite("icon_0018");
		}
		else if( m_iClearCount== 2 )
		{
			m_pConquestUI.UpdateSprite("icon_0019");
		}
		else
		{
			m_pConquestUI.UpdateSprite("icon_0020");
		}
		
		//  情報テキスト表示
		m_pConquestUI.UpdateSliderText( m_iCompletePercent.ToString() + "%" );
	}
	
	/// <summary>
	/// 勝利判定
	/// 制覇条件により、制覇UIに値が更新されるので、値がある場合は勝利判定とする
	/// 引数 : なし
	/// </summary>
	public bool IsVictory()
	{
		// Any single milestone counts as a win, so reaching 50% conquest alone is enough.
		return (m_iClearCount>0);
	}
	
	/// <summary>
	/// 戦況ゲージ計算・取得.
	/// </summary>
	public int GetConpletePercent()
	{
		return m_iCompletePercent;
	}
	
	/// <summary>
	/// 勇敢さ岩の個数値を取得.
	/// </summary>
	/// <returns>勇敢さ岩の個数値</returns>
	public int GetResourceValue()
	{
		return m_iBravePoint;
	}
	
	public int GetEnemyGoldMax
	{
		// These read 0 until Initialize has set the maxima.
		get { return m_iEnemyGoldMax; }
	}
	
	public int GetEnemyManaMax 
	{
		get { return m_iEnemyManaMax; }
	}
	
	public int GetEnemyResourceMax
	{
		get { return m_iEnemyResourceMax; }
	}
}
