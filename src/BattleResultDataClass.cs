/*
 * Computes the rewards for one finished battle and keeps them for the result screen. Initialize
 * first clears the fields through PramInit. It then derives EXP from the level and hero values of
 * both sides, clamps the battle materials, and in single play rebuilds them from the NPC map and
 * adds them to owned assets through GlobalVariable. Next it counts dead enemies to get hero EXP,
 * simulates hero level-ups and may draw a monument or special decoration by random roll. The
 * getters only return what Initialize stored, so it must run once per result before they are read.
 */
using UnityEngine;

public class BattleResultDataClass {
	int			m_iEXP;					// EXP
	int			m_iResource;			// リソース
	int			m_iCrystal;				// クリス
	int			m_iMana;				// マナ
	int			m_iGold;				// ゴールド
	int			m_iHeroEXP;				// ヒーローEXP
	int			m_iHeroLevel;			// ヒーローレベル
	float		m_fBounus;				// グローバル計算用パラメータ
	/// <summary>
	/// A percentage from 0 to 100, set only in Recovery play when not escaping; otherwise it stays
	/// 0 from PramInit.
	/// </summary>
	float		m_fRecovery;			// FobilityリカバリRatio

    MonumentType m_eMonumentType;       // 獲得したモニュメント
    /// <summary>
    /// True when a drawn monument was already held at its limit; the type is then cleared and 100
    /// is added to m_iResource.
    /// </summary>
    bool        m_bMonuResource;        // モニュメント資源獲得

    SpecialDecoType m_eSpDecoType;      // 獲得した建物装飾
    bool        m_bSpDecoResouce;       // 建物装飾資源獲得

	/// <summary>
	/// パラメータ初期化
	/// </summary>
	public void PramInit() {
		m_iEXP		= 0;
		m_iResource = 0;
		m_iCrystal	= 0;
		m_iMana		= 0;
		m_iGold		= 0;
		m_iHeroEXP	= 0;
		m_iHeroLevel= 0;
		m_fRecovery	= 0f;
        m_eMonumentType = MonumentType.None;
        m_bMonuResource = false;
        m_eSpDecoType = SpecialDecoType.None;
        m_bSpDecoResouce = false;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name='pEnemySaveData'>敵セーブデータ</param>
	/// <param name='eResultMode'>帰還モード</param>
	public void Initialize(PlayerSaveData pEnemySaveData, ResultMode eResultMode, bool bEscape) {
		GlobalVariable			c_Global	= GlobalVariable.Instance;
		int						iPlayerLv;
		int						iPlayerHero;
		int						iEnemyLv;
		int						iEnemyHero;
		int						iFacilityHp;
		int						iFacilityMaxHp;
		float					fRatio;
		float					fExp;
		float					fExpMax;
		float					fExpMin;
		float					fExp1;
		float					fExp2;
		float					fCoefficient	= 10f;			// 係数
		float					fAdjustment		= -20.0f;		// 調整値
		float					fGeape			= 10.0f;		// 差
		float					fBounusValue;

		// Later branches assign only some fields, so clearing first keeps values from an earlier
		// battle out of this result.
		PramInit();

		// Fobility Ratio
		iFacilityHp		= MapManager.Instance.GetFacilityNum(FacilityTypeForCheck.All, true);
		iFacilityMaxHp	= MapManager.Instance.GetFacilityNum(FacilityTypeForCheck.All, false);
		// fRatio is one minus the first count over the second; counts of 3 and 10 give 0.7. Win
		// EXP is scaled by it and loss EXP by its complement.
		fRatio			= 1.0f - iFacilityHp/(float)iFacilityMaxHp;

		// Levels are offset by one, so a stored level value of 0 still weighs in the products
		// below.
		iPlayerLv	= (int)c_Global.GetLevelValue().GetValue() + 1;
		iPlayerHero	= (int)c_Global.GetHeroValue().GetValue();
		iEnemyLv	= (int)pEnemySaveData.sLevel.GetValue() + 1;
		iEnemyHero	= (int)pEnemySaveData.sHero.GetValue();

		fBounusValue	= (float)SpecialDecoManager.Instance.GetSpDecoEffectValue(SpecialDecoType.HeroRankUp);
		// Converts the decoration's percentage to a fraction, so 20 becomes 0.2.
		fBounusValue	= fBounusValue / 100;

		if (eResultMode == ResultMode.Win || eResultMode == ResultMode.Prefect) {
			fExpMax = 50f;
			fExpMin = 10f;
			// The +1f makes this float division. Example: enemy 5x4=20 and player 3x2=6 give
			// 10+20/7x10=38.57. A bonus of 0.2 takes off 7.71 to leave 30.86, which lies inside
			// 10..50. With fRatio 0.7 that is 21.6, and CeilToInt gives 22.
			fExp	= fCoefficient + (iEnemyLv * iEnemyHero)/((iPlayerLv * iPlayerHero)+1f) * fGeape;
			fExp1	= fExp * fBounusValue;
			fExp	= fExp - fExp1;
			if(fExpMax < fExp) {
				fExp = fExpMax;	
			}
			else if(fExp < fExpMin) {
				fExp = fExpMin;	
			}
			m_iEXP = Mathf.CeilToInt(fExp * fRatio);
		}
		else {
			fExpMax = -1.0f;
			fExpMin = -20.0f;
			// Loss EXP is clamped to -20..-1, and adding fExp2 makes a negative value more
			// negative. Example: enemy 1x1 and player 6 give -20+1/7x10=-18.57. Times 1.2 that is
			// -22.29, clamped to -20. Times 0.3 it becomes -6.
			fExp	= fAdjustment + (iEnemyLv * iEnemyHero)/((iPlayerLv * iPlayerHero)+1f) * fGeape;
			fExp2	= fExp * fBounusValue;
			fExp	= fExp + fExp2;
			if(fExpMax < fExp) {
				fExp = fExpMax;	
			}
			else if(fExp < fExpMin) {
				fExp = fExpMin;	
			}

			// FloorToInt moves negative values away from zero, so -6.2 becomes -7.
			m_iEXP = Mathf.FloorToInt(fExp * (1.0f - fRatio));
		}

		// fd is the difficulty offset taken off the bonus; any other battle level leaves it 0.
		float fd	= 0f;
		if (c_Global.GetBattleLevel() == BattleLevel.Easy) {
			fd	= 1f;
		} else if (c_Global.GetBattleLevel() == BattleLevel.Normal) {
			fd	= 0.8f;
		} else if (c_Global.GetBattleLevel() == BattleLevel.Hard) {
			fd	= 0.5f;
		}
		// The numerator is integer arithmetic, and the cast makes the division float. Example:
		// (4+5-3)/2f-0.8 = 2.2.
		m_fBounus = (iEnemyHero + iEnemyLv - iPlayerLv)/(float)iPlayerHero - fd;

		// リソース
		m_iResource = (int)c_Global.GetBattleMaterial().GetResource();
		if (m_iResource < 0)
			m_iResource = 0;

		// クリス
		m_iCrystal = c_Global.GetBattleMaterial().GetCrystal();
		// 獲得数MAX
		if (m_iCrystal > 48)
			m_iCrystal = 48;
		if (c_Global.GetBattlePlayType() == BattlePlayType.Singleplay && m_iCrystal > c_Global.GetBattleNpcMapData().GetCrystal()) {
			m_iCrystal = c_Global.GetBattleNpcMapData().GetCrystal();
		}

		// マナ
		m_iMana = (int)c_Global.GetBattleMaterial().GetMana();
		if (m_iMana < 0)
			m_iMana = 0;

		// ゴールド
		m_iGold = (int)c_Global.GetBattleMaterial().GetGold();
		if (m_iGold < 0)
			m_iGold = 0;

		// シングルプレイ
		if (c_Global.GetBattlePlayType() == BattlePlayType.Singleplay) {
			NpcMapData cNpcMap = c_Global.GetBattleNpcMapData();

			// 一旦初期化
			c_Global.InitializeBattleMaterial();

			BattleGetMaterial c_BattleMat = c_Global.GetBattleMaterial();
			c_BattleMat.AddGold((int)(cNpcMap.GetGold() * fRatio));
			c_BattleMat.AddMana((int)(cNpcMap.GetMana() * fRatio));
			c_BattleMat.AddResource((int)(cNpcMap.GetResource() * fRatio));
			c_BattleMat.AddCrystal(m_iCrystal);
			
			// 帰還画面で所持アセットに加算
			c_Global.AddAssetCost(AssetCostKind.Gold, (int)c_BattleMat.GetGold());
			c_Global.AddAssetCost(AssetCostKind.Mana, (int)c_BattleMat.GetMana());
			c_Global.AddAssetCost(AssetCostKind.Resource, (int)c_BattleMat.GetResource());
			c_Global.AddAssetCost(AssetCostKind.Crystal, c_BattleMat.GetCrystal());

			// 変数に取得したリソースを保存
			m_iGold		= (int)c_BattleMat.GetGold();
			m_iMana		= (int)c_BattleMat.GetMana();
			m_iResource	= (int)c_BattleMat.GetResource();
			m_iCrystal	= c_BattleMat.GetCrystal();
		}

		// リプレイ
		else if (c_Global.GetBattlePlayType() == BattlePlayType.Recovery) {
			if (bEscape) {
				// 脱出は回収なしにする
				BattleGetMaterial c_BattleMat = GlobalVariable.Instance.GetBattleMaterial();
				
				// On escape the stored amounts become the replay player's maximum values, and no
				// recovery ratio is computed.
				m_iGold		= c_Global.GetReplayPlayerData().sGold.GetMaxValue();
				m_iMana		= c_Global.GetReplayPlayerData().sMana.GetMaxValue();
				m_iResource	= c_Global.GetReplayPlayerData().sResource.GetMaxValue();
			}
			else {
				int				iMax;
				int				iCur;

				iMax = (int)c_Global.GetReplayPlayerData().sGold.GetMaxValue();
				iMax = iMax + (int)c_Global.GetReplayPlayerData().sMana.GetMaxValue();
				iMax = iMax + (int)c_Global.GetReplayPlayerData().sResource.GetMaxValue();

				iCur = 0;
				iCur = iCur + (int)m_iGold;
				iCur = iCur + (int)m_iMana;
				iCur = iCur + (int)m_iResource;

				// Example: max 1000 and current 250 give (1-0.25)x100=75. A non-positive max gives
				// 0, which avoids dividing by zero. A non-positive current gives 100.
				if (iMax <= 0) {
					m_fRecovery = 0f;
				}
				else if (iCur <= 0) {
					m_fRecovery = 100f;
				}
				else {
					m_fRecovery = (1.0f - iCur/(float)iMax) * 100f;
				}
			}

			// In Recovery play the EXP value is replaced by the replay result's hero level,
			// whatever was computed above.
			m_iEXP = c_Global.GetReplayResultData().GetHeroLevel();
		}

		// ヒーローEXP
		int	iDeadNum = 0;
		{
		CharaBaseClass	c_EnemyChara;
		int				iNum;
		// Counts characters that are dead and whose mode is Enemy, taken from the whole character
		// list.
		iNum = CharacterManager.Instance.GetCharaCount(CharacterType.CHR_NONE);
		for (int i = 0; i < iNum;i++) {
			c_EnemyChara = CharacterManager.Instance.GetChara(CharacterType.CHR_NONE, i);
			if(c_EnemyChara.IsDead()) {
				if(c_EnemyChara.GetCharacterMode() == CharacterMode.Enemy) {
					iDeadNum++;
				}
			}
		}
		}
		// Example: enemy level 5, 7 dead enemies and counts 10 and 3 give 5x(3+7)=50. Integer
		// division drops an odd dead enemy.
		m_iHeroEXP = iEnemyLv * ((iDeadNum / 2) + (iFacilityMaxHp - iFacilityHp));
		if (m_iHeroEXP < 0)
			m_iHeroEXP = 0;

		// Hero登用してるかどうか	
		UnitInfo cUnitInfo;
		CharacterType type = CharacterType.CHR_NONE;
		int iEmployUnitNum = UnitManager.Instance.GetEmployUnitNum();

		// Skips null and rental units and stops at the first unit whose type the character manager
		// reports as a hero type.
		for (int i = 0; i < iEmployUnitNum;i++) {
			cUnitInfo = UnitManager.Instance.GetEmployUnit(i);

			if (cUnitInfo == null)
				continue;

			type = cUnitInfo.GetCharacterType();

			// レンタルだったら抜ける
			if (cUnitInfo.IsRental())
				continue;

			if (CharacterManager.Instance.IsHeroType(type)) {
				break;
			}

		}

		if(type != CharacterType.CHR_NONE)
		{
			// 現在のヒーローレベルを取得する
			int iUnitLevel = CharacterManager.Instance.GetUnitLevel(type);
			
			HeroInfo cHeroInfo = GlobalVariable.Instance.GetPossessHeroData(type);

			if (cHeroInfo != null)
			{
				// クラスマスターレベルのデータベースポインタを取得する
				HeroLevelDataInfo cHeroLevelData = CharacterManager.Instance.GetHeroLevelInfo(type);
				
				// レベルマスタを初期化する
				HeroLevelDataItem cLevelItem = cHeroLevelData.GetHeroLevelItem(iUnitLevel + 1);
				
				// 最大ランクも取得しておく
				int iMaxLevel = cHeroLevelData.GetMaxRank();
				
				// 現在の経験値を取得する
				int iHeroLevel = cHeroInfo.GetEXP();

				// The loop simulates level-ups without storing the level. While the current plus
				// gained EXP reaches the threshold, the level rises and the gain is reduced by
				// what was still needed. Example: current 30, gain 50 and threshold 60 give a
				// level-up, gain 20 and current 0. The loop then stops if the next threshold is
				// above 20.
				int iHeroEXP = m_iHeroEXP;
				// 経験値を加算する
				while(true){
					int iNextExp = cLevelItem.GetEXP();
					
					// 次のレベルに上がる経験値より少なければ上げる必要はない
					if (iNextExp <= (iHeroLevel + iHeroEXP)) {
						// MAXレベルならレベル固定
						if (iMaxLevel <= iUnitLevel + 1) {
							// 経験値もリセット
							cHeroInfo.SetEXP(0);
							break;
						}
						// レベルアップ
						iUnitLevel++;
						cLevelItem = cHeroLevelData.GetHeroLevelItem(iUnitLevel + 1);
						iHeroEXP = iHeroEXP - (iNextExp - iHeroLevel);
						iHeroLevel = 0;
					}
					else {
						break;
					}
				}

				// とりあえず個別リザルトにのみ反映
				m_iHeroLevel = iUnitLevel;
			}
		}

		// Monument draw, multiplayer only. The chance is (10 + fortress level on the map - own
		// FortressLevel + break lines + surviving monuments) x 2, and it is 0 on a loss. Example:
		// (10+5-3+2+1)x2=34, clamped to 0..100.
		if (c_Global.GetBattlePlayType() == BattlePlayType.Multiplaye &&
		    c_Global.IsActiveMonument()) {

			int						iFaciliyNum;
			int                     iFortressLv = 0;
            int                     iBreakLine;
            int                     iMonumentCnt = 0;

			// モニュメント獲得処理

			m_eMonumentType = MonumentType.None;
			m_bMonuResource	= false;

            // ブレイクラインチェック
            iBreakLine = MapManager.Instance.GetBreakLineCount();

            // モニュメントの建物数
            iFaciliyNum = MapManager.Instance.GetFacilityDataCount();
			for(int i=0; i<iFaciliyNum; i++) {
				FacilityBaseClass cFacility = MapManager.Instance.GetFacilityData(i);
				if(cFacility==null) {
					continue;
				}

				if(!cFacility.IsMonumentObject()) {
					if(cFacility.GetFacilityType() == FacilityType.Fortress) {
						// Only non-monument facilities are checked for the fortress level; the
						// last fortress found wins.
						iFortressLv = cFacility.GetLevel();
					}
					continue;
				}

				// 破壊されている場合はカウントしない
				if(cFacility.IsDead()) {
					continue;
				}

				iMonumentCnt++;
			}

			float	fLoseWin	= 0;
			if(eResultMode != ResultMode.Lose) {
				fLoseWin = 2f;
			}

			float	fValue;

			fValue = (10f + iFortressLv - c_Global.FortressLevel + iBreakLine + iMonumentCnt) * fLoseWin;

			if (fValue < 0) {
				fValue = 0;
			}
			else if (100 < fValue) {
				fValue = 100;
			}

			//抽選
			if (GlobalVariable.Instance.GetRandom(0, 100) < (int)fValue) {
				MonumentModelType eModelType = MonumentModelType.Mobile;

				// The enemy's platform selects which model set the monument is drawn from.
				if (BattleManager.Instance.GetEnemyPlatformType() == PlatformType.Vita) {
					eModelType = MonumentModelType.Vita;
				}

				m_eMonumentType = MonumentManager.Instance.GetMonumentType(eModelType);
			}

			if (m_eMonumentType != MonumentType.None) {
				MonumentSaveInfo cMonument = c_Global.GetMonumentSaveInfo(m_eMonumentType);
				// An already maxed monument becomes 100 resource on m_iResource instead.
				if (cMonument.IsMaxNum()) {
					//　持っている数が同種のモニュメントが３こだった場合、リソースを獲得して帰る
					cMonument = null;
					m_bMonuResource = true;
					m_eMonumentType = MonumentType.None;
					m_iResource += 100;
				}
			}
		}

        // 建物装飾取得フラグ
        if (c_Global.GetBattlePlayType() == BattlePlayType.Singleplay &&
            c_Global.IsSpStageSelect() && c_Global.GetBattleNpcMapData().GetItemID(0) != 0)
        {
            int                     iFaciliyNum;
            int                     iFortressLv = 0;
            int                     iBreakLine;
            int                     iSpDecoCnt = 0;

            m_eSpDecoType = SpecialDecoType.None;
            m_bSpDecoResouce = false;

            // ブレイクラインチェック
            iBreakLine = MapManager.Instance.GetBreakLineCount();

            // SpDecoの建物数
            iFaciliyNum = MapManager.Instance.GetFacilityDataCount();

            float fLoseWin = 0.6f;
            if (eResultMode != ResultMode.Lose)
            {
                fLoseWin = 3.0f;
            }

            FacilityBaseClass cFacility;

            // int.Parse throws if the map's event ID is not numeric. A matching event replaces
            // both multipliers with its own loss and win values.
            SpecialEventItem cEvitem = c_Global.GetSpecialEventFromEventID(int.Parse(c_Global.GetBattleNpcMapData().GetEventID()));
            if (cEvitem != null)
            {
                fLoseWin = (float)cEvitem.GetSinglePlayLoss();
                if (eResultMode != ResultMode.Lose)
                {
                    fLoseWin = (float)cEvitem.GetSinglePlayWin();
                }
            }

            for (int i = 0; i < iFaciliyNum; i++)
            {
                cFacility = MapManager.Instance.GetFacilityData(i);
                if (cFacility == null)
                {
                    continue;
                }

                if (!cFacility.IsSpDecoObject())
                {
                    if (cFacility.GetFacilityType() == FacilityType.Fortress)
                    {
                        iFortressLv = cFacility.GetLevel();
                    }
                    continue;
                }

                // 破壊されている場合はカウントしない
                if (cFacility.IsDead())
                {
                    continue;
                }

                iSpDecoCnt++;
            }

            float fValue;
            fValue = (10f + iFortressLv - c_Global.FortressLevel + iBreakLine + iSpDecoCnt) * fLoseWin;

            if (fValue < 0) {
                fValue = 0;
            }
            else if (100 < fValue)
            {
                fValue = 100;
            }

			//抽選
            if (GlobalVariable.Instance.GetRandom(0, 100) < (int)fValue)
            {
                // The first item id is cast to a FacilityType to choose the decoration type.
                m_eSpDecoType = SpecialDecoManager.Instance.GetSpDecoType((FacilityType)c_Global.GetBattleNpcMapData().GetItemID(0));
			}

            if (m_eSpDecoType != SpecialDecoType.None)
            {
                UnlockInfo unloClass = FacilityItemManager.Instance.GetUnloCkInfo(FacilityType.Fortress);
                // The unlock count for the current fortress level is compared with the sum of all
                // held decorations of every type.
                int iNum = unloClass.GetFortressUnlockItem(FacilityType.SpDeco).GetUnlockNum(c_Global.FortressLevel);

                int iOwnNum = 0;
                for (int i = 0; i < c_Global.GetSpDecoSaveInfoNum(); i++)
                {
                    SpDecoSaveInfo saveInfo = c_Global.GetSpDecoSaveInfo(i);
                    if (saveInfo == null)
                    {
                        continue;
                    }
                    iOwnNum += saveInfo.GetNum();
                }

                // Reaching the limit turns the prize into 100 resource. Unlike the monument case,
                // this goes straight into owned assets and not into m_iResource.
                if (iNum <= iOwnNum)
                {
                    //　持っている数がMAXまでの建物装飾だった場合、リソースを獲得して帰る
                    m_bSpDecoResouce = true;
                    m_eSpDecoType = SpecialDecoType.None;
                    c_Global.AddAssetCost(AssetCostKind.Resource, 100);
                }
            }
        }
	}


	// リザルト獲得アセット

	// 獲得したEXP
	public int GetEXP() {
		return m_iEXP;
	}

	// リソース
	public int GetResource()
	{
		return m_iResource;
	}
	/// <summary>
	/// The bonus getters return a constant 0 and do not depend on Initialize.
	/// </summary>
	public int GetResourceBonus()
	{
		return 0;
	}

	// クリス
	public int GetCrystal() {
		return m_iCrystal;
	}

	// マナ
	public int GetMana()
	{
		return m_iMana;
	}
	public int GetManaBonus()
	{
		return 0;
	}

	// ゴールド
	public int GetGold()
	{
		return m_iGold;
	}
	public int GetGoldBonus()
	{
		return 0;
	}

	// 獲得したヒーローEXP
	public int GetHeroEXP() {
		return m_iHeroEXP;
	}

	// ヒーローレベル（上限）
	public int GetHeroLevel() {
		// The hero level reached by the simulation in Initialize; the hero's stored level is not
		// changed.
		return m_iHeroLevel;
	}

	// Fobilityリカバリ
	public float GetRecoveryRatio() {
		// A percentage from 0 to 100, non-zero only after a non-escape Recovery battle.
		return m_fRecovery;
	}

    // 獲得したモニュメント
    public MonumentType GetMonumentType()
    {
        return m_eMonumentType;
    }

    // モニュメント資源獲得
    public bool IsMonuResource()
    {
        return m_bMonuResource;
    }

    // 獲得した建物装飾
    public SpecialDecoType  GetSpDecoType()
    {
        return m_eSpDecoType;
    }

    // 建物装飾資源獲得
    public bool IsSpDecoResource()
    {
        return m_bSpDecoResouce;
    }


}
